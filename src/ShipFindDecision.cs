/*
 * Gathers other ships within overlapRadius + 1 and decides whether to chase, flee or report
 * nothing. The weakest-looking nearby ship becomes the target, with 1 returned. Any ship that
 * outranks this one, or any ship at all when own health is below 0.14, becomes a threat to flee,
 * with 0 returned. Result 2 means no ship was found.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName ="AI/Decisions/ShipFind")]
public class ShipFindDecision : Decision
{
    int isChase;
    Collider[] hitColliders;
    List<GameObject> shipObjects = new List<GameObject>();
    GameObject shortestObje;
    GameObject levelBigShip;
    int myLevel;
    float myPercentHealth;

    float shortPercentHealth;
    Vector3 myPos;
    float distance;
    GameObject shipObject;
   
    public override int Decide(StateController controller)
    {
       isChase= ControlShip(controller);
        return isChase;
    }
    private int ControlShip(StateController controller)
    {
        // The extra unit makes this scan reach slightly past the radius that LookDecision uses.
        hitColliders = Physics.OverlapSphere(controller.transform.position, controller.overlapRadius + 1);
        shipObjects.Clear();
        for (int i = 0; i < hitColliders.Length; i++)
        {
            Collider collider = hitColliders[i];
            if (collider.CompareTag("Ship") && collider.gameObject != controller.gameObject)
            {
                shipObjects.Add(collider.gameObject);
            }
        }
        isChase  = DistanceShip(controller);
        return isChase;
    }
    public int DistanceShip(StateController controller)
    {
        shortestObje = null;
        levelBigShip = null;

        myLevel = controller.GetComponent<BaseShipModel>().shipLevel;
        myPercentHealth = controller.GetComponent<BaseShipModel>().percentHealth;
        myPos = controller.transform.position;
        distance = 1000f;
        shortPercentHealth = 1;
        for (int i = 0; i <shipObjects.Count; i++)
        {
            shipObject = shipObjects[i];
            // Threat test: level times health times 0.8 against own level times health. Example:
            // own level 2 at health 0.5 gives 1.0; a level-3 ship at 0.5 gives 1.2, so it counts
            // as a threat. If several qualify, the last one wins.
            if((shipObject.GetComponent<BaseShipModel>().shipLevel*shipObject.GetComponent<BaseShipModel>().percentHealth*0.8f>myLevel*myPercentHealth)|| myPercentHealth<0.14f)
            {
                    levelBigShip = shipObject;
            }

            // Picks the ship with the smallest distance times health, so a damaged ship can beat a
            // closer healthy one. The start values 1000 and 1 act as an upper bound.
            if (Vector3.Distance(shipObject.transform.position, myPos)* shipObject.GetComponent<BaseShipModel>().percentHealth < distance* shortPercentHealth)
            {
                shortestObje = shipObject;
                distance = Vector3.Distance(shipObject.transform.position, myPos);
                shortPercentHealth=(shipObject.GetComponent<BaseShipModel>().percentHealth); 
            }
          

        }
        if (shortestObje == null)
        {
            return 2;
        }

        else if (levelBigShip == null)
        {
            controller.lastGoPos = shortestObje.transform.position - myPos;
            controller.target = shortestObje;
            return 1;

        }
        else
        {
            // Fleeing takes priority over chasing whenever any threat exists.
            controller.lastGoPos = myPos - levelBigShip.transform.position;
            controller.target = levelBigShip;
            return 0;
        }


    }
}
