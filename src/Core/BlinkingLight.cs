/*
 * Makes a Light on the same object flash periodically like lightning. Awake stores the light's set
 * intensity, switches the light off and starts an endless timer coroutine. Each tick of the timer
 * launches a separate flash coroutine. The flash drives intensity along a curve with random
 * flicker, fades out, then restores the stored intensity and turns the light off again. The
 * _isLightningActive flag is the only state shared between flashes, and it keeps them from
 * overlapping.
 */
namespace Core
{
    using System.Collections;
    using UnityEngine;

    public class BlinkingLight : MonoBehaviour
    {
        [Header("Lightning Settings")]
        [SerializeField] private float interval = 10f;
        [SerializeField] private float lightningDuration = 0.5f;
        [SerializeField] private float maxIntensityMultiplier = 5f;
        [SerializeField] private AnimationCurve intensityCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);

        [SerializeField] private bool randomizeTiming = true;
        [SerializeField] [Range(0f, 1f)] private float timingVariation = 0.3f;

        private Light _lightSource;
        private float _defaultIntensity;
        private bool _isLightningActive;

        private void Awake()
        {
            _lightSource = GetComponent<Light>();
            if (_lightSource == null)
            {
                Debug.LogError("На объекте нет компонента Light!");
                // Without a Light nothing is stored and no coroutine starts, so the component
                // stays inert.
                return;
            }

            // Every flash scales from this value and resets to it at the end.
            _defaultIntensity = _lightSource.intensity;

            _lightSource.enabled = false;

            StartCoroutine(LightningRoutine());
        }

        private IEnumerator LightningRoutine()
        {
            while (true)
            {
                // With the defaults, interval 10 and variation 0.3 give a wait drawn from 7 to 13
                // seconds.
                float wait = randomizeTiming
                    ? Random.Range(interval * (1f - timingVariation), interval * (1f + timingVariation))
                    : interval;

                yield return new WaitForSeconds(wait);

                // The flash runs as its own coroutine, so the timer keeps counting during it; a
                // tick that arrives mid-flash starts a flash that exits at once.
                StartCoroutine(LightningFlash());
            }
        }

        private IEnumerator LightningFlash()
        {
            if (_isLightningActive)
            {
                yield break;
            }

            _isLightningActive = true;
            float elapsed = 0f;

            // These moments are fractions of lightningDuration, and each opens a dim window 0.05
            // wide on either side; with 0.5 s, the first dims from 0.025 to 0.075 s.
            float[] flickerMoments = { 0.1f, 0.2f, 0.35f, 0.45f };

            while (elapsed < lightningDuration)
            {
                elapsed += Time.deltaTime;
                float progress = elapsed / lightningDuration;

                float curveValue = intensityCurve.Evaluate(progress);

                // Эффект "мигания" (Flickering)
                // Проверяем, попадаем ли мы в момент сбоя
                bool isFlicker = false;
                foreach (float moment in flickerMoments)
                {
                    if (Mathf.Abs(progress - moment) < 0.05f)
                    {
                        isFlicker = true;
                        break;
                    }
                }

                // Если это момент сбоя, делаем свет слабее, иначе он почти ровный
                float flickerMultiplier = 1f;
                if (isFlicker)
                {
                    flickerMultiplier = Random.Range(0.3f, 0.8f); // Сильное затухание на долю секунды
                }
                else
                {
                    // Легкая "дрожь" основного света для реализма
                    flickerMultiplier = Random.Range(0.85f, 1.15f);
                }

                // Example: default intensity 1, curve value 0.5, multiplier 5 and jitter 1 give
                // 2.5; inside a flicker window the factor drops to 0.3–0.8.
                _lightSource.intensity = (_defaultIntensity * curveValue * maxIntensityMultiplier) * flickerMultiplier;
                _lightSource.enabled = true;

                yield return null;
            }

            float fadeOutTime = 0.1f;
            float fadeElapsed = 0f;
            float startIntensity = _lightSource.intensity;

            while (fadeElapsed < fadeOutTime)
            {
                fadeElapsed += Time.deltaTime;
                _lightSource.intensity = Mathf.Lerp(startIntensity, 0, fadeElapsed / fadeOutTime);
                yield return null;
            }

            // Restoring the default before disabling keeps it as the base for the next flash.
            _lightSource.intensity = _defaultIntensity;
            _lightSource.enabled = false;

            _isLightningActive = false;
        }
    }
}
