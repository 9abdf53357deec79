/*
 * Applies per-day scene setup whenever the day number changes: it toggles objects, switches music
 * and sound clips, and recolors lights. It listens to the static TimeManager.OnDayChanged event
 * while enabled. It also syncs once in Start from TimeManager.Instance.currentDay, so the scene
 * matches the current day before any change fires. Each update checks every list entry against the
 * day number alone and keeps no memory of earlier days.
 */
namespace Core
{
    using System.Collections.Generic;
    using Audio;
    using UnityEngine;

    /// <summary>
    /// One playlist entry; its clip becomes eligible from day onward.
    /// </summary>
    [System.Serializable]
    public class DayMusic
    {
        public int day;          // Номер дня, когда начинает играть этот клип
        public AudioClip clip;   // Файл музыки
    }

    /// <summary>
    /// Scene object whose active state depends on whether the current day has reached targetDay.
    /// </summary>
    [System.Serializable]
    public class DayObject
    {
        public string name;
        public GameObject targetObject;
        public int targetDay;

        public Mode action;

        public enum Mode
        {
            Appear,
            Disappear,
        }
    }

    /// <summary>
    /// Light settings applied once the current day reaches targetDay; temperature is used only in
    /// FilterAndTemperature mode.
    /// </summary>
    [System.Serializable]
    public class DayLight
    {
        public string name;
        public Light lightSource;
        public int targetDay;

        // Режим управления светом
        public LightControlMode controlMode;

        // Свойства цвета и температуры
        public Color lightColor = Color.white;
        [Range(1500f, 20000f)]
        public float temperature = 6500f; // Для режима 'FilterAndTemperature'
        public enum LightControlMode
        {
            Color,
            FilterAndTemperature
        }
    }

    public class DayManager : MonoBehaviour
    {
        [Header("Objects Settings")]
        [SerializeField] private List<DayObject> dayObjects = new();

        [Header("Music Settings")]
        [SerializeField] private List<DayMusic> dailyMusic = new();
        [SerializeField] private List<DayMusic> dailySounds = new();

        [Header("Light Settings")]
        [SerializeField] private List<DayLight> dayLights = new();

        private void OnEnable()
        {
            // Подписываемся на событие изменения дня
            TimeManager.OnDayChanged += UpdateDayState;
        }

        private void OnDisable()
        {
            // Отписываемся при выключении
            TimeManager.OnDayChanged -= UpdateDayState;
        }

        private void Start()
        {
            // Первый запуск (проверяем настройки сразу при старте игры/сцены)
            if (TimeManager.Instance != null)
            {
                UpdateDayState(TimeManager.Instance.currentDay);
            }
        }

        private void UpdateDayState(int currentDay)
        {
            UpdateObjects(currentDay);
            UpdateMusic(currentDay);
            UpdateSounds(currentDay);
            UpdateLights(currentDay);
        }

        private void UpdateObjects(int currentDay)
        {
            foreach (var item in dayObjects)
            {
                if (item.targetObject == null)
                {
                    continue;
                }

                // Example with targetDay 3: Appear keeps the object off on day 2 and on from day
                // 3; Disappear does the opposite.
                if (item.action == DayObject.Mode.Appear)
                {
                    item.targetObject.SetActive(currentDay >= item.targetDay);
                }
                else
                {
                    item.targetObject.SetActive(currentDay < item.targetDay);
                }
            }
        }

        private void UpdateMusic(int currentDay)
        {
            if (AudioManager.Instance == null)
            {
                return;
            }

            HandleAudio(AudioManager.Instance.MusicSource, dailyMusic, currentDay);
        }

        private void UpdateSounds(int currentDay)
        {
            if (AudioManager.Instance == null)
            {
                return;
            }

            HandleAudio(AudioManager.Instance.SfxSource, dailySounds, currentDay);
        }

        /// <summary>
        /// Shared by music and sounds; both callers return early when AudioManager.Instance is
        /// null.
        /// </summary>
        private void HandleAudio(AudioSource source, List<DayMusic> playlist, int day)
        {
            if (source == null || playlist.Count == 0)
            {
                return;
            }

            AudioClip bestClip = null;

            // The last entry in list order whose day has been reached wins. With entries in
            // ascending day order, days 1 and 3 on day 4 pick the day 3 clip.
            foreach (var m in playlist)
            {
                if (day >= m.day)
                {
                    bestClip = m.clip;
                }
            }

            // The source restarts only when the chosen clip differs, so a repeated day event does
            // not restart playback; if no entry has been reached, the source is left as it is.
            if (bestClip != null && source.clip != bestClip)
            {
                source.Stop();
                source.clip = bestClip;
                source.Play();
            }
        }

        private void UpdateLights(int currentDay)
        {
            foreach (var light in dayLights)
            {
                if (light.lightSource == null)
                {
                    continue;
                }

                // Lights whose day has not been reached are left untouched, not reverted. When
                // several entries target one light, the last reached entry in the list wins.
                if (currentDay >= light.targetDay)
                {
                    bool useTemp = light.controlMode == DayLight.LightControlMode.FilterAndTemperature;
                    // In temperature mode, Unity applies the color below as a filter on top of the
                    // temperature.
                    light.lightSource.useColorTemperature = useTemp;

                    if (useTemp)
                    {
                        light.lightSource.colorTemperature = light.temperature;
                    }

                    light.lightSource.color = light.lightColor;
                }
            }
        }
    }
}
