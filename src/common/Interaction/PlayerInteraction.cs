/*
 * On an E press, casts a ray from the center of the main camera's view. It calls Interact on the
 * first IInteractable found on the hit collider or its parents, passing the root of this object as
 * the player. Presses are ignored while a dialogue is active, while the settings menu is paused,
 * or while the intro plays.
 */
using Core;

namespace common.Interaction
{
    using common.interfaces;
    using UnityEngine;
    using UnityEngine.InputSystem;

    public class PlayerInteraction : MonoBehaviour
    {
        [SerializeField] private float interactionDistance;
        [SerializeField] private LayerMask interactableLayer;

        private Camera _mainCamera;

        private void Awake()
        {
            // Stored once; CheckInteraction uses it without checking again.
            _mainCamera = Camera.main;
        }

        private void Update()
        {
            if (DialogueManager.Instance != null && DialogueManager.Instance.IsDialogueActive)
            {
                return;
            }

            if (SettingsMenu.Instance != null && SettingsMenu.Instance.IsPaused)
            {
                return;
            }

            if (IntroSlides.IsIntroPlaying)
            {
                return;
            }

            if (Keyboard.current.eKey.wasPressedThisFrame)
            {
                CheckInteraction();
            }
        }

        private void CheckInteraction()
        {
            Ray ray = _mainCamera.ViewportPointToRay(new Vector3(0.5f, 0.5f));

            // Only colliders on interactableLayer within interactionDistance count, trigger
            // colliders included.
            if (Physics.Raycast(
                ray,
                out RaycastHit hit,
                interactionDistance,
                interactableLayer,
                QueryTriggerInteraction.Collide))
            {
                IInteractable interactable = hit.collider.GetComponentInParent<IInteractable>();

                if (interactable != null)
                {
                    interactable.Interact(transform.root.gameObject);
                }
            }
        }
    }
}
