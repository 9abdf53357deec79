/*
 * An interactable that runs a dialogue from its own DialogueTrigger and holds the player in place
 * while it runs. The first interaction freezes movement and look and frees the cursor, then starts
 * the dialogue. Interacting again, or pressing Escape outside the intro and the pause menu, asks
 * the trigger to exit the dialogue. EndInteraction releases the player and locks the cursor again.
 */
using Core;
using DialogueSystem;

namespace common.Interaction
{
    using common.interfaces;
    using UnityEngine;
    using UnityEngine.InputSystem;

    public class LockInteraction : MonoBehaviour, IInteractable
    {
        private GameObject player;
        private bool isInteracting;

        public void OnInteract(GameObject playerObject)
        {
            // Stored on every call so that ToggleInteraction knows whose controls to change.
            player = playerObject;

            if (isInteracting)
            {
                DialogueTrigger trigger = GetComponent<DialogueTrigger>();
                if (trigger != null)
                {
                    trigger.ExitDialogue();
                }
            }
            else
            {
                // Does not start while any other dialogue is already running.
                if (DialogueManager.Instance != null && DialogueManager.Instance.IsDialogueActive)
                {
                    return;
                }

                ToggleInteraction(true);

                DialogueTrigger trigger = GetComponent<DialogueTrigger>();
                if (trigger != null)
                {
                    trigger.StartDialogue();
                }
            }
        }

        private void Update()
        {
            if (IntroSlides.IsIntroPlaying)
            {
                return;
            }

            if (SettingsMenu.Instance != null && SettingsMenu.Instance.IsPaused)
            {
                return;
            }

            if (isInteracting && Keyboard.current.escapeKey.wasPressedThisFrame)
            {
                DialogueTrigger trigger = GetComponent<DialogueTrigger>();
                if (trigger != null)
                {
                    trigger.ExitDialogue();
                }
            }
        }

        public void EndInteraction()
        {
            ToggleInteraction(false);
        }

        public void ToggleInteraction(bool state)
        {
            isInteracting = state;

            // Without a stored player only the flag changes, and controls and cursor stay as they
            // are.
            if (player != null)
            {
                var moveScript = player.GetComponent<character.Move>();
                var lookScript = player.GetComponentInChildren<character.MouseLook>();

                if (moveScript != null)
                {
                    moveScript.canMove = !state;
                }

                if (lookScript != null)
                {
                    lookScript.canLook = !state;
                }

                // The cursor is visible and free while interacting, and hidden and locked
                // otherwise.
                Cursor.visible = state;
                Cursor.lockState = state ? CursorLockMode.None : CursorLockMode.Locked;
            }
        }

        /// <summary>
        /// PlayerInteraction reaches this object through IInteractable.Interact, which forwards
        /// here unchanged.
        /// </summary>
        public void Interact(GameObject playerObject)
        {
            OnInteract(playerObject);
        }
    }
}
