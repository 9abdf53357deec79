/*
 * A contract for objects the player can act on, receiving the acting player object.
 */
using UnityEngine;

namespace common.interfaces
{
    public interface IInteractable
    {
        void Interact(GameObject player);
    }
}
