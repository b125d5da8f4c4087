/*
 * Fires one bullet per cannon with its mesh and first child hidden, and plays the particle system
 * at the same index in fireEffects. The visible shot is therefore the particle effect, whose
 * lifetime, speed and emission rate grow with ShotRange.
 */
using System.Collections.Generic;
using UnityEngine;

public class BateringRam : BaseShipModel
{
    public List<ParticleSystem> fireEffects = new List<ParticleSystem>();
    public override void Fire()
    {
        if (reloadTime > 1)
        {
            fireSpeedBoost = 1.5f;
            // fireEffects is indexed alongside cannonPos, so it needs at least as many entries as
            // there are cannons.
            for (int i = 0; i < cannonPos.Length; i++)
            {
                GameObject obje = CreateBullet(GameManager.gameManager.bulletSizeLarge, totalProp.GunPower, totalProp.ShotRange, GameManager.gameManager.bulletSpeedSmall, cannonPos[i].position, cannonPos[i].forward);
                obje.GetComponent<MeshRenderer>().enabled = false;
                obje.transform.GetChild(0).gameObject.SetActive(false);
                ParticleSystem.MainModule mainModule = fireEffects[i].main;
                mainModule.startLifetime = new ParticleSystem.MinMaxCurve(totalProp.ShotRange * 3f);
                // Example: ShotRange 4 gives a lifetime of 12, a simulation speed of 8/3 + 26/3 ≈
                // 11.33 and 80 particles per second.
                mainModule.simulationSpeed = 2f / 3f * totalProp.ShotRange + 26f / 3f;
                ParticleSystem.EmissionModule em = fireEffects[i].emission;
                em.rateOverTime = new ParticleSystem.MinMaxCurve(totalProp.ShotRange * 20f);
                fireEffects[i].Play();
            }
            CannonAnim();
            reloadTime = 0;
        }
    }
}
