/*
 * Hides every listed room on startup and lets callers turn single rooms back on.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Core
{
    public class RoomManager : MonoBehaviour
    {
        public static RoomManager Instance;

        [SerializeField] private List<GameObject> allRooms;

        private void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
            }
            // This runs even when another instance already holds Instance, so every manager hides
            // its own rooms.
            foreach (var room in allRooms)
            {
                if (room != null) 
                    room.SetActive(false); 
            }
            
        }

        public void ActivateRoom(GameObject roomToActivate)
        {
            if (roomToActivate == null) return;

            // Other rooms are not turned off here.
            roomToActivate.SetActive(true);

        }
    }
}
