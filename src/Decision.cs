/*
 * Abstract asset whose Decide result indexes a transition's state list.
 */
using UnityEngine;

public abstract class Decision : ScriptableObject
{
    public abstract int Decide(StateController controller);
}
