/*
 * Starts a character's conversation and restores state when it ends. StartDialogue picks the first
 * conditional dialogue whose conditions all hold, or else the default. It hands that dialogue to
 * DialogueManager, marks itself active and hides the crosshair. Ending comes either from the
 * manager's OnDialogueEnded event, subscribed only while this component is enabled, or from a
 * forced ExitDialogue call. Either way it turns off any LockInteraction on the same object, clears
 * the active flag and shows the crosshair again.
 */
using System.Collections.Generic;
using Core;
using DialogueSystem.ScriptableObjects;
using UnityEngine;

namespace DialogueSystem
{
    public class DialogueTrigger : MonoBehaviour
    {
        /// <summary>
        /// Диалог по умолчанию.
        /// </summary>
        public Dialogue defaultDialogue;
        /// <summary>
        /// Диалоги с разными условиями.
        /// </summary>
        public List<ConditionalDialogue> conditionalDialogues;
        public bool IsDialogueActive { get; private set; }

        void OnEnable()
        {
            // If the manager does not exist yet at enable time, no handler is attached, so
            // IsDialogueActive stays true after a normal end until ExitDialogue is called.
            if (DialogueManager.Instance != null)
            {
                DialogueManager.Instance.OnDialogueEnded += HandleDialogueEnded;
            }
        }

        void OnDisable()
        {
            if (DialogueManager.Instance != null)
            {
                DialogueManager.Instance.OnDialogueEnded -= HandleDialogueEnded;
            }
        }

        /// <summary>
        /// Метод, который вызывается для начала диалоги.
        /// </summary>
        public void StartDialogue()
        {
            DialogueManager.Instance.StartDialogue(GetDialogue());
            IsDialogueActive = true;
            FindAnyObjectByType<CrosshairManager>().SetCrosshairActive(false);
        }

        void HandleDialogueEnded()
        {
            var lockInteraction = GetComponent<common.Interaction.LockInteraction>();
            if (lockInteraction != null)
            {
                lockInteraction.ToggleInteraction(false);
            }
            IsDialogueActive = false;
            FindAnyObjectByType<CrosshairManager>().SetCrosshairActive(true);
        }
        /// <summary>
        /// Метод, который вызывается в случае необходимости принудительного завершения диалога
        /// </summary>
        public void ExitDialogue()
        {
            // The steps after EndDialogue mirror HandleDialogueEnded, so a forced exit leaves the
            // same lock, flag and crosshair state as a normal end.
            DialogueManager.Instance.EndDialogue();

            var lockInteraction = GetComponent<common.Interaction.LockInteraction>();
            if (lockInteraction != null)
            {
                lockInteraction.ToggleInteraction(false);
            }
            IsDialogueActive = false;
            FindAnyObjectByType<CrosshairManager>().SetCrosshairActive(true);
        }
        /// <summary>
        /// Метод, определяющий какой диалог запустить на данный момент.
        /// </summary>
        /// <returns>Возвращает первый диалог, условия которого выполнены, или диалог по умолчанию, если такой не найден.</returns>
        Dialogue GetDialogue()
        {
            // Check conditional dialogues
            foreach (var conditionalDialogue in conditionalDialogues)
            {
                // List order is priority, and an entry with no conditions always matches, so
                // entries after it are never reached.
                if (conditionalDialogue.AreConditionsMet())
                {
                    return conditionalDialogue.dialogue;
                }
            }

            // Fall back to default
            return defaultDialogue;
        }
    }
}
