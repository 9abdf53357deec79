// A stand-in for Unity, not Unity: the UI, TextMeshPro and event parts that the game's scripts
// call. Nothing is drawn; the host reads the state and clicks the buttons.
namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        private UnityAction _calls;

        public void AddListener(UnityAction call) => _calls += call;

        public void RemoveAllListeners() => _calls = null;

        public void Invoke() => _calls?.Invoke();
    }

    public class UnityEvent<T0>
    {
        private UnityAction<T0> _calls;

        public void AddListener(UnityAction<T0> call) => _calls += call;

        public void RemoveAllListeners() => _calls = null;

        public void Invoke(T0 arg0) => _calls?.Invoke(arg0);
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Image : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Button : MonoBehaviour
    {
        public UnityEvent onClick { get; } = new();
    }

    /// <summary>
    /// Setting a new value calls the listeners, as dragging the handle does.
    /// </summary>
    public class Slider : MonoBehaviour
    {
        private float _value;

        public UnityEvent<float> onValueChanged { get; } = new();

        public float value
        {
            get => _value;
            set
            {
                if (_value != value)
                {
                    _value = value;
                    onValueChanged.Invoke(value);
                }
            }
        }
    }
}

namespace TMPro
{
    using UnityEngine;

    public class TextMeshProUGUI : MonoBehaviour
    {
        public string text;
    }
}
