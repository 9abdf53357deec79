/*
 * Condition met while the shared Inventory holds the configured item id; it is the complement of
 * NotItemCondition.
 */
using Core;
using UnityEngine;

namespace DialogueSystem.ScriptableObjects
{
    [CreateAssetMenu(menuName = "Dialogue/Condition/Has Item")]
    public class HasItemCondition : Condition
    {
        public string itemId;

        public override bool IsMet()
        {
            return Inventory.Instance.HasItem(itemId);
        }
    }
}
