using UnityEngine;

/// <summary>
/// Fires at the target once it is within the ship's shot range; sniping classes reach sniperRange
/// times farther.
/// </summary>
[CreateAssetMenu(menuName = "AI/Actions/Fire")]
public class FireAction : Galvilix.Action
{
    public override void Act(StateController controller)
    {
        if (controller.target == null)
            return;
        BaseShipModel ship = controller.GetComponent<BaseShipModel>();
        float range = ship.totalProp.ShotRange;
        if (ship.shipType == EnumManager.ShipType.Long || ship.shipType == EnumManager.ShipType.Catapult || ship.shipType == EnumManager.ShipType.Trebuchet)
            range *= GameManager.gameManager.sniperRange;
        if (Vector3.Distance(controller.transform.position, controller.target.transform.position) < range)
            controller.GetComponent<ShipControl>().FireShip();
    }
}
