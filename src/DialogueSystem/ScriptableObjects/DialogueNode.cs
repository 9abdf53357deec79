/*
 * Node asset for one step of a conversation: displayed text, an optional voice clip, two end
 * flags, plain and item-based choices, its own conditions, and effects listed for entry.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DialogueSystem.ScriptableObjects
{
    [CreateAssetMenu(menuName = "Dialogue/Node")]
    public class DialogueNode : ScriptableObject
    {
        [TextArea(3, 10)]
        public string text;
        public AudioClip voiceLine;
        public bool endDialogue;
        public bool fullEndDialogue;
        public List<DialogueChoice> choices = new List<DialogueChoice>();
        public List<ItemDialogueChoice> itemChoices = new List<ItemDialogueChoice>();
        public List<Condition> conditions = new List<Condition>();
        public List<Effect> onEnterEffects = new List<Effect>();
    }
}
