/*
 * Effect that sets the named flag in GameFlags, which HasFlagCondition then reports as met.
 */
using Core;
using UnityEngine;

namespace DialogueSystem.ScriptableObjects
{
    [CreateAssetMenu(menuName = "Dialogue/Effect/Set Flag")]
    public class SetFlagEffect : Effect
    {
        public string flag;

        public override void Apply()
        {
            GameFlags.Set(flag);
        }
    }
}
