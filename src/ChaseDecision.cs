/*
 * Steers a ship toward, around or away from its current target, choosing the move by ship type.
 * Each branch writes a heading into the controller's lastGoPos and returns an index into the
 * transition's state list. Battering-ram ships ram until StateController reports contact, then
 * back off. Long-range types (Long, Catapult, Trebuchet) run a three-phase standoff kept in
 * controller.sniperState, and all other types approach and then orbit. Most branches return 1 once
 * the controller's state timer, which restarts on each state change, passes one second.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "AI/Decisions/Chase")]
public class ChaseDecision : Decision
{
    int breakShip;
    EnumManager.ShipType shipType;

    /// <summary>
    /// Scratch values that every call overwrites; nothing in them is carried from one call to the
    /// next.
    /// </summary>
    Vector3 myPos;
    Vector3 targetPos;
    float distance;


    float shotRange;
    Vector3 tempPos;
    public override int Decide(StateController controller)
    {
       breakShip= ChaseShip(controller);
        return breakShip;
       
    }
    private int ChaseShip(StateController controller)
    {
        // With no target the result is 1, which selects the transition's second state.
        if (controller.target == null)
            return 1;

        shipType = controller.GetComponent<BaseShipModel>().shipType;
        if (shipType == EnumManager.ShipType.BaterringRam)
        {

            // isTouchShip is set by StateController.TouchShip after a random delay and cleared by
            // BateringRamShipNoAttack once the ship has backed far enough away.
            if (!controller.isTouchShip)
            {
                return BateringRamShip(controller);
            }
            else
            {
                return BateringRamShipNoAttack(controller);
            }

        }
        else if (shipType == EnumManager.ShipType.Long || shipType == EnumManager.ShipType.Catapult|| shipType == EnumManager.ShipType.Trebuchet)
            return SniperShip(controller);
        else
            return NormalShip(controller);

    }

    /// <summary>
    /// Keeps the standoff phase in controller.sniperState: 1 retreats, 2 turns broadside, 3 closes
    /// in. Phases 1 and 2 persist between calls; phase 3 gives way to phase 1 if the target gets
    /// very close.
    /// </summary>
    private int SniperShip(StateController controller) {
       
        myPos = controller.transform.position;
        targetPos = controller.target.transform.position;
        distance = Vector3.Distance(myPos, targetPos);
       


        // Example: with ShotRange 20 and sniperRange 1, the limits are 5 and 10; at distance 4 the
        // ship retreats, and at 8 it goes broadside.
        if (!(controller.sniperState == 2) &&
            (controller.sniperState == 1 ||distance<controller.GetComponent<BaseShipModel>().totalProp.ShotRange * GameManager.gameManager.sniperRange/4))
        {
            controller.sniperState = 1;
            // Points directly away from the target.
            controller.lastGoPos = -targetPos + myPos;

            // Outside the square of half-width oceanAreaLength around the origin, subtracting the
            // position tilts the heading back toward the origin.
            if (Mathf.Abs(controller.transform.position.x) > GameManager.gameManager.oceanAreaLength ||
                Mathf.Abs(controller.transform.position.z) > GameManager.gameManager.oceanAreaLength)
            {
                controller.lastGoPos -= controller.transform.position;
            }
        }
        else if (!(controller.sniperState == 3) &&
            (controller.sniperState == 2 ||   distance < controller.GetComponent<BaseShipModel>().totalProp.ShotRange * GameManager.gameManager.sniperRange / 2))
        {
            controller.sniperState = 2;
            // When the target lies within 2 degrees of the ship's right side, a zero heading is
            // written; otherwise the heading points at the target.
            if ( Vector3.Angle(controller.transform.right, (targetPos - myPos).normalized) < 2)
            {
                controller.lastGoPos = Vector3.zero;
            }
            else
            {
                controller.lastGoPos = targetPos - myPos;
            }
        }
        else
        {
            controller.sniperState = 3;
            controller.lastGoPos = targetPos - myPos;
        }

        // The phase is cleared only when returning 1, so the next entry chooses its phase by
        // distance again.
        if (controller.CheckIfCountDownElapsed(1f))
        {
            controller.sniperState = 0;
            return 1;
        }
          
        else
            return 0;
    }

    /// <summary>
    /// Backs away until the distance exceeds the random noAtackDistane, then clears isTouchShip so
    /// the next call rams again. Both branches return 0.
    /// </summary>
    private int BateringRamShipNoAttack(StateController controller)
    {
        
        myPos = controller.transform.position;
        targetPos = controller.target.transform.position;
        distance = Vector3.Distance(myPos, targetPos);

        if (distance > controller.noAtackDistane)
        {
            controller.isTouchShip = false;
            return 0;
        }
        else
            controller.lastGoPos = -targetPos + myPos;
        return 0;

    }
    /// <summary>
    /// Heads straight at the target, with the same pull toward the origin when outside the ocean
    /// area.
    /// </summary>
    private int BateringRamShip(StateController controller)
    {
      
        myPos = controller.transform.position;
        targetPos = controller.target.transform.position;
        controller.lastGoPos = targetPos-myPos;
  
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

    /// <summary>
    /// Closes in until within ShotRange/1.5, then orbits the target, and spirals outward inside
    /// ShotRange/3.
    /// </summary>
    private int NormalShip(StateController controller) {
       
        myPos = controller.transform.position;
        targetPos = controller.target.transform.position;
        distance = Vector3.Distance(myPos, targetPos);
        shotRange =  controller.GetComponent<BaseShipModel>().totalProp.ShotRange;
        if ( distance < shotRange/1.5f)
        {
            // Rotating the target-to-ship offset by 1 degree about Y, then subtracting myPos,
            // leaves a short sideways step along the circle around the target.
            tempPos = Quaternion.Euler(new Vector3(0.0f, 1, 0.0f)) * (myPos - targetPos) + targetPos;
            tempPos -= myPos;

            if (distance< controller.GetComponent<BaseShipModel>().totalProp.ShotRange/3)
                tempPos = -(targetPos - myPos).normalized + tempPos.normalized;
            controller.lastGoPos = tempPos;
        }

       
        else
        {
           
            controller.lastGoPos = targetPos - myPos;
        }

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
