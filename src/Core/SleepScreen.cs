/*
 * Runs a fade-to-black coroutine: it fades an image in, waits, calls a callback at the darkest
 * point, waits again, fades back out and then deactivates its own GameObject.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.UI;

namespace Core
{ 
    public class SleepScreen : MonoBehaviour
    {
        public static SleepScreen Instance;

        [Header("Настройки")]
        [SerializeField] private Image _fadeImage;
        [SerializeField] private float _fadeSpeed = 1.5f;

        public bool IsFading { get; private set; }

        private void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
                
            }
            if (_fadeImage == null) 
                _fadeImage = GetComponentInChildren<Image>();
        }


        /// <summary>
        /// Start this with StartCoroutine on an active object. Because it ends by deactivating the
        /// GameObject, the object must be reactivated before another run.
        /// </summary>
        public IEnumerator StartSleepSequence(System.Action onMidPoint)
        {
            IsFading = true;

            if (_fadeImage != null) _fadeImage.gameObject.SetActive(true);

            Color c = _fadeImage.color;
            c.a = 0;
            _fadeImage.color = c;

     
            // Alpha rises by _fadeSpeed per second, so the default 1.5 reaches full black in about
            // 0.67 seconds.
            while (c.a < 1)
            {
                c.a += Time.deltaTime * _fadeSpeed;
                _fadeImage.color = c;
                yield return null;
            }

            yield return new WaitForSeconds(0.5f);
            
            // The callback runs half a second into full black, so changes made there stay hidden.
            onMidPoint?.Invoke();

            yield return new WaitForSeconds(0.5f);

            while (c.a > 0)
            {
                c.a -= Time.deltaTime * _fadeSpeed;
                _fadeImage.color = c;
                yield return null;
            }

            IsFading = false;
            gameObject.SetActive(false);
        }
        
    }
}
