namespace Core
{
    using System.Linq;
    using Audio;
    using character;
    using common;
    using DialogueSystem;
    using UnityEngine;
    using UnityEngine.InputSystem;
    using UnityEngine.UI;

    /// <summary>
    /// Pause menu opened with Escape; its sliders set the music, effects and rain volumes and the
    /// mouse sensitivity.
    /// </summary>
    public class SettingsMenu : MonoBehaviour
    {
        public static SettingsMenu Instance { get; private set; }

        public bool IsPaused { get; private set; }

        [Header("UI")]
        [SerializeField] private GameObject menuPanel;

        [Header("Sliders")]
        [SerializeField] private Slider musicSlider;
        [SerializeField] private Slider sfxSlider;
        [SerializeField] private Slider rainSlider;
        [SerializeField] private Slider sensitivitySlider;

        private MouseLook _mouseLook;
        private bool _couldLook;
        private bool _cursorWasVisible;
        private CursorLockMode _cursorLockBefore;

        private void Awake()
        {
            Instance = this;
            menuPanel.SetActive(false);
        }

        private void Start()
        {
            _mouseLook = FindFirstObjectByType<MouseLook>();

            // The sliders show the volumes AudioManager loaded before they start calling it.
            var audioManager = AudioManager.Instance;
            if (audioManager != null)
            {
                musicSlider.value = audioManager.musicVolume;
                sfxSlider.value = audioManager.sfxVolume;
                rainSlider.value = audioManager.rainVolume;

                musicSlider.onValueChanged.AddListener(audioManager.SetMusicVolume);
                sfxSlider.onValueChanged.AddListener(audioManager.SetSfxVolume);
                rainSlider.onValueChanged.AddListener(audioManager.SetRainVolume);
            }

            if (_mouseLook != null)
            {
                sensitivitySlider.onValueChanged.AddListener(_mouseLook.SetSensitivity);
            }
        }

        private void Update()
        {
            // The intro, a dialogue and a door waiting for a click each take Escape for themselves.
            // A character stays in dialogue after an end node, until Escape gives the controls back.
            if (IntroSlides.IsIntroPlaying || OpenDoor.IsChoosingAnyDoor)
            {
                return;
            }

            if ((DialogueManager.Instance != null && DialogueManager.Instance.IsDialogueActive)
                || FindObjectsOfType<DialogueTrigger>().Any(t => t.IsDialogueActive))
            {
                return;
            }

            if (Keyboard.current.escapeKey.wasPressedThisFrame)
            {
                SetPaused(!IsPaused);
            }
        }

        /// <summary>
        /// Pausing stops time, frees the cursor and the view; resuming gives back what was there.
        /// </summary>
        private void SetPaused(bool paused)
        {
            IsPaused = paused;
            menuPanel.SetActive(paused);
            Time.timeScale = paused ? 0f : 1f;

            if (paused)
            {
                _cursorWasVisible = Cursor.visible;
                _cursorLockBefore = Cursor.lockState;
                _couldLook = _mouseLook != null && _mouseLook.canLook;
            }

            Cursor.visible = paused || _cursorWasVisible;
            Cursor.lockState = paused ? CursorLockMode.None : _cursorLockBefore;

            if (_mouseLook != null)
            {
                _mouseLook.canLook = !paused && _couldLook;
            }
        }
    }
}
