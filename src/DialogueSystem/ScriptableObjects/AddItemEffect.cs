/*
 * Effect that adds its configured item id to the shared Inventory when applied.
 */
using Core;
using UnityEngine;

namespace DialogueSystem.ScriptableObjects
{

    [CreateAssetMenu(menuName = "Dialogue/Effect/Add Item")]
    public class AddItemEffect : Effect
    {
        public string itemId;

        public override void Apply()
        {
            Inventory.Instance.AddItem(itemId);
        }
    }
}
