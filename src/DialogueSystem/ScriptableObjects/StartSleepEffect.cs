/*
 * Runs the sleep screen sequence; its completion callback skips a day and refreshes any
 * RescueCountdown display.
 */
using Core;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace DialogueSystem.ScriptableObjects
{
    [CreateAssetMenu(menuName = "Dialogue/Effect/StartSleepEffect")]
    public class StartSleepEffect : Effect
    {
        public override void Apply()
        {
            var sleep = SleepScreen.Instance;

            // Passing true also finds inactive objects, so a disabled sleep screen is still
            // located.
            if (sleep == null)
                sleep = Object.FindObjectOfType<SleepScreen>(true);

            if (sleep != null)
            {
                // A sequence that is already fading is left alone, so repeated applies do not
                // start a second day skip.
                if (sleep.IsFading)
                    return;

                // The coroutine runs on the screen itself, and Unity cannot start a coroutine on
                // an inactive object.
                if (!sleep.gameObject.activeSelf)
                    sleep.gameObject.SetActive(true);

                sleep.StartCoroutine(sleep.StartSleepSequence(() =>
                {
                    if (TimeManager.Instance != null)
                    {
                        TimeManager.Instance.SkipDay();

                        var rescue = Object.FindObjectOfType<RescueCountdown>();
                        if (rescue != null)
                            rescue.RefreshUI();
                    }
                    else
                    {
                        Debug.LogWarning("TimeManager.Instance не найден!");
                    }
                }));
            }
        }
    }
}
