/*
 * Scans the overlap sphere for Xp pickups and other ships to pick a heading or a result. It
 * returns 1 whenever another ship is near, except when a ShipXp pickup is present and that ship is
 * beyond a third of the radius; in that case it heads for the pickup. With no ship, it heads for
 * the nearest Xp by a distance-plus-angle score, or wanders. When no Xp is in range, lastGoPos is
 * left unchanged unless the ship is outside the ocean area.
 */
using System.Collections.Generic;
using UnityEngine;


[CreateAssetMenu (menuName = "AI/Decisions/Look")]
public class LookDecision : Decision
{
    GameObject shipXP;
    GameObject ship;
    Collider[] hitColliders;
    float angle;
    Vector3 pos;
    float distance;
    /// <summary>
    /// Reused buffer of Xp positions; cleared at the start of each scan.
    /// </summary>
    List<Vector3> xpObjects = new List<Vector3>();
    Vector3 shortXp;
    Vector3 myPos;
    public override int Decide(StateController controller)
    {
        return Look(controller);
    }
    private int Look(StateController controller)
    {
        hitColliders = Physics.OverlapSphere(controller.transform.position, controller.overlapRadius);
        shipXP = null;
        ship = null;
        xpObjects.Clear();
        // If several ShipXp pickups or ships overlap, the last one in collider order is kept.
        for (int i = 0; i < hitColliders.Length; i++)
        {
            Collider collider = hitColliders[i];
            if (collider.CompareTag("Xp"))
            {
                xpObjects.Add(collider.gameObject.transform.position);
                if (collider.GetComponent<XpInfo>().xpType == EnumManager.XpType.ShipXp)
                {
                    shipXP = collider.gameObject;
                }

            }
            if (collider.CompareTag("Ship")&&collider.gameObject!=controller.gameObject)
            {
                ship = collider.gameObject;
            }
        }
        if (ship != null || shipXP!=null)
        {
            // A nearby ship takes precedence over the ShipXp pickup only inside a third of the
            // overlap radius.
            if (shipXP != null && ship != null && Vector3.Distance(ship.transform.position, controller.transform.position) < controller.overlapRadius / 3)
                return 1;
            else  if (shipXP != null)
            {
                controller.lastGoPos = shipXP.transform.position- controller.transform.position;
                angle = Vector3.Angle(controller.lastGoPos, controller.transform.right);
                distance = controller.lastGoPos.magnitude;
                // A pickup roughly abeam (70 to 110 degrees from the right vector) and under 3
                // units away is hard to reach by turning, so the ship moves along its right vector
                // instead.
                if (angle < 110 && angle > 70 && distance < 3)
                {
                    controller.lastGoPos = controller.transform.right;
                }
                return 0;
            }
            else if (ship != null)
            {
                return 1;
            }

        }

        if (xpObjects.Count == 0)
        {
            if (Mathf.Abs(controller.transform.position.x) > GameManager.gameManager.oceanAreaLength ||
            Mathf.Abs(controller.transform.position.z) > GameManager.gameManager.oceanAreaLength)
            {
                // Points at the origin to bring the ship back into the ocean area.
                controller.lastGoPos = -controller.transform.position;
            }
        }
        else
        {
            pos = ShortestXp(xpObjects, controller.transform);
            angle = Vector3.Angle(pos, controller.transform.right);
            distance = pos.magnitude;


            if (angle < 110 && angle > 70 && distance < 3)
            {
                if (Mathf.Abs(controller.transform.position.x) > GameManager.gameManager.oceanAreaLength ||
            Mathf.Abs(controller.transform.position.z) > GameManager.gameManager.oceanAreaLength)
                {
                    controller.lastGoPos = -controller.transform.position;
                }
                else
                    controller.lastGoPos = controller.transform.right;
            }

            else
                controller.lastGoPos = pos;
        }
        return 0;
    }
    
    /// <summary>
    /// Returns the offset from the ship to the best-scoring Xp, where the score is distance plus
    /// the angle from the right vector divided by 20. Example: 10 units away at 60 degrees scores
    /// 13, and 11 units away at 0 degrees scores 11, so the second wins.
    /// </summary>
    private Vector3 ShortestXp(List<Vector3> xpObjects,Transform transform)
    {
        // Sentinel start value; any realistic score is lower.
        distance = 10000;
        myPos = transform.position;
        for (int i = 0; i < xpObjects.Count; i++)
        {
            Vector3 _temp = xpObjects[i];
            float _tempDis = Vector3.Distance(myPos, _temp) + Vector3.Angle(_temp - myPos, transform.right) / 20;
            if (_tempDis < distance)
            {
                shortXp = _temp - transform.position;
                distance = _tempDis;
            }
        }
        return shortXp;
    }
}
