/*
 * Starts one assigned dialogue directly, skipping DialogueTrigger's conditional selection and
 * crosshair handling.
 */
using Core;
using UnityEngine;

namespace DialogueSystem
{
    public class TestDialogueStarter : MonoBehaviour
    {
        public ScriptableObjects.Dialogue dialogue;

        public void StartDialogue()
        {
            DialogueManager.Instance.StartDialogue(dialogue);
        }
    }
}
