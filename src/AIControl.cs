/*
 * Drives an AI ship's progression by listening to its BaseShipModel for level-ups and, on each
 * one, spending a point on a random stat that is still below GameManager's cap. When the new level
 * equals GameManager's firstUpgrade or secondUpgrade, it also swaps the hull through
 * ShipControl.SelectShip, picking at random among the next tier's types for the current shipType.
 * The handler is subscribed in Awake and removed in OnDestroy, and the RequireComponent attributes
 * make Unity add ShipControl, PlayerProperties and StateController to the same object.
 */
using UnityEngine;

[RequireComponent(typeof(ShipControl))]
[RequireComponent(typeof(PlayerProperties))]
[RequireComponent(typeof(StateController))]

public class AIControl : MonoBehaviour
{
    private PlayerProperties myProperties;

    private void Awake()
    {
        var v = GetComponent<BaseShipModel>();
        // Subscribed in Awake so level-ups raised from the first frame on are seen; OnDestroy
        // removes the same handler.
        v.LevelUpgradeEvent += AIControl_LevelUpgradeEvent;
    }

    /// <summary>
    /// Handles one level-up: count is not read, and shipLevel decides whether the hull changes
    /// before the stat point is spent.
    /// </summary>
    private void AIControl_LevelUpgradeEvent(int count, int shipLevel)
    {
        if (shipLevel == GameManager.gameManager.firstUpgrade)
        {
            StateShipChannge();
        }
        if (shipLevel == GameManager.gameManager.secondUpgrade)
        {
            StateShipChannge();
        }

        // Picks values 0 to 5 until one names a stat below the cap; once all six are at
        // maxUpgradeLevel the point is not spent.
        myProperties = GetComponent<PlayerProperties>();
        int randItem = 0;
        do
        {
            // Random.Range with int arguments excludes the upper bound, so randItem is 0 to 5, one
            // value for each stat checked below.
            randItem = UnityEngine.Random.Range(0, 6);
            if (randItem == 0)
            {
                if (GameManager.gameManager.maxUpgradeLevel > myProperties.playerProp.ReloadSpeed)
                {
                    myProperties.IncreaseReloadSpeed(1);
                    break;
                }
                // In a do-while, continue jumps to the while test, so a capped pick is retried
                // only while some stat can still grow.
                continue;
            }
            if (randItem == 1)
            {
                if (GameManager.gameManager.maxUpgradeLevel > myProperties.playerProp.GunPower)
                {
                    myProperties.IncreaseGunPower(1);
                    break;
                }
                continue;
            }
            if (randItem == 2)
            {
                if (GameManager.gameManager.maxUpgradeLevel > myProperties.playerProp.HealthPoint)
                {
                    myProperties.IncreaseHealthPoint(1);
                    break;
                }
                continue;
            }
            if (randItem == 3)
            {
                if (GameManager.gameManager.maxUpgradeLevel > myProperties.playerProp.HitPower)
                {
                    myProperties.IncreaseHitPower(1);
                    break;
                }
                continue;
            }
            if (randItem == 4)
            {
                if (GameManager.gameManager.maxUpgradeLevel > myProperties.playerProp.MovingSpeed)
                {
                    myProperties.IncreaseMovingSpeed(1);
                    break;
                }
                continue;
            }
            if (randItem == 5)
            {
                if (GameManager.gameManager.maxUpgradeLevel > myProperties.playerProp.ShotRange)
                {
                    myProperties.IncreaseShotRange(1);
                    break;
                }
                continue;
            }
        }
        // True while the lowest of the six stats is under maxUpgradeLevel; for example, with a cap
        // of 5 and stats 5,5,3,5,5,5 the loop keeps drawing until it hits 2 (HealthPoint).
        while (GameManager.gameManager.maxUpgradeLevel > Mathf.Min(myProperties.playerProp.ReloadSpeed, myProperties.playerProp.GunPower, myProperties.playerProp.HealthPoint,
            myProperties.playerProp.HitPower, myProperties.playerProp.MovingSpeed, myProperties.playerProp.ShotRange));
    }

    #region ShipChannge

    /// <summary>
    /// Maps the current shipType to its next tier; types not listed here, such as Raft or any
    /// final-tier type, get no hull change.
    /// </summary>
    private void StateShipChannge()
    {
        if (GetComponent<BaseShipModel>().shipType == EnumManager.ShipType.Sloop)
        {
            FirstUpgrade();
        }
        else if (GetComponent<BaseShipModel>().shipType == EnumManager.ShipType.Short)
        {
            ShortUpgrade();
        }
        else if (GetComponent<BaseShipModel>().shipType == EnumManager.ShipType.Medium)
        {
            MediumUpgrade();
        }
        else if (GetComponent<BaseShipModel>().shipType == EnumManager.ShipType.Long)
        {
            LongUpgrade();
        }
    }

    private void FirstUpgrade()
    {
        EnumManager.ShipType[] types = { EnumManager.ShipType.Short, EnumManager.ShipType.Medium, EnumManager.ShipType.Long };
        // Each of the three entries has equal chance, since the int Range(0, Length) yields 0 to
        // Length-1.
        var type = types[UnityEngine.Random.Range(0, types.Length)];
        GetComponent<ShipControl>().SelectShip(type);
    }

    private void ShortUpgrade()
    {
        EnumManager.ShipType[] types = { EnumManager.ShipType.Flamethrower, EnumManager.ShipType.BaterringRam };
        var type = types[UnityEngine.Random.Range(0, types.Length)];
        GetComponent<ShipControl>().SelectShip(type);
    }

    private void MediumUpgrade()
    {
        EnumManager.ShipType[] types = { EnumManager.ShipType.Fighter, EnumManager.ShipType.Tank };
        var type = types[UnityEngine.Random.Range(0, types.Length)];
        GetComponent<ShipControl>().SelectShip(type);
    }

    private void LongUpgrade()
    {
        EnumManager.ShipType[] types = { EnumManager.ShipType.Catapult, EnumManager.ShipType.Trebuchet };
        var type = types[UnityEngine.Random.Range(0, types.Length)];
        GetComponent<ShipControl>().SelectShip(type);
    }

    #endregion



    private void OnDestroy()
    {
        // Removes the handler added in Awake so BaseShipModel no longer calls into the destroyed
        // component.
        GetComponent<BaseShipModel>().LevelUpgradeEvent -= AIControl_LevelUpgradeEvent;
    }
}
