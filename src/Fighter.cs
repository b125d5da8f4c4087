/*
 * Fires one small, slow bullet from every cannon position whenever reloadTime exceeds 1, then
 * plays the cannon animation and resets reloadTime to 0 so the next reload starts.
 */
using UnityEngine;

public class Fighter : BaseShipModel
{
    public override void Fire()
    {
        if (reloadTime > 1)
        {
            for (int i = 0; i < cannonPos.Length; i++)
            {
                CreateBullet(GameManager.gameManager.bulletSizeSmall, totalProp.GunPower, totalProp.ShotRange, GameManager.gameManager.bulletSpeedSmall, cannonPos[i].position, cannonPos[i].forward);
            }
            CannonAnim();
            reloadTime = 0;
        }
    }
}
