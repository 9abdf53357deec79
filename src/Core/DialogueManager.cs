/*
 * Drives a branching dialogue: it shows the canvas, enters a start node, and for each chosen
 * answer applies that answer's effects before moving to the next node. Entering a node checks its
 * conditions, runs its entry effects, plays any voice clip through AudioManager and hands the node
 * to DialogueUI. A missing node, failed conditions, an end flag or a node without choices closes
 * the dialogue. Only nodes flagged fullEndDialogue raise OnDialogueEnded.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

using DialogueSystem.ScriptableObjects;
using DialogueSystem;

namespace Core
{
    public class DialogueManager : MonoBehaviour
    {
        public static DialogueManager Instance;

        public DialogueNode CurrentNode { get; private set; }
        public bool IsDialogueActive { get; private set; }

        [SerializeField] GameObject dialogueCanvas;

        public System.Action OnDialogueEnded;

        void Awake()
        {
            if (Instance != null)
            {
                Destroy(gameObject);
                return;
            }

            Instance = this;
            // dialogueCanvas must be assigned, and the canvas stays hidden until StartDialogue
            // runs.
            dialogueCanvas.SetActive(false);
        }

        public void StartDialogue(Dialogue dialogue)
        {
            IsDialogueActive = true;
            dialogueCanvas.SetActive(true);

            EnterNode(dialogue.startNode);
        }

        /// <summary>
        /// Effects run before the next node is entered, so that node's conditions already see
        /// whatever the choice changed.
        /// </summary>
        public void SelectChoice(DialogueChoice choice)
        {
            ApplyEffects(choice.effects);
            EnterNode(choice.nextNode);
        }

        public void SelectItemChoice(ItemDialogueChoice choice)
        {
            ApplyEffects(choice.effects);
            EnterNode(choice.nextNode);
        }

        public void FullEndDialogue()
        {
            IsDialogueActive = false;
            CurrentNode = null;
            dialogueCanvas.SetActive(false);

            OnDialogueEnded?.Invoke();
        }

        /// <summary>
        /// Closes without raising OnDialogueEnded, unlike FullEndDialogue.
        /// </summary>
        public void EndDialogue()
        {
            IsDialogueActive = false;
            CurrentNode = null;
            dialogueCanvas.SetActive(false);
        }

        void EnterNode(DialogueNode node)
        {
            if (node == null)
            {
                EndDialogue();
                return;
            }

            if (!CheckConditions(node.conditions))
            {
                EndDialogue();
                return;
            }

            CurrentNode = node;
            
            ApplyEffects(node.onEnterEffects);

            if (node.voiceLine != null)
            {
                Debug.Log("ПРОИГРЫВАЮ ГОЛОС: " + node.voiceLine.name);
                // This needs an AudioManager instance, and the voice shares the effects source
                // with other one-shots.
                Core.Audio.AudioManager.Instance.PlaySFX(node.voiceLine);
            }
            
            if (node.fullEndDialogue)
            {
                DialogueUI.Instance.ShowNode(node);
                FullEndDialogue();
                return;
            }
            // The node is shown first and the dialogue then closes, so a closing line is still
            // handed to DialogueUI.
            if (node.endDialogue || node.choices == null || node.choices.Count == 0)
            {
                DialogueUI.Instance.ShowNode(node);
                EndDialogue();
                return;
            }

            DialogueUI.Instance.ShowNode(node);
        }

        bool CheckConditions(List<Condition> conditions)
        {
            if (conditions == null || conditions.Count == 0)
                return true;

            // All stops at the first condition that is not met, so later conditions are not
            // evaluated.
            return conditions.All(c => c.IsMet());
        }
        void ApplyEffects(List<Effect> effects)
        {
            if (effects == null) return;

            foreach (var effect in effects)
                effect.Apply();
        }
        
    }
}
