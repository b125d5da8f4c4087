/*
 * Steers the ship straight away from its target, pulling back toward the origin when outside the
 * ocean area. It returns 1 when there is no target or once the state timer passes one second, and
 * 0 otherwise.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "AI/Decisions/Escape")]
public class EscapeDecision : Decision
{
    Vector3 myPos;
    Vector3 targetPos;
    public override int Decide(StateController controller)
    {
        return EscapeShip(controller);
    }
    private int EscapeShip(StateController controller)
    {
        if (controller.target == null)
            return 1;

        myPos = controller.transform.position;
        targetPos = controller.target.transform.position;
        controller.lastGoPos = myPos - targetPos;

        if (Mathf.Abs(controller.transform.position.x) > GameManager.gameManager.oceanAreaLength ||
           Mathf.Abs(controller.transform.position.z) > GameManager.gameManager.oceanAreaLength)
        {
            controller.lastGoPos -= controller.transform.position;
        }
        if (controller.CheckIfCountDownElapsed(1f))
            return 1;
        else
            return 0;
    }
    
}
