using UnityEngine;

/// <summary>
/// Steers toward lastGoPos, the offset the decisions chose; a zero offset stops the ship.
/// </summary>
[CreateAssetMenu(menuName = "AI/Actions/Move")]
public class MoveAction : Galvilix.Action
{
    public override void Act(StateController controller)
    {
        controller.GetComponent<ShipControl>().MoveShip(controller.lastGoPos);
    }
}
