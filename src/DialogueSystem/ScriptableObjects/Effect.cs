/*
 * Base asset for an action; subclasses change game state in Apply.
 */
using UnityEngine;

namespace DialogueSystem.ScriptableObjects
{
    public abstract class Effect : ScriptableObject
    {
        public abstract void Apply();
    }
}
