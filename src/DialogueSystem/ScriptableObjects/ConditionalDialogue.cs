/*
 * Pairs a dialogue with the conditions for picking it. AreConditionsMet is an AND that stops at
 * the first failing condition, and a null or empty list counts as met.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DialogueSystem.ScriptableObjects
{
    [System.Serializable]
    public class ConditionalDialogue
    {
        public List<Condition> conditions;
        public Dialogue dialogue;

        public bool AreConditionsMet()
        {
            if (conditions == null || conditions.Count == 0)
                return true;

            foreach (var condition in conditions)
            {
                if (!condition.IsMet())
                    return false;
            }

            return true;
        }
    }
}
