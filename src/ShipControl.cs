using PELNOTEC;
using UnityEngine;

/// <summary>
/// The one way player input and AI actions reach a ship: moving, stopping, firing and changing the
/// ship's class.
/// </summary>
public class ShipControl : MonoBehaviour
{
    bool isFire;

    /// <summary>
    /// A zero direction means no input, so the ship slows to a stop.
    /// </summary>
    public void MoveShip(Vector3 direction)
    {
        if (direction != Vector3.zero)
            GetComponent<BaseShipModel>().Moving(direction);
        else
            GetComponent<BaseShipModel>().Stopping();
    }

    public void FireShip()
    {
        GetComponent<BaseShipModel>().Fire();
    }

    /// <summary>
    /// While the fire button is held the ship fires every frame; Fire itself waits for the reload.
    /// </summary>
    public void FireState(bool state)
    {
        isFire = state;
    }

    void Update()
    {
        if (isFire)
            FireShip();
    }

    /// <summary>
    /// Replaces this ship with the prefab of the chosen class at the same place and heading. Name,
    /// XP, level and the same skill points go over; the new ship is equipped as a player or AI ship
    /// like this one, and this one's pooled health bar and smoke go back to their pools.
    /// </summary>
    public void SelectShip(EnumManager.ShipType type)
    {
        BaseShipModel oldShip = GetComponent<BaseShipModel>();
        GameObject ship = Instantiate(ShipPrefab(type), transform.position, transform.rotation);
        BaseShipModel newShip = ship.GetComponent<BaseShipModel>();
        newShip.isFirstStar = false;
        newShip.ChangeShipVariable(oldShip.totalXp, oldShip.shipLevel, oldShip.currentSpeed, oldShip.currentHealthPoint, oldShip.nameString);

        if (GetComponent<PlayerControl>())
            ShipCreate.shipCreate.SetPlayer(ship);
        else
            ShipCreate.shipCreate.SetAI(ship);
        ship.GetComponent<PlayerProperties>().playerProp = GetComponent<PlayerProperties>().playerProp;

        GameManager.HealthBarPool.DestroyObject(oldShip.shipHealthBar);
        if (oldShip.damageEffectObj != null)
            GameManager.DamagedPool.DestroyObject(oldShip.damageEffectObj);
        Destroy(gameObject);
    }

    GameObject ShipPrefab(EnumManager.ShipType type)
    {
        PrefabManager.ShipClass ships = PrefabManager.prefabManager.shipClass;
        switch (type)
        {
            case EnumManager.ShipType.Raft: return ships.Raft;
            case EnumManager.ShipType.Short: return ships.Short;
            case EnumManager.ShipType.Flamethrower: return ships.Flamethrower;
            case EnumManager.ShipType.BaterringRam: return ships.BatteringRam;
            case EnumManager.ShipType.Medium: return ships.Medium;
            case EnumManager.ShipType.Fighter: return ships.Fighter;
            case EnumManager.ShipType.Tank: return ships.Tank;
            case EnumManager.ShipType.Long: return ships.Long;
            case EnumManager.ShipType.Catapult: return ships.Catapult;
            case EnumManager.ShipType.Trebuchet: return ships.Trebuchet;
            default: return ships.Sloop;
        }
    }
}
