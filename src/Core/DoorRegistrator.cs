/*
 * On enable, writes this door and its locker into a shared effect asset so the effect can act on
 * these scene objects.
 */
using DialogueSystem.ScriptableObjects;
using UnityEngine;

namespace Core
{ 
    public class DoorRegistrator : MonoBehaviour
    {
        public OpenLockDoorEffect effectAsset;
        public GameObject lockerObject;

        private void OnEnable()
        {
            if (effectAsset != null)
            {
                // The asset is shared, so when several registrators use it, the most recently
                // enabled one wins.
                effectAsset.DoorObject = gameObject;
                effectAsset.LockerObject = lockerObject;

                Debug.Log($"[Registrator] Дверь {name} привязана к эффекту {effectAsset.name}");
            }
        }
    }
}
