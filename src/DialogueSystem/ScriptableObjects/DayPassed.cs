/*
 * Condition met once the current day reaches the set day: with day 3 it holds on day 3 and every
 * later day.
 */
using Core;
using UnityEngine;

namespace DialogueSystem.ScriptableObjects
{
    [CreateAssetMenu(menuName = "Dialogue/Condition/Day passed")]
    public class DayPassed : Condition
    {
        public int day;

        public override bool IsMet()
        {
            return TimeManager.Instance.currentDay >= day;
        }
    }
}
