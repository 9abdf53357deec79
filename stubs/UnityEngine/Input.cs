// A stand-in for Unity's Input System, not Unity: the keys and mouse parts that the game's scripts
// read. The host presses and releases them between frames.
namespace UnityEngine.InputSystem
{
    public class ButtonControl
    {
        private int _pressedFrame = -1;

        public bool isPressed { get; private set; }

        /// <summary>
        /// True only in the first frame the button is down.
        /// </summary>
        public bool wasPressedThisFrame => isPressed && _pressedFrame == Time.frameCount;

        public void Press()
        {
            if (!isPressed)
            {
                _pressedFrame = Time.frameCount + 1;
            }

            isPressed = true;
        }

        public void Release() => isPressed = false;
    }

    public class KeyControl : ButtonControl
    {
    }

    public class Vector2Control
    {
        private Vector2 _value;

        public Vector2 ReadValue() => _value;

        public void Set(Vector2 value) => _value = value;
    }

    public class Keyboard
    {
        public static Keyboard current { get; internal set; } = new();

        public KeyControl eKey { get; } = new();

        public KeyControl escapeKey { get; } = new();

        public KeyControl spaceKey { get; } = new();

        public KeyControl wKey { get; } = new();

        public KeyControl aKey { get; } = new();

        public KeyControl sKey { get; } = new();

        public KeyControl dKey { get; } = new();
    }

    /// <summary>
    /// The delta lasts one frame; the position is in screen pixels.
    /// </summary>
    public class Mouse
    {
        public static Mouse current { get; internal set; } = new();

        public ButtonControl leftButton { get; } = new();

        public Vector2Control position { get; } = new();

        public Vector2Control delta { get; } = new();
    }
}
