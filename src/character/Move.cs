/*
 * Keyboard walking through a CharacterController. WASD builds a local input vector, and a short
 * ray along the move direction cancels horizontal motion when something is in the way. Gravity
 * builds up in _velocity.y from frame to frame. Setting canMove to false freezes both input and
 * movement.
 */
namespace character
{
    using UnityEngine;
    using UnityEngine.InputSystem;

    [RequireComponent(typeof(CharacterController))]
    public class Move : MonoBehaviour
    {
        [Header("Movement Settings")]
        [SerializeField] private float speed = 8f;
        [SerializeField] private float gravity = -20f;
        [SerializeField] private CharacterController controller;

        public bool canMove = true;

        private Vector3 _velocity;
        private Vector2 _inputVector;

        private void Awake()
        {
            if (controller == null)
            {
                controller = GetComponent<CharacterController>();
            }

            // With zero step offset and slope limit, the controller does not climb steps or slopes
            // on its own.
            controller.stepOffset = 0f;
            controller.slopeLimit = 0f;
        }

        private void Update()
        {
            if (canMove == false)
            {
                return;
            }

            HandleInput();
            ApplyMovement();
        }

        private void HandleInput()
        {
            _inputVector = Vector2.zero;

            if (canMove == false || Keyboard.current == null)
            {
                return;
            }

            if (Keyboard.current.wKey.isPressed)
            {
                _inputVector.y += 1;
            }

            if (Keyboard.current.sKey.isPressed)
            {
                _inputVector.y -= 1;
            }

            if (Keyboard.current.aKey.isPressed)
            {
                _inputVector.x -= 1;
            }

            if (Keyboard.current.dKey.isPressed)
            {
                _inputVector.x += 1;
            }

            // Two keys together give a length of about 1.41; normalizing keeps diagonal speed
            // equal to straight speed.
            if (_inputVector.magnitude > 1f)
            {
                _inputVector.Normalize();
            }
        }

        private void ApplyMovement()
        {
            Vector3 move = transform.right * _inputVector.x + transform.forward * _inputVector.y;

            // The ray starts 0.2 above the pivot and reaches 0.5 along the move direction; any hit
            // stops horizontal movement for that frame, while gravity still applies.
            if (Physics.Raycast(
                transform.position + (Vector3.up * 0.2f),
                move,
                out RaycastHit hit,
                0.5f))
            {
                move = Vector3.zero;
            }

            // A small fixed downward speed while grounded keeps the controller pressed to the
            // floor instead of letting gravity keep building.
            if (controller.isGrounded && _velocity.y < 0f)
            {
                _velocity.y = -2f;
            }
            else
            {
                // With gravity -20 and a 0.02 s frame, fall speed grows by 0.4 each frame.
                _velocity.y += gravity * Time.deltaTime;
            }

            Vector3 finalVelocity = (move * speed) + (Vector3.up * _velocity.y);
            controller.Move(finalVelocity * Time.deltaTime);
        }
    }
}
