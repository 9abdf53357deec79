/*
 * Opens or closes a door and its lock, depending on IsActive. The door's OpenDoor component and
 * every collider on it are enabled or disabled together. Opening hands the lock object to its
 * DialogueObjectCleaner if it has one; otherwise the lock is shown or hidden. DoorObject and
 * LockerObject are not serialized, so they must be assigned at runtime before Apply, and
 * whichever is null is skipped.
 */
using Core;
using TMPro;
using UnityEngine;
using common;

namespace DialogueSystem.ScriptableObjects
{
    [CreateAssetMenu(menuName = "Dialogue/Effect/OpenLockDoorEffect")]
    public class OpenLockDoorEffect : Effect
    {
        /// <summary>
        /// Указывает на то, нужно ли открывать дверь (если true), или закрывать (если false)
        /// </summary>
        public bool IsActive = true;
        [System.NonSerialized]
        public GameObject DoorObject;
        [System.NonSerialized]
        public GameObject LockerObject;

        public override void Apply()
        {
            if (DoorObject != null)
            {
                // Если есть компонент OpenDoor - управляем им
                var openDoor = DoorObject.GetComponent<OpenDoor>();
                if (openDoor != null)
                {
                    openDoor.enabled = IsActive; // Просто включаем/выключаем компонент
                }

                // Управляем коллайдерами
                foreach (var col in DoorObject.GetComponents<Collider>())
                {
                    col.enabled = IsActive;
                }
            }

            // Для запирающего объекта - помечаем на удаление или скрываем GameObject целиком
            if (LockerObject != null)
            {
                var cleaner = LockerObject.GetComponent<DialogueObjectCleaner>();
                if (cleaner != null && IsActive)
                {
                    // Closing shows the lock again below, even when it has a cleaner.
                    cleaner.MarkForRemoval();
                }
                else
                {
                    LockerObject.SetActive(!IsActive);
                }
            }
        }
    }
}
