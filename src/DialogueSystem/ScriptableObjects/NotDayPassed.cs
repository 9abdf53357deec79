/*
 * Condition met while the current day is below the set day, the complement of DayPassed.
 */
using Core;
using UnityEngine;

namespace DialogueSystem.ScriptableObjects
{
    [CreateAssetMenu(menuName = "Dialogue/Condition/NotDayPassed")]
    public class NotDayPassed : Condition
    {
        public int day;

        public override bool IsMet()
        {
            return TimeManager.Instance.currentDay < day;
        }
    }
}
