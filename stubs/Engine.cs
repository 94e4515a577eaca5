// Stand-in for the Unity player loop: scene loading, the script lifecycle called by reflection,
// Instantiate's deep copy of serialized fields, deferred Destroy, Invoke, and the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.InputSystem;

namespace UnityEngine
{
    /// <summary>
    /// What the host (Unity's player) does: LoadScene, Step frames, Perform input, Reset for tests.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new();
        private static readonly List<MonoBehaviour> Behaviours = new();
        private static readonly List<GameObject> PendingDestroy = new();
        private static readonly List<(float time, Object owner, Action action)> Scheduled = new();
        private static readonly List<InputAction> QueuedInput = new();
        private static readonly Dictionary<(Type, string, int), MethodInfo> Methods = new();
        private static float _fixedAccumulator;
        private static Transform _prefabs;

        /// <summary>An inactive holder: prefabs kept under it never wake.</summary>
        public static Transform Prefabs => _prefabs ??= _NewPrefabHolder();

        private static Transform _NewPrefabHolder()
        {
            var holder = new GameObject("Prefabs");
            holder.SetActive(false);
            return holder.transform;
        }

        public static void Reset()
        {
            objects.Clear();
            Behaviours.Clear();
            PendingDestroy.Clear();
            Scheduled.Clear();
            QueuedInput.Clear();
            _fixedAccumulator = 0f;
            _prefabs = null;
            Time.timeScale = 1f;
            Time.time = Time.deltaTime = 0f;
            Time.frameCount = 0;
            Physics2D.Reset();
            LayerMask.Layers.Clear();
            SRF.Service.SRServiceManager.Services.Clear();
        }

        public static void DefineLayer(int layer, string name) => LayerMask.Layers[name] = layer;

        /// <summary>Activates the scene root in hierarchy order, then runs the AfterSceneLoad methods.</summary>
        public static void LoadScene(GameObject root)
        {
            root.SetActive(true);
            var methods = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => a.GetReferencedAssemblies().Any(n => n.Name == typeof(Engine).Assembly.GetName().Name))
                .SelectMany(a => a.GetTypes())
                .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                .Where(m => m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>()?.loadType ==
                            RuntimeInitializeLoadType.AfterSceneLoad);
            foreach (MethodInfo method in methods.ToList())
            {
                method.Invoke(null, null);
            }
        }

        /// <summary>The action's performed callbacks run at the start of the next Step.</summary>
        public static void Perform(InputAction action) => QueuedInput.Add(action);

        /// <summary>One frame of the given length, scaled by Time.timeScale.</summary>
        public static void Step(float seconds)
        {
            Time.frameCount++;
            float deltaTime = seconds * Time.timeScale;
            Time.time += deltaTime;
            InputAction[] input = QueuedInput.ToArray();
            QueuedInput.Clear();
            foreach (InputAction action in input)
            {
                action.Perform();
            }
            _StartNew();
            _fixedAccumulator += deltaTime;
            while (_fixedAccumulator >= Time.fixedDeltaTime - 1e-5f)
            {
                _fixedAccumulator -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                _Broadcast("FixedUpdate");
                Physics2D.Simulate(Time.fixedDeltaTime);
            }
            Time.deltaTime = deltaTime;
            // Scripts created by the fixed steps start before their first Update.
            _StartNew();
            _Broadcast("Update");
            foreach (var entry in Scheduled.Where(s => s.time <= Time.time).ToList())
            {
                Scheduled.Remove(entry);
                if (entry.owner)
                {
                    entry.action();
                }
            }
            _Broadcast("LateUpdate");
            while (PendingDestroy.Count > 0)
            {
                GameObject go = PendingDestroy[0];
                PendingDestroy.RemoveAt(0);
                _DestroyNow(go);
            }
        }

        internal static void Schedule(Object owner, float delay, Action action) =>
            Scheduled.Add((Time.time + delay, owner, action));

        private static void _StartNew()
        {
            foreach (MonoBehaviour behaviour in Behaviours.ToArray())
            {
                if (!behaviour.started && behaviour.isActiveAndEnabled && !behaviour.destroyed)
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            }
        }

        private static void _Broadcast(string message)
        {
            foreach (MonoBehaviour behaviour in Behaviours.ToArray())
            {
                if (behaviour.started && !behaviour.destroyed && behaviour.isActiveAndEnabled)
                {
                    Call(behaviour, message);
                }
            }
        }

        /// <summary>Calls the script's own method of that name, private or not, if it has one.</summary>
        internal static void Call(object target, string methodName, params object[] args)
        {
            var key = (target.GetType(), methodName, args.Length);
            if (!Methods.TryGetValue(key, out MethodInfo method))
            {
                for (Type t = target.GetType(); method == null && t != null; t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic |
                                          BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length);
                }
                Methods[key] = method;
            }
            try
            {
                method?.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        internal static IEnumerable<T> Live<T>() =>
            objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToList();

        internal static IEnumerable<GameObject> Tree(GameObject root, bool includeInactive)
        {
            if (!includeInactive && !root.activeSelf)
            {
                yield break;
            }
            yield return root;
            foreach (Transform child in root.transform.children.ToList())
            {
                foreach (GameObject go in Tree(child.gameObject, includeInactive))
                {
                    yield return go;
                }
            }
        }

        internal static void Wake(Component component)
        {
            if (component is not MonoBehaviour behaviour || behaviour.destroyed)
            {
                return;
            }
            if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                Behaviours.Add(behaviour);
                Call(behaviour, "Awake");
            }
            if (behaviour.enabled && behaviour.gameObject.activeInHierarchy)
            {
                Call(behaviour, "OnEnable");
            }
        }

        internal static void ActivationChanged(GameObject go, bool wasActive)
        {
            bool isActive = go.activeInHierarchy;
            if (isActive == wasActive)
            {
                return;
            }
            foreach (Component component in Tree(go, false).SelectMany(g => g.components).ToList())
            {
                if (isActive)
                {
                    Wake(component);
                }
                else if (component is MonoBehaviour { awoken: true, enabled: true } behaviour)
                {
                    Call(behaviour, "OnDisable");
                }
            }
        }

        /// <summary>GameObjects only: the scripts destroy no single component.</summary>
        internal static void Destroy(Object obj) => PendingDestroy.Add((GameObject)obj);

        private static void _DestroyNow(GameObject go)
        {
            if (go.destroyed)
            {
                return;
            }
            go.SetActive(false);
            foreach (GameObject g in Tree(go, true).ToList())
            {
                foreach (Component component in g.components)
                {
                    if (component is MonoBehaviour { awoken: true } behaviour)
                    {
                        Call(behaviour, "OnDestroy");
                        behaviour.CancelOnDestroy();
                        Behaviours.Remove(behaviour);
                    }
                    component.destroyed = true;
                }
                g.destroyed = true;
                objects.Remove(g);
            }
            go.transform.parent?.children.Remove(go.transform);
        }

        /// <summary>
        /// Copies the tree as Unity's serializer would: new components, then the serialized fields,
        /// with references into the original tree pointing at the copies. Awake runs before it returns.
        /// </summary>
        internal static GameObject Instantiate(GameObject original, Transform parent, Vector3? position)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject clone = _CloneTree(original, null, map);
            foreach (var (from, to) in map.Where(p => p.Key is Component).ToList())
            {
                _CopyFields(from, to, map);
            }
            clone.name = original.name + "(Clone)";
            clone.transform.SetParent(parent, false);
            if (position.HasValue)
            {
                clone.transform.position = position.Value;
            }
            clone.SetActive(original.activeSelf);
            return clone;
        }

        private static GameObject _CloneTree(GameObject original, Transform parent, Dictionary<object, object> map)
        {
            var clone = new GameObject(original.name) { layer = original.layer };
            clone.SetActiveQuietly(parent != null && original.activeSelf);
            clone.transform.SetParent(parent, false);
            map[original] = clone;
            map[original.transform] = clone.transform;
            foreach (Component component in original.components.Where(c => c is not Transform))
            {
                var copy = (Component)Activator.CreateInstance(component.GetType(), true);
                clone.Attach(copy);
                map[component] = copy;
            }
            foreach (Transform child in original.transform.children)
            {
                _CloneTree(child.gameObject, clone.transform, map);
            }
            return clone;
        }

        private static void _CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public |
                                                        BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (_IsSerialized(field))
                    {
                        field.SetValue(to, _CopyValue(field.GetValue(from), map));
                    }
                }
            }
        }

        private static bool _IsSerialized(FieldInfo field) =>
            !field.IsInitOnly && !field.IsNotSerialized &&
            (field.IsDefined(typeof(SerializeReference)) ||
             (field.IsPublic || field.IsDefined(typeof(SerializeField))) && _IsSerializable(field.FieldType));

        private static bool _IsSerializable(Type type) =>
            type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type) ||
            (type.IsArray ? _IsSerializable(type.GetElementType()) :
             type.IsGenericType ? type.GetGenericTypeDefinition() == typeof(List<>) &&
                                  _IsSerializable(type.GetGenericArguments()[0]) :
             type.IsSerializable && !typeof(Delegate).IsAssignableFrom(type));

        private static object _CopyValue(object value, Dictionary<object, object> map)
        {
            // A null field of a serializable class type stays null in the copy here; Unity's
            // serializer cannot store null for such fields and gives the clone a new default
            // instance instead.
            if (value is null || value is string || value.GetType().IsValueType)
            {
                return value;
            }
            if (map.TryGetValue(value, out object copy))
            {
                return copy;
            }
            if (value is Object)
            {
                return value;
            }
            if (value is IList list)
            {
                IList listCopy = value is Array array
                    ? Array.CreateInstance(array.GetType().GetElementType(), array.Length)
                    : (IList)Activator.CreateInstance(value.GetType());
                map[value] = listCopy;
                for (int i = 0; i < list.Count; ++i)
                {
                    object item = _CopyValue(list[i], map);
                    if (listCopy is Array) listCopy[i] = item;
                    else listCopy.Add(item);
                }
                return listCopy;
            }
            Type type = value.GetType();
            copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                Type.EmptyTypes) != null
                ? Activator.CreateInstance(type, true)
                : RuntimeHelpers.GetUninitializedObject(type);
            // Recording the copy in map makes every later reference to the same plain object reuse
            // it, so shared references survive cloning here; Unity's serializer keeps such sharing
            // only for SerializeReference fields and otherwise gives each field its own copy.
            map[value] = copy;
            _CopyFields(value, copy, map);
            return copy;
        }
    }
}
