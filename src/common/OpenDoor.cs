/*
 * Lets the player pick a landing point beyond a door. Interact animates the door open, activates
 * the linked room, places the player in front of the door and starts a choosing mode: controls
 * frozen, cursor free, crosshair hidden. In that mode, a left click on groundLayer teleports the
 * player there and ends the mode with the door left open. Escape or E closes the door, returns the
 * player and ends the mode. The static IsChoosingAnyDoor flag mirrors the mode. Each player move
 * disables the CharacterController around the position write.
 */
namespace common
{
    using System.Collections;
    using Core;
    using interfaces;
    using UnityEngine;
    using UnityEngine.InputSystem;

    public class OpenDoor : MonoBehaviour, IInteractable
    {
        [Header("References")]
        [SerializeField] private Transform visualChild;

        [Header("Animation Settings")]
        [SerializeField] private float animationDuration = 0.1f;

        [SerializeField] private Vector3 moveOffset = new Vector3(20f, 0f, 0f);

        [SerializeField] private Vector3 rotationOffset = new Vector3(0f, 180f, 0f);

        [SerializeField] private float playerForwardStep = 3f;

        [Header("Teleport Settings")]
        [SerializeField] private LayerMask groundLayer;
        [SerializeField] private float maxTeleportDistance = 100f;

        [Header("Room Settings")]
        [SerializeField] private GameObject targetRoom;

        [Header("Auto-Teleport Settings")]
        [SerializeField] private float offsetFromDoor = 1.5f;
        [SerializeField] private bool lookInside = true;

        private bool isOpened;
        private bool choosingTarget;
        /// <summary>
        /// Shared by all doors: true from any door's StartChoosing until its StopChoosing.
        /// </summary>
        public static bool IsChoosingAnyDoor;
        private GameObject playerRef;

        /// <summary>
        /// Closed pose of visualChild, saved once in Awake; both the open and the closed target are
        /// computed from it.
        /// </summary>
        private Vector3 initialPos;
        private Quaternion initialRot;
        private Vector3 playerReturnPosition;
        private Coroutine animationCoroutine;
        private Camera mainCam;
        private CrosshairManager crosshairManager;

        private float lastInteractTime;

        private void Awake()
        {
            if (visualChild == null)
            {
                // Without a separate visual child, the door object itself is animated.
                visualChild = transform;
            }

            initialPos = visualChild.localPosition;
            initialRot = visualChild.localRotation;
            mainCam = Camera.main;
        }

        public void Interact(GameObject player)
        {
            // --- ЗАЩИТА ---
            // Пока идет затемнение, кликать по двери НЕЛЬЗЯ.
            if (SleepScreen.Instance != null && SleepScreen.Instance.IsFading)
            {
                return;
            }

            playerRef = player;

            // A second interaction while choosing acts as a cancel.
            if (choosingTarget)
            {
                CancelAndReturn();
                return;
            }

            isOpened = true;
            choosingTarget = true;
            lastInteractTime = Time.time;
            // Saved before any move, so cancelling returns the player to where they stood when
            // they interacted.
            playerReturnPosition = player.transform.position;

            ToggleDoor();
            MovePlayerForward(player);
            ActivateTargetRoom();
            StartChoosing();

            // Example: an offsetFromDoor of 1.5 puts the player 1.5 units along the door's forward
            // axis, keeping the player's own height.
            Vector3 targetPos = transform.position + (transform.forward * offsetFromDoor);
            targetPos.y = player.transform.position.y;

            // With lookInside, the player takes the door's rotation and faces along its forward
            // axis.
            Quaternion targetRot = lookInside ? transform.rotation : player.transform.rotation;
            TeleportToPoint(player, targetPos, targetRot);
        }

        private void TeleportToPoint(GameObject player, Vector3 position, Quaternion rotation)
        {
            // Disabling the controller lets the direct position write stick; SyncTransforms pushes
            // the new pose to physics before the controller is enabled again.
            var cc = player.GetComponent<CharacterController>();
            if (cc != null)
            {
                cc.enabled = false;
            }

            player.transform.position = position;
            player.transform.rotation = rotation;

            var mouseLook = player.GetComponentInChildren<character.MouseLook>();
            if (mouseLook != null)
            {
                // Resets the camera's local rotation, so the view starts level.
                mouseLook.transform.localRotation = Quaternion.identity;
            }

            Physics.SyncTransforms();

            if (cc != null)
            {
                cc.enabled = true;
            }
        }

        private void Update()
        {
            // Если выбираем цель
            if (choosingTarget)
            {
                // --- ЗАЩИТА ОТ ЗАТЕМНЕНИЯ ---
                // Если идет fade (сон), мы ждем, пока все уляжется
                if (SleepScreen.Instance != null && SleepScreen.Instance.IsFading)
                {
                    return;
                }

                // Защита таймера (чтобы клик при входе не закрыл дверь)
                if (Time.time - lastInteractTime < 0.2f)
                {
                    return;
                }

                // Защита диалогов
                if (DialogueManager.Instance != null && DialogueManager.Instance.IsDialogueActive)
                {
                    return;
                }

                if (Mouse.current.leftButton.wasPressedThisFrame)
                {
                    CheckMouseClick();
                }

                // E is handled here as well, so pressing it again in the choosing mode cancels.
                if (Keyboard.current.escapeKey.wasPressedThisFrame || Keyboard.current.eKey.wasPressedThisFrame)
                {
                    CancelAndReturn();
                }
            }
        }

        private void ActivateTargetRoom()
        {
            if (targetRoom == null)
            {
                return;
            }

            RoomManager rm = RoomManager.Instance;
            if (rm != null)
            {
                rm.ActivateRoom(targetRoom);
            }
        }

        /// <summary>
        /// The door closes and the player is returned before controls come back in StopChoosing.
        /// </summary>
        private void CancelAndReturn()
        {
            isOpened = false;
            ToggleDoor();
            ReturnPlayerToStart();
            StopChoosing();
        }

        private void StartChoosing()
        {
            IsChoosingAnyDoor = true;

            SetPlayerControllable(false);

            // Needs DialogueManager.Instance; the handler stays subscribed until StopChoosing
            // removes it.
            DialogueManager.Instance.OnDialogueEnded += OnDialogueFinishedInsideRoom;

            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
            crosshairManager = FindFirstObjectByType<CrosshairManager>();
            if (crosshairManager != null)
            {
                crosshairManager.SetCrosshairActive(false);
            }
        }

        private void OnDialogueFinishedInsideRoom()
        {
            // Does nothing while the player is still choosing; otherwise it ends the mode.
            if (choosingTarget)
            {
                return;
            }

            StopChoosing();
        }

        private void StopChoosing()
        {
            IsChoosingAnyDoor = false;
            DialogueManager.Instance.OnDialogueEnded -= OnDialogueFinishedInsideRoom;

            choosingTarget = false;
            SetPlayerControllable(true);

            Cursor.visible = false;
            Cursor.lockState = CursorLockMode.Locked;
            // Finds the crosshair again instead of reusing the earlier lookup.
            crosshairManager = FindFirstObjectByType<CrosshairManager>();
            if (crosshairManager != null)
            {
                crosshairManager.SetCrosshairActive(true);
            }
        }

        private void SetPlayerControllable(bool state)
        {
            if (playerRef == null)
            {
                return;
            }

            var moveScript = playerRef.GetComponent<character.Move>();
            var lookScript = playerRef.GetComponentInChildren<character.MouseLook>();

            if (moveScript != null)
            {
                moveScript.canMove = state;
            }

            if (lookScript != null)
            {
                lookScript.canLook = state;
            }
        }

        private void CheckMouseClick()
        {
            // Cast from the cursor, which is free in this mode. Only colliders on groundLayer
            // within maxTeleportDistance are accepted, and a miss leaves the mode running.
            Ray ray = mainCam.ScreenPointToRay(Mouse.current.position.ReadValue());

            if (Physics.Raycast(ray, out RaycastHit hit, maxTeleportDistance, groundLayer))
            {
                Teleport(hit.point);
            }
        }

        private void Teleport(Vector3 hitPoint)
        {
            var cc = playerRef.GetComponent<CharacterController>();
            if (cc != null)
            {
                cc.enabled = false;
            }

            // Lifts the player 1.1 units above the clicked point. isOpened is not reset, so the
            // door stays open.
            playerRef.transform.position = hitPoint + (Vector3.up * 1.1f);
            Physics.SyncTransforms();

            if (cc != null)
            {
                cc.enabled = true;
            }

            StopChoosing();
        }

        private void ToggleDoor()
        {
            // Stopping the running animation keeps two coroutines from fighting over visualChild.
            if (animationCoroutine != null)
            {
                StopCoroutine(animationCoroutine);
            }

            // The open pose adds moveOffset to the closed position and applies rotationOffset
            // after the closed rotation.
            Vector3 targetPos = isOpened ? initialPos + moveOffset : initialPos;
            Quaternion targetRot = isOpened ? initialRot * Quaternion.Euler(rotationOffset) : initialRot;

            animationCoroutine = StartCoroutine(AnimateDoor(targetPos, targetRot));
        }

        private void MovePlayerForward(GameObject player)
        {
            var cc = player.GetComponent<CharacterController>();
            if (cc != null)
            {
                cc.enabled = false;
            }

            player.transform.position += transform.forward * playerForwardStep;
            Physics.SyncTransforms();
            if (cc != null)
            {
                cc.enabled = true;
            }
        }

        private void ReturnPlayerToStart()
        {
            var cc = playerRef.GetComponent<CharacterController>();
            if (cc != null)
            {
                cc.enabled = false;
            }

            playerRef.transform.position = playerReturnPosition;
            Physics.SyncTransforms();
            if (cc != null)
            {
                cc.enabled = true;
            }
        }

        private IEnumerator AnimateDoor(Vector3 targetPos, Quaternion targetRot)
        {
            float elapsed = 0f;
            // Starts from the current pose, so reversing mid-animation continues from wherever the
            // door is.
            Vector3 startPos = visualChild.localPosition;
            Quaternion startRot = visualChild.localRotation;

            while (elapsed < animationDuration)
            {
                elapsed += Time.deltaTime;
                // SmoothStep eases both ends; with a 0.1 s duration, 0.05 s elapsed gives t = 0.5.
                float t = Mathf.SmoothStep(0f, 1f, elapsed / animationDuration);

                visualChild.localPosition = Vector3.Lerp(startPos, targetPos, t);
                visualChild.localRotation = Quaternion.Lerp(startRot, targetRot, t);
                yield return null;
            }

            // Also sets the final pose when animationDuration is zero or less and the loop never
            // runs.
            visualChild.localPosition = targetPos;
            visualChild.localRotation = targetRot;
        }
    }
}
