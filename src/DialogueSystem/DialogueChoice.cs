/*
 * Serializable player choice: its text, the node it leads to, and the conditions and effects
 * attached to it.
 */
using System.Collections.Generic;
using DialogueSystem.ScriptableObjects;
using UnityEngine;

namespace DialogueSystem
{
    [System.Serializable]
    public class DialogueChoice
    {
        public string text;
        public DialogueNode nextNode;
        public List<Condition> conditions = new List<Condition>();
        public List<Effect> effects = new List<Effect>();
    }
}
