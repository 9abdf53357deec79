/*
 * Mouse-look for a first-person view. Vertical mouse motion pitches this object within minPitch
 * and maxPitch, and horizontal motion turns playerBody around world up. The cursor is locked and
 * hidden on start.
 */
namespace character
{
    using UnityEngine;
    using UnityEngine.InputSystem;

    public class MouseLook : MonoBehaviour
    {
        [SerializeField] [Range(0.1f, 2f)] private float sensitivity = 1f;
        [SerializeField] private float minPitch = -90f;
        [SerializeField] private float maxPitch = 90f;
        [SerializeField] private Transform playerBody;

        public bool canLook = true;

        private float _xRotation;
        private const float Multiplier = 0.1f;

        private void Start()
        {
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;

            if (playerBody == null)
            {
                // Falls back to the hierarchy root, so the turn rotates the whole player.
                playerBody = transform.root;
            }
        }

        private void Update()
        {
            if (canLook == false || Mouse.current == null)
            {
                return;
            }

            Vector2 mouseDelta = Mouse.current.delta.ReadValue();
            // Example: a 20-pixel move at sensitivity 1 is scaled by 0.1 and turns 2 degrees.
            Vector2 input = mouseDelta * (sensitivity * Multiplier);

            _xRotation -= input.y;
            _xRotation = Mathf.Clamp(_xRotation, minPitch, maxPitch);

            transform.localRotation = Quaternion.Euler(_xRotation, 0f, 0f);

            playerBody.Rotate(Vector3.up * input.x);
        }

        public void SetSensitivity(float newSensitivity)
        {
            // Sets a floor of 0.1 but no ceiling, unlike the inspector range.
            sensitivity = Mathf.Max(Multiplier, newSensitivity);
        }
    }
}
