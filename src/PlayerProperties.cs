/*
 * Keeps the player's own upgrade points in a Properties object and passes it to
 * BaseShipModel.SumProperties after each increase so the ship's totals are recomputed. Start
 * creates an empty Properties when none is assigned.
 */
using UnityEngine;

public class PlayerProperties : MonoBehaviour
{
    public Properties playerProp;


    public void IncreaseMovingSpeed(float x)
    {
        playerProp.MovingSpeed += x;
        UpdateTotalProp();
    }
    public void IncreaseGunPower(float x)
    {
        playerProp.GunPower += x;
        UpdateTotalProp();
    }
    public void IncreaseHitPower(float x)
    {
        playerProp.HitPower += x;
        UpdateTotalProp();
    }
    public void IncreaseHealthPoint(float x)
    {
        playerProp.HealthPoint += x;
        UpdateTotalProp();
    }
    public void IncreaseShotRange(float x)
    {
        playerProp.ShotRange += x;
        UpdateTotalProp();
    }
    public void IncreaseReloadSpeed(float x)
    {
        playerProp.ReloadSpeed += x;
        UpdateTotalProp();
    }
    public void UpdateTotalProp()
    {
        GetComponent<BaseShipModel>().SumProperties(playerProp);
    }
    private void Start()
    {
        if (playerProp == null)
        {
            playerProp = ScriptableObject.CreateInstance<Properties>();
        }
        UpdateTotalProp();
        // Only the object that also has PlayerControl refreshes the skill UI, because
        // UILevelManager reads the player's PlayerProperties.
        if (GetComponent<PlayerControl>())
        {
            UILevelManager.uILevelManager.UpdatePlayerInfo();
        }
    }

}
