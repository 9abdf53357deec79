/*
 * Keeps one persistent audio object with music, effects and rain sources. At startup it loads
 * three volume levels from PlayerPrefs and writes them to the sources. Each setter updates its
 * field, pushes it to the matching source and saves all three values at once, so every change
 * persists immediately. Music plays as a looping track that restarts only when a different clip is
 * passed.
 */
using UnityEngine;

namespace Core.Audio
{
    public class AudioManager : MonoBehaviour
    {
        public static AudioManager Instance { get; private set; }

        [Header("Audio Sources")]
        [SerializeField] private AudioSource musicSource;
        [SerializeField] private AudioSource sfxSource;
        [SerializeField] private AudioSource rainSource;

        [Range(0f, 1f)] public float musicVolume = 0.7f;
        [Range(0f, 1f)] public float sfxVolume = 0.8f;
        [Range(0f, 1f)] public float rainVolume = 0.6f;

        private const string PREF_MUSIC = "MusicVolume";
        private const string PREF_SFX = "SFXVolume";
        private const string PREF_RAIN = "RainVolume";

        public AudioSource MusicSource => musicSource;
        public AudioSource SfxSource => sfxSource;
        public AudioSource RainSource => rainSource;

        /// <summary>
        /// The first instance claims Instance and survives scene loads; any later copy destroys
        /// itself and returns before touching volumes or PlayerPrefs.
        /// </summary>
        void Awake()
        {
            if (Instance != null)
            {
                Destroy(gameObject);
                return;
            }

            Instance = this;
            DontDestroyOnLoad(gameObject);

            LoadVolumes();
            ApplyVolumes();
        }

        private void LoadVolumes()
        {
            // The current field value is the fallback, so the Inspector defaults apply until a
            // value has been saved.
            musicVolume = PlayerPrefs.GetFloat(PREF_MUSIC, musicVolume);
            sfxVolume   = PlayerPrefs.GetFloat(PREF_SFX,   sfxVolume);
            rainVolume  = PlayerPrefs.GetFloat(PREF_RAIN,  rainVolume);
        }

        private void SaveVolumes()
        {
            PlayerPrefs.SetFloat(PREF_MUSIC, musicVolume);
            PlayerPrefs.SetFloat(PREF_SFX,   sfxVolume);
            PlayerPrefs.SetFloat(PREF_RAIN,  rainVolume);
            PlayerPrefs.Save();
        }

        private void Start()
        {
            ApplyVolumes();
        }

        /// <summary>
        /// The value is stored as given, because the Range attribute only limits the Inspector
        /// slider, so callers must keep it within 0 to 1 themselves.
        /// </summary>
        public void SetMusicVolume(float value)
        {
            musicVolume = value;

            if (musicSource != null)
                musicSource.volume = musicVolume;

            SaveVolumes();
        }

        /// <summary>
        /// This also sets the rain source to the effects level. ApplyVolumes calls SetRainVolume
        /// afterwards, so after startup the rain source holds rainVolume.
        /// </summary>
        public void SetSfxVolume(float value)
        {
            sfxVolume = value;

            if (sfxSource != null)
                sfxSource.volume = sfxVolume;

            if (rainSource != null)
                rainSource.volume = sfxVolume;

            SaveVolumes();
        }

        public void SetRainVolume(float value)
        {
            rainVolume = value;

            if (rainSource != null)
                rainSource.volume = rainVolume;

            SaveVolumes();
        }

        /// <summary>
        /// Each setter saves, so applying all volumes writes PlayerPrefs three times.
        /// </summary>
        private void ApplyVolumes()
        {
            SetMusicVolume(musicVolume);
            SetSfxVolume(sfxVolume);
            SetRainVolume(rainVolume);
        }

   
        public void PlayMusic(AudioClip clip)
        {
            if (musicSource == null || clip == null) return;

            // Passing the clip that is already assigned leaves playback running instead of
            // restarting it from the beginning.
            if (musicSource.clip != clip)
            {
                musicSource.clip = clip;
                musicSource.loop = true;
                musicSource.Play();
            }
        }

        public void PlaySFX(AudioClip clip)
        {
            if (sfxSource == null || clip == null) return;

            // One-shots layer over each other and play at the source's volume, which is sfxVolume.
            sfxSource.PlayOneShot(clip);
        }
    }
}
