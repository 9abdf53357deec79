namespace Core
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// The player's items by id; dialogue effects give and take them, and conditions and item
    /// choices ask for them.
    /// </summary>
    public class Inventory : MonoBehaviour
    {
        public static Inventory Instance { get; private set; }

        private readonly HashSet<string> _items = new();

        private void Awake()
        {
            if (Instance != null)
            {
                Destroy(gameObject);
                return;
            }

            Instance = this;
        }

        public void AddItem(string itemId)
        {
            _items.Add(itemId);
        }

        public void RemoveItem(string itemId)
        {
            _items.Remove(itemId);
        }

        public bool HasItem(string itemId)
        {
            return _items.Contains(itemId);
        }
    }
}
