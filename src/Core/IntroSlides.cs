namespace Core
{
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.InputSystem;

    /// <summary>
    /// Plays the opening slides one at a time; Space or a left click shows the next. Interaction
    /// and the pause menu wait until the last one is passed.
    /// </summary>
    public class IntroSlides : MonoBehaviour
    {
        public static bool IsIntroPlaying { get; private set; }

        [SerializeField] private List<GameObject> slides = new();

        private int _currentSlide;

        private void Start()
        {
            IsIntroPlaying = slides.Count > 0;

            for (int i = 0; i < slides.Count; i++)
            {
                slides[i].SetActive(i == 0);
            }
        }

        private void Update()
        {
            if (!IsIntroPlaying)
            {
                return;
            }

            if (Keyboard.current.spaceKey.wasPressedThisFrame || Mouse.current.leftButton.wasPressedThisFrame)
            {
                slides[_currentSlide].SetActive(false);
                _currentSlide++;

                if (_currentSlide < slides.Count)
                {
                    slides[_currentSlide].SetActive(true);
                }
                else
                {
                    IsIntroPlaying = false;
                }
            }
        }
    }
}
