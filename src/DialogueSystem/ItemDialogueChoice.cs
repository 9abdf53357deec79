/*
 * Serializable choice tied to an item id, holding its text, next node, and attached conditions and
 * effects, like DialogueChoice.
 */
using System.Collections.Generic;
using DialogueSystem.ScriptableObjects;
using UnityEngine;

namespace DialogueSystem
{
    [System.Serializable]
    public class ItemDialogueChoice
    {
        public string text;
        public string itemId;

        public DialogueNode nextNode;

        public List<Condition> conditions = new List<Condition>();
        public List<Effect> effects = new List<Effect>();
    }
}
