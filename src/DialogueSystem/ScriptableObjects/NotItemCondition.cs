/*
 * Condition met while the shared Inventory lacks the configured item id.
 */
using Core;
using UnityEngine;

namespace DialogueSystem.ScriptableObjects
{
    [CreateAssetMenu(menuName = "Dialogue/Condition/Not Item")]
    public class NotItemCondition : Condition
    {
        public string itemId;

        public override bool IsMet()
        {
            // Without an Inventory it logs an error and counts as not met.
            if (Inventory.Instance == null)
            {
                Debug.LogError("Inventory.Instance == NULL при проверке условия!");
                return false;
            }

            return !Inventory.Instance.HasItem(itemId);
        }
    }
}
