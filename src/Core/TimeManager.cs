/*
 * Advances the in-game day through a sleep sequence: an overlay fades to black, the day counter
 * rises by one and OnDayChanged reports the new day, then the overlay fades back. isSleeping stays
 * set from the start of the fade-in to the end of the fade-out. Without an overlay the day
 * advances at once, followed by the half-second pause.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
namespace Core
{
    public class TimeManager : MonoBehaviour
    {
        public static TimeManager Instance;


        /// <summary>
        /// Because the event is static, subscribers need no reference to the instance, and they
        /// receive the day after the increment.
        /// </summary>
        public static event Action<int> OnDayChanged;

        
        [SerializeField] private float fadeDuration = 1.0f;
        [SerializeField] private Image fadeOverlay; 
        
        public int currentDay = 1;

        private bool isSleeping;

        void Awake()
        {
            
            if (Instance == null) 
            {
                Instance = this;
            }
            else 
            { 
                Destroy(gameObject); 
            }

            // The overlay starts transparent so the first fade runs from alpha 0.
            if (fadeOverlay != null)
            {
                Color c = fadeOverlay.color;
                c.a = 0;
                fadeOverlay.color = c;
            }
        }

        public void SkipDay()
        {
            
            // A second call mid-sleep is ignored, so the day advances once.
            if (isSleeping) return;
            StartCoroutine(SleepRoutine());
        }

        private IEnumerator SleepRoutine()
        {
            
            isSleeping = true;
            if (fadeOverlay != null)
            {
                yield return StartCoroutine(Fade(1.0f)); 
            }

            currentDay++;
            Debug.Log("<color=green>Проснулись! Текущий день: </color>" + currentDay);

            OnDayChanged?.Invoke(currentDay);

            yield return new WaitForSeconds(0.5f); 

            if (fadeOverlay != null)
            {
                yield return StartCoroutine(Fade(0.0f)); 
            }
            isSleeping = false;
        }

        private IEnumerator Fade(float targetAlpha)
        {
            float elapsed = 0f;
            Color color = fadeOverlay.color;
            float startAlpha = color.a;

            // Lerp clamps its factor, so the frame where elapsed passes fadeDuration lands exactly
            // on targetAlpha. With fadeDuration 1, a first frame of 0.4 seconds moves alpha 40% of
            // the way. A fadeDuration of 0 skips the loop and leaves alpha unchanged.
            while (elapsed < fadeDuration)
            {
                elapsed += Time.deltaTime;
                color.a = Mathf.Lerp(startAlpha, targetAlpha, elapsed / fadeDuration);
                fadeOverlay.color = color;
                yield return null;
            }
        }
        
    }
}
