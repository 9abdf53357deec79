// A stand-in for Unity, not Unity: objects, components, transforms and coroutines, written from
// what the game's scripts call. The engine loop that drives them is SceneManagement/SceneManager.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Base of every engine object; a destroyed object compares equal to null, as in Unity.
    /// </summary>
    public class Object
    {
        private string _name;
        internal bool destroyed;

        public string name
        {
            get => this is Component c ? c.gameObject.name : _name;
            set
            {
                if (this is Component c)
                {
                    c.gameObject.name = value;
                }
                else
                {
                    _name = value;
                }
            }
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => ReferenceEquals(this, other);

        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Only a GameObject is destroyed here, so a component passed in stays on its object,
        /// unlike Unity, which removes that component.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go)
            {
                SceneManager.DestroyObject(go);
            }
        }

        /// <summary>
        /// One scene is played at a time, so there is nothing to survive.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }

        public static T FindObjectOfType<T>(bool includeInactive = false) where T : Object =>
            SceneManager.Components<T>(includeInactive).FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object => SceneManager.Components<T>(false).ToArray();

        public static T FindFirstObjectByType<T>() where T : Object => FindObjectOfType<T>();

        public static T FindAnyObjectByType<T>() where T : Object => FindObjectOfType<T>();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new();
        private bool _activeSelf = true;

        public int layer;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            SceneManager.objects.Add(this);
        }

        public Transform transform { get; }

        public bool activeSelf => _activeSelf;

        public bool activeInHierarchy =>
            _activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            bool wasActive = activeInHierarchy;
            _activeSelf = value;
            if (SceneManager.loaded && wasActive != activeInHierarchy)
            {
                SceneManager.Propagate(this, value);
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            if (SceneManager.loaded && activeInHierarchy)
            {
                SceneManager.Wake(component);
            }

            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        /// <summary>
        /// Searches this object and its children, skipping inactive ones, as Unity does by default.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy)
            {
                return default;
            }

            return components.OfType<T>()
                .Concat(transform.children.Select(c => c.gameObject.GetComponentInChildren<T>()))
                .FirstOrDefault(c => c is not null);
        }
    }

    public class Component : Object
    {
        internal bool awoken;

        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();

        /// <summary>
        /// Walks up the parents without checking whether their objects are active, unlike Unity,
        /// whose default call skips inactive objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t is not null; t = t.parent)
            {
                var found = t.gameObject.GetComponent<T>();
                if (found is not null)
                {
                    return found;
                }
            }

            return default;
        }
    }

    /// <summary>
    /// A component that can be switched on and off; OnEnable and OnDisable follow the switch.
    /// </summary>
    public class Behaviour : Component
    {
        private bool _enabled = true;
        internal bool live;

        public bool enabled
        {
            get => _enabled;
            set
            {
                _enabled = value;
                if (awoken && gameObject.activeInHierarchy)
                {
                    if (value)
                    {
                        SceneManager.Wake(this);
                    }
                    else
                    {
                        SceneManager.Sleep(this);
                    }
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(this, routine);
            coroutine.Step();
            if (!coroutine.done)
            {
                SceneManager.coroutines.Add(coroutine);
            }

            return coroutine;
        }

        public void StopCoroutine(Coroutine routine)
        {
            routine.done = true;
        }
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Names the new instance after its type, unlike Unity, where an instance made by
        /// CreateInstance starts with no name.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T { name = typeof(T).Name };
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// A running routine: null waits a frame, WaitForSeconds waits scaled time, a Coroutine waits
    /// for that one to end.
    /// </summary>
    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        private readonly IEnumerator _routine;
        private object _waitFor;
        private float _until;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            _routine = routine;
        }

        internal void Step()
        {
            if ((_waitFor is WaitForSeconds && Time.time < _until) || (_waitFor is Coroutine c && !c.done))
            {
                return;
            }

            try
            {
                done = done || !_routine.MoveNext();
            }
            catch (System.Exception e)
            {
                Debug.LogError(e);
                done = true;
            }

            // Any other yielded value, a nested IEnumerator included, only waits one frame here,
            // unlike Unity, which runs a yielded IEnumerator as a nested routine.
            _waitFor = done ? null : _routine.Current;
            if (_waitFor is WaitForSeconds wait)
            {
                _until = Time.time + wait.seconds;
            }
        }
    }

    /// <summary>
    /// Position and rotation in a hierarchy; scale is not kept.
    /// </summary>
    public class Transform : Component
    {
        private Transform _parent;
        internal readonly List<Transform> children = new();

        public Vector3 localPosition { get; set; }

        public Quaternion localRotation { get; set; } = Quaternion.identity;

        /// <summary>
        /// Setting the parent keeps the world position and rotation, as in Unity.
        /// </summary>
        public Transform parent
        {
            get => _parent;
            set
            {
                Vector3 worldPosition = position;
                Quaternion worldRotation = rotation;
                _parent?.children.Remove(this);
                _parent = value;
                _parent?.children.Add(this);
                position = worldPosition;
                rotation = worldRotation;
            }
        }

        public Vector3 position
        {
            get => _parent is null ? localPosition : _parent.position + (_parent.rotation * localPosition);
            set => localPosition = _parent is null
                ? value
                : Quaternion.Inverse(_parent.rotation) * (value - _parent.position);
        }

        public Quaternion rotation
        {
            get => _parent is null ? localRotation : _parent.rotation * localRotation;
            set => localRotation = _parent is null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 right => rotation * Vector3.right;

        public Vector3 up => rotation * Vector3.up;

        public Transform root => _parent is null ? this : _parent.root;

        public void Rotate(Vector3 eulers)
        {
            localRotation *= Quaternion.Euler(eulers);
        }
    }
}
