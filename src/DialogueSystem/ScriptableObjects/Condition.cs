/*
 * Base asset for a check; subclasses answer IsMet from current game state.
 */
using UnityEngine;

namespace DialogueSystem.ScriptableObjects
{
    public abstract class Condition : ScriptableObject
    {
        public abstract bool IsMet();
    }

}
