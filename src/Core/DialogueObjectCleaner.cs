/*
 * After MarkForRemoval arms it, this waits for the E key to be pressed while no dialogue is
 * active. After a short delay it then disables either this object's collider or the whole
 * GameObject. isProcessing keeps a repeated press from starting a second cleanup.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.InputSystem;

namespace Core
{
    public class DialogueObjectCleaner : MonoBehaviour
    {
        [Header("Settings")]
        [SerializeField] private CleanupType mode = CleanupType.ColliderOnly;
        [SerializeField] private float delayAfterE = 0.5f;

        private bool isReadyToCleanup = false;
        private bool isProcessing = false; // Чтобы не сработало дважды
        private Collider targetCollider;

        public enum CleanupType { ColliderOnly, FullGameObject }

        void Awake()
        {
            targetCollider = GetComponent<Collider>();
        }

        public void MarkForRemoval()
        {
            isReadyToCleanup = true;
        }

        void Update()
        {
            if (!isReadyToCleanup || isProcessing)
                return;

            // Nothing happens while DialogueManager is missing or a dialogue is still running.
            if (DialogueManager.Instance != null && !DialogueManager.Instance.IsDialogueActive)
            {
                if (Keyboard.current.eKey.wasPressedThisFrame)
                {
                    StartCoroutine(DelayedCleanup());
                }
            }
        }

        private IEnumerator DelayedCleanup()
        {
            isProcessing = true;

            yield return new WaitForSeconds(delayAfterE);

            if (mode == CleanupType.ColliderOnly)
            {
                if (targetCollider != null)
                {
                    targetCollider.enabled = false;
                }
            }
            else
            {
                gameObject.SetActive(false);
            }

            isProcessing = false;
            isReadyToCleanup = false;

            // In collider mode the object stays active, so the component disables itself and
            // Update stops polling.
            if (gameObject.activeSelf)
            {
                this.enabled = false;
            }
        }
    }
}
