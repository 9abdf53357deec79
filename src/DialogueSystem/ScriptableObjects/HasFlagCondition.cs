/*
 * Condition met while GameFlags holds the named flag; it is the complement of NotFlagCondition,
 * listed in the asset menu as Has Flag.
 */
using Core;
using UnityEngine;

namespace DialogueSystem.ScriptableObjects
{
    [CreateAssetMenu(menuName = "Dialogue/Condition/Has Flag")]
    public class HasFlagCondition : Condition
    {
        /// <summary>
        /// Флаг, по которому выполняется условие
        /// </summary>
        public string flag;

        public override bool IsMet()
        {
            return GameFlags.Has(flag);
        }
    }
}
