/*
 * Defines a state asset that runs its actions each update, then asks each transition's decision
 * for an index into that transition's stateList.
 */
using UnityEngine;

[CreateAssetMenu(menuName ="AI/State")]
public class State : ScriptableObject
{
    public Color sceneGizmoColor = Color.grey;

    public Galvilix.Action[] actions;
    public Transition[] transitions;
  
    public void UpdateState(StateController controller)
    {
        DoActions(controller);
        CheckTransitions(controller);
    }
    private void DoActions(StateController controller)
    {
        for (int i = 0; i < actions.Length; i++)
        {
            actions[i].Act(controller);
        }
    }
    private void CheckTransitions(StateController controller)
    {
        for (int i = 0; i < transitions.Length; i++)
        {
            int decisionSucceeded = transitions[i].decision.Decide(controller);
            // stateList must have an entry for every value the decision can return;
            // ShipFindDecision, for example, needs three.
            controller.TransitionToState(transitions[i].stateList[decisionSucceeded]);
        }
    }
}
