/*
 * Drives a center-screen crosshair. Each frame it casts a ray from the middle of the main camera's
 * view. When the hit collider or one of its parents carries an IInteractable, it shows the hint
 * text in place of the dot and tints the dot; otherwise it shows the dot in the normal color.
 * SetCrosshairActive lets other code hide both elements, which also skips the per-frame check
 * until it is turned back on.
 */
namespace Core
{
    using common.interfaces;
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;

    public class CrosshairManager : MonoBehaviour
    {
        [Header("UI Elements")]
        [SerializeField] private Image dotImage;
        [SerializeField] private TextMeshProUGUI hintText;

        [Header("Settings")]
        [SerializeField] private float interactDistance = 5f;
        [SerializeField] private Color normalColor = Color.white;
        [SerializeField] private Color interactColor = Color.green;

        private Camera _mainCamera;

        private bool _isCrosshairEnabled = true;

        private void Start()
        {
            // Camera.main can be null at this point; Update keeps retrying until a camera tagged
            // as main exists.
            _mainCamera = Camera.main;
            ShowHint(false);
        }

        private void Update()
        {
            // While disabled, both UI elements stay hidden, since nothing here shows them again
            // until SetCrosshairActive(true).
            if (!_isCrosshairEnabled)
            {
                return;
            }

            if (_mainCamera == null)
            {
                _mainCamera = Camera.main;
            }

            if (_mainCamera != null)
            {
                CheckInteractable();
            }
        }

        /// <summary>
        /// Включает или выключает прицел
        /// </summary>
        public void SetCrosshairActive(bool state)
        {
            _isCrosshairEnabled = state;

            // Turning the crosshair on returns it to the default state: dot visible, hint hidden.
            if (state)
            {
                ShowHint(false);
            }
            else
            {
                if (hintText != null)
                {
                    hintText.gameObject.SetActive(false);
                }

                if (dotImage != null)
                {
                    dotImage.gameObject.SetActive(false);
                }
            }
        }

        private void CheckInteractable()
        {
            if (_mainCamera == null)
            {
                return;
            }

            Ray ray = _mainCamera.ViewportPointToRay(new Vector3(0.5f, 0.5f));

            // Uses the default layers and includes trigger colliders, so trigger-only
            // interactables count too; anything beyond interactDistance counts as no hit.
            if (Physics.Raycast(ray, out RaycastHit hit, interactDistance, Physics.DefaultRaycastLayers, QueryTriggerInteraction.Collide))
            {
                var interactable = hit.collider.GetComponentInParent<IInteractable>();

                if (interactable != null)
                {
                    ShowHint(true);
                    if (dotImage != null)
                    {
                        dotImage.color = interactColor;
                    }
                }
                else
                {
                    ShowHint(false);
                    if (dotImage != null)
                    {
                        dotImage.color = normalColor;
                    }
                }
            }
            else
            {
                ShowHint(false);
                if (dotImage != null)
                {
                    dotImage.color = normalColor;
                }
            }
        }

        /// <summary>
        /// Hint and dot are mutually exclusive: showing the hint hides the dot, and hiding it shows
        /// the dot.
        /// </summary>
        private void ShowHint(bool show)
        {
            if (hintText != null)
            {
                hintText.gameObject.SetActive(show);
            }

            if (dotImage != null)
            {
                dotImage.gameObject.SetActive(!show);
            }
        }
    }
}
