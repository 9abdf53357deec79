/*
 * Shows how many days remain until rescue, computed from TimeManager's current day.
 */
using UnityEngine;

using TMPro;

namespace Core
{ 
    public class RescueCountdown : MonoBehaviour
    {
        [Header("Settings")]
        [SerializeField] private int totalRescueDays = 5;

        [Header("References")]
        [SerializeField] private TextMeshProUGUI textDisplay;
        [SerializeField] private TimeManager timeManager;

        private void Start()
        {
            RefreshUI();
        }

        public void RefreshUI()
        {
            if (timeManager != null && textDisplay != null)
            {
                // With the default 5 days, day 1 shows 4. Day 5 gives 0, which shows the no-rescue
                // text. The text changes only when RefreshUI is called again.
                int daysLeft = totalRescueDays - timeManager.currentDay;
                textDisplay.text = daysLeft > 0 ? $"До спасения: {daysLeft} дн." : "Спасения нет";
            }
        }
    }
}
