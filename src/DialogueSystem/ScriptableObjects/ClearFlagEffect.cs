/*
 * Effect that removes the named flag from GameFlags when applied, undoing SetFlagEffect.
 */
using Core;
using UnityEngine;

namespace DialogueSystem.ScriptableObjects
{
    [CreateAssetMenu(menuName = "Dialogue/Effect/Clear Flag")]
    public class ClearFlagEffect : Effect
    {
        public string flag;

        public override void Apply()
        {
            GameFlags.Clear(flag);
        }
    }
}
