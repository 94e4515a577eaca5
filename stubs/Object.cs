// Stand-in for Unity's object model: Object, GameObject, Component, Transform, Behaviour,
// MonoBehaviour and ScriptableObject. A destroyed object compares equal to null, as in Unity.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        public static implicit operator bool(Object obj) => !IsNull(obj);
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        /// <summary>
        /// Equals here is reference identity only, so a destroyed object is not Equals to null,
        /// while Unity's Equals compares as its == operator does.
        /// </summary>
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();
        private static bool IsNull(Object obj) => obj is null || obj.destroyed;

        public static GameObject Instantiate(GameObject original, Transform parent) =>
            Engine.Instantiate(original, parent, null);

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject clone = Engine.Instantiate(original, null, position);
            clone.transform.rotation = rotation;
            return clone;
        }

        /// <summary>
        /// Only GameObjects go through: Engine.Destroy casts to GameObject, so a component or asset
        /// fails the cast, whereas Unity's Destroy also removes single components and assets.
        /// </summary>
        public static void Destroy(Object obj) => Engine.Destroy(obj);

        public static T FindFirstObjectByType<T>() where T : Object => Engine.Live<T>().FirstOrDefault();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new();
        private bool _activeSelf = true;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            Engine.objects.Add(this);
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        public int layer;
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy =>
            _activeSelf && !destroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        internal void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            var component = (Component)Activator.CreateInstance(componentType, true);
            Attach(component);
            if (activeInHierarchy)
            {
                Engine.Wake(component);
            }
            return component;
        }

        /// <summary>Changing activeSelf sends Awake/OnEnable or OnDisable down the tree.</summary>
        public void SetActive(bool value)
        {
            bool wasActive = activeInHierarchy;
            _activeSelf = value;
            Engine.ActivationChanged(this, wasActive);
        }

        internal void SetActiveQuietly(bool value) => _activeSelf = value;

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (t.gameObject.TryGetComponent(out T found))
                {
                    return found;
                }
            }
            return default;
        }

        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        /// <summary>Skips objects switched off inside this tree; works on prefabs too.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            Engine.Tree(this, includeInactive).SelectMany(g => g.components.OfType<T>()).ToArray();

        /// <summary>
        /// A message that no script takes is dropped silently here; Unity's SendMessage by default
        /// logs an error when nothing receives it.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (MonoBehaviour behaviour in GetComponents<MonoBehaviour>())
            {
                if (value is null) Engine.Call(behaviour, methodName);
                else Engine.Call(behaviour, methodName, value);
            }
        }

        public static GameObject Find(string name) =>
            Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public bool TryGetComponent<T>(out T component) => gameObject.TryGetComponent(out component);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            gameObject.GetComponentsInChildren<T>(includeInactive);
        public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);
    }

    /// <summary>Positions add up along the parents; rotation and scale stay out of the maths.</summary>
    public class Transform : Component
    {
        private Transform _parent;
        internal readonly List<Transform> children = new();

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion rotation = Quaternion.identity;

        public Vector3 position
        {
            get => _parent is null ? localPosition : _parent.position + localPosition;
            set => localPosition = _parent is null ? value : value - _parent.position;
        }

        public Transform parent
        {
            get => _parent;
            set => SetParent(value);
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform parent, bool worldPositionStays = true)
        {
            Vector3 world = position;
            bool wasActive = gameObject.activeInHierarchy;
            _parent?.children.Remove(this);
            _parent = parent;
            parent?.children.Add(this);
            if (worldPositionStays)
            {
                position = world;
            }
            Engine.ActivationChanged(gameObject, wasActive);
        }

        public void Translate(Vector3 translation) => position += translation;
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Unity sends OnEnable or OnDisable when enabled changes; this plain field sends neither.
        /// </summary>
        public bool enabled = true;
        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    /// <summary>Its Awake, Start, Update and the other messages are called by Engine.</summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        private CancellationTokenSource _destroyCancellation;

        public CancellationToken destroyCancellationToken => (_destroyCancellation ??= new()).Token;

        internal void CancelOnDestroy() => _destroyCancellation?.Cancel();

        public void Invoke(string methodName, float time) =>
            Engine.Schedule(this, time, () => Engine.Call(this, methodName));
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Unlike Unity's CreateInstance, this one calls no Awake or OnEnable on the new object.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
    }
}
