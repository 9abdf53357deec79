/*
 * Condition met while the named flag is absent from GameFlags, the complement of HasFlagCondition.
 */
using Core;
using UnityEngine;

namespace DialogueSystem.ScriptableObjects
{
    [CreateAssetMenu(menuName = "Dialogue/Condition/Not Has Flag")]
    public class NotFlagCondition : Condition
    {
        public string flag;

        public override bool IsMet()
        {
            return !GameFlags.Has(flag);
        }
    }
}
