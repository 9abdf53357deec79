/*
 * Effect that takes the configured item id out of the shared Inventory when applied.
 */
using Core;
using UnityEngine;

namespace DialogueSystem.ScriptableObjects
{
    [CreateAssetMenu(menuName = "Dialogue/Effect/Remove Item")]
    public class RemoveItemEffect : Effect
    {
        public string itemId;

        public override void Apply()
        {
            Inventory.Instance.RemoveItem(itemId);
        }
    }
}
