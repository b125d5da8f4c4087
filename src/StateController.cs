/*
 * Drives one ship's state machine: Update runs the current State, and transitions swap
 * currentState and restart the timer that decisions poll. Start sets the scan radius by ship type.
 * TouchShip arms a delayed switch into the battering-ram back-off mode.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StateController : MonoBehaviour
{
    public State currentState;
    public State remainState;
    /// <summary>
    /// Heading vector written by decisions.
    /// </summary>
    public Vector3 lastGoPos;
    public GameObject target;
    private float stateTimeElapsed;
    [HideInInspector] public bool isTouchShip;
    /// <summary>
    /// Back-off distance used by ChaseDecision once isTouchShip is set; reset on each TouchShip.
    /// </summary>
    [HideInInspector] public float noAtackDistane;
    [HideInInspector] public int sniperState=0;

    [HideInInspector] public float overlapRadius;

    private void Awake()
    {
        isTouchShip=false;
    }
    private void Start()
    {
        BaseShipModel _ship = GetComponent<BaseShipModel>();
        if (_ship.shipType == EnumManager.ShipType.Long || _ship.shipType == EnumManager.ShipType.Catapult || _ship.shipType == EnumManager.ShipType.Trebuchet)
        {
            overlapRadius = GameManager.gameManager.sniperOverlapRadius;
        }
        else
        {
            overlapRadius = GameManager.gameManager.overlapRadius;
        }
    }
    private void Update()
    {
        currentState.UpdateState(this);
    }
   
    private void OnDrawGizmos()
    {
        if (currentState != null && GameManager.gameManager!=null)
        {
            Gizmos.color = currentState.sceneGizmoColor;
            Gizmos.DrawWireSphere(transform.position, overlapRadius);
        }
    }

    public void TransitionToState(State nextState)
    {
        // remainState serves as the stay-here marker: choosing it keeps the current state and its
        // timer running.
        if (nextState != remainState)
        {
            currentState = nextState;
            OnExitState();
        }
    }

    /// <summary>
    /// Adds this frame's delta on every call and returns whether the total since the last state
    /// change has reached duration.
    /// </summary>
    public bool CheckIfCountDownElapsed(float duration)
    {
        stateTimeElapsed += Time.deltaTime;
        return (stateTimeElapsed >= duration);
    }
    private void OnExitState()
    {
        stateTimeElapsed = 0;
    }

    public void TouchShip()
    {
       
        // Cancels any pending delay, so repeated contact restarts the wait rather than stacking.
        StopAllCoroutines();
        StartCoroutine(TouchShipEn(Random.Range(0, 2.0f)));
    }

    IEnumerator TouchShipEn(float time)
    {
       
        yield return new WaitForSeconds(time);
        // Drawn once the delay ends, between 2.5 and 4.5 units.
        noAtackDistane = Random.Range(2.5f,4.5f);
        isTouchShip = true;
    }
}
[System.Serializable]
public class Transition
{
    public Decision decision;
    public List<State> stateList;
}
