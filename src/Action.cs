using UnityEngine;

namespace Galvilix
{
    /// <summary>
    /// What a state does every frame, before its transitions are checked. Like decisions, action
    /// assets are shared by every ship in that state.
    /// </summary>
    public abstract class Action : ScriptableObject
    {
        public abstract void Act(StateController controller);
    }
}
