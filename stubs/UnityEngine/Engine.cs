// Stand-in for the Unity engine's player loop, which the real engine does natively: the scene's
// objects, the script callbacks found by name (Awake, OnEnable, Start, FixedUpdate, Update,
// LateUpdate, OnDisable, OnDestroy), coroutines, Invoke, SendMessage, Destroy, Instantiate's
// copy of serialized fields, scene loading and the frame step. The host drives it with Step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.AI;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Every Step moves deltaTime and time forward by exactly this amount, unlike Unity, where
        /// deltaTime is the measured length of the last frame.
        /// </summary>
        public const float FrameTime = 0.02f;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly List<(Object target, float time)> destroys = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static bool loading;
        static string pendingScene;

        /// <summary>The host's scene builders, by scene name.</summary>
        public static readonly Dictionary<string, System.Action> scenes = new Dictionary<string, System.Action>();
        /// <summary>Called with the scene name after each load.</summary>
        public static event Action<string> SceneLoaded;
        public static string sceneName { get; private set; }
        /// <summary>Names of the clips played since the host last took them.</summary>
        public static readonly List<string> sounds = new List<string>();

        /// <summary>Clears the scene, time, input, sounds and statics of the stand-in.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.Where(g => g.transform.parent == null).ToList()) DestroyNow(go);
            objects.Clear(); coroutines.Clear(); invokes.Clear(); destroys.Clear(); sounds.Clear();
            pendingScene = null; sceneName = null;
            Time.time = 0f; Time.frame = 0; Time.deltaTime = FrameTime;
            Input.Reset();
            Physics.overlaps.Clear();
            EventSystems.EventSystem.current = null;
            Application.isQuitting = false;
        }

        internal static void Register(GameObject go)
        {
            if (!objects.Contains(go) && go.inScene) objects.Add(go);
            foreach (Transform child in go.transform.children) Register(child.gameObject);
        }

        internal static void Unregister(GameObject go)
        {
            objects.Remove(go);
            foreach (Transform child in go.transform.children) Unregister(child.gameObject);
        }

        /// <summary>Takes an object out of the scene to serve as a prefab for Instantiate.</summary>
        public static GameObject MakePrefab(GameObject go)
        {
            go.isAsset = true;
            Unregister(go);
            return go;
        }

        internal static IEnumerable<GameObject> ActiveObjects()
        {
            return objects.Where(go => !go.destroyed && go.activeInHierarchy);
        }

        public static IEnumerable<GameObject> SceneObjects() { return objects.Where(go => !go.destroyed); }

        // ---- callbacks found by name ----

        static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1)
                    .OrderBy(m => m.GetParameters().Length).FirstOrDefault();
            }
            methods[(type, name)] = found;
            return found;
        }

        /// <summary>Calls a method by name, logging an exception as the engine does.</summary>
        internal static object Call(Component target, string name, object argument, bool reportMissing = false)
        {
            MethodInfo method = Method(target.GetType(), name);
            if (method == null)
            {
                if (reportMissing) Debug.LogError(target.GetType().Name + " has no method " + name);
                return null;
            }
            try
            {
                return method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
                return null;
            }
        }

        internal static void SendMessage(GameObject go, string name, object value)
        {
            // No error is logged when no script on the object has the method, unlike Unity's
            // SendMessage with its default RequireReceiver option.
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList()) Call(mb, name, value);
        }

        static void Awake(MonoBehaviour mb)
        {
            if (mb.awoken) return;
            mb.awoken = true;
            Call(mb, "Awake", null);
        }

        /// <summary>What an active object's script gets: Awake once, then OnEnable while enabled.</summary>
        static void Wake(MonoBehaviour mb)
        {
            Awake(mb);
            if (mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable", null);
        }

        internal static void ComponentAdded(Component component)
        {
            if (loading || !component.gameObject.inScene || !component.gameObject.activeInHierarchy) return;
            if (component is MonoBehaviour mb) Wake(mb);
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            if (loading || !(behaviour is MonoBehaviour mb) || !mb.gameObject.inScene || !mb.gameObject.activeInHierarchy) return;
            if (mb.enabled)
            {
                Wake(mb);
            }
            else if (mb.awoken)
            {
                Call(mb, "OnDisable", null);
            }
        }

        static IEnumerable<GameObject> Subtree(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.children.ToList())
                foreach (GameObject g in Subtree(child.gameObject)) yield return g;
        }

        internal static void ActivationChanged(GameObject go, bool active)
        {
            if (loading || !go.inScene) return;
            foreach (GameObject g in Subtree(go).ToList())
            {
                if (g != go && !g.activeSelf) continue;
                foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
                {
                    if (active)
                    {
                        Wake(mb);
                    }
                    else
                    {
                        if (mb.awoken && mb.enabled) Call(mb, "OnDisable", null);
                        StopCoroutines(mb);
                    }
                }
            }
        }

        // ---- scenes ----

        public static void LoadScene(string name) { pendingScene = name; }

        /// <summary>Replaces the scene with the named one, built by the host's builder.</summary>
        public static void LoadNow(string name)
        {
            pendingScene = null;
            foreach (GameObject go in objects.Where(g => g.transform.parent == null).ToList()) DestroyNow(go);
            objects.Clear(); coroutines.Clear(); invokes.Clear(); destroys.Clear();
            Physics.overlaps.Clear();
            sceneName = name;
            loading = true;
            try
            {
                if (scenes.TryGetValue(name, out System.Action build)) build();
            }
            finally
            {
                loading = false;
            }
            SceneLoaded?.Invoke(name);
            foreach (GameObject go in objects.ToList())
            {
                if (!go.activeInHierarchy) continue;
                foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList()) Wake(mb);
            }
        }

        // ---- the frame ----

        static List<MonoBehaviour> Running()
        {
            return ActiveObjects().SelectMany(go => go.components).OfType<MonoBehaviour>().Where(mb => mb.enabled).ToList();
        }

        static void Each(string callback)
        {
            foreach (MonoBehaviour mb in Running())
            {
                if (!mb.destroyed && mb.isActiveAndEnabled) Call(mb, callback, null);
            }
        }

        /// <summary>Runs one frame of FrameTime seconds.</summary>
        public static void Step()
        {
            Time.deltaTime = FrameTime;
            Time.frame++;
            Time.time = (float)(Time.frame * (double)FrameTime);
            Input.BeginFrame();
            foreach (MonoBehaviour mb in Running().Where(m => !m.started))
            {
                if (mb.destroyed || !mb.isActiveAndEnabled) continue;
                mb.started = true;
                Call(mb, "Start", null);
            }
            // FixedUpdate and the physics step run exactly once per frame, unlike Unity, which
            // runs them zero or more times per frame to keep pace with its fixed timestep.
            Each("FixedUpdate");
            Physics.Step();
            Each("Update");
            foreach (var due in invokes.Where(i => i.time <= Time.time + 0.0001f).ToList())
            {
                invokes.Remove(due);
                if (!due.owner.destroyed) Call(due.owner, due.method, null);
            }
            foreach (Coroutine co in coroutines.ToList())
            {
                if (!co.done && Ready(co)) Resume(co);
            }
            coroutines.RemoveAll(co => co.done);
            foreach (GameObject go in ActiveObjects().ToList())
            {
                foreach (NavMeshAgent agent in go.components.OfType<NavMeshAgent>()) agent.Step(FrameTime);
                foreach (Animator animator in go.components.OfType<Animator>()) animator.Step(FrameTime);
            }
            Each("LateUpdate");
            Input.EndFrame();
            foreach (var due in destroys.Where(d => d.time <= Time.time + 0.0001f).ToList())
            {
                destroys.Remove(due);
                DestroyNow(due.target);
            }
            if (pendingScene != null) LoadNow(pendingScene);
        }

        /// <summary>Runs frames for the given seconds, or until the application quits.</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames && !Application.isQuitting; i++) Step();
        }

        // ---- coroutines and Invoke ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = owner };
            co.routines.Push(routine);
            coroutines.Add(co);
            Resume(co);
            return co;
        }

        static bool Ready(Coroutine co)
        {
            if (co.owner.destroyed) { co.done = true; return false; }
            if (co.waitingOn is WaitForSeconds) return Time.time >= co.resumeTime - 0.0001f;
            if (co.waitingOn is WaitUntil until) return until.predicate();
            if (co.waitingOn is Coroutine other) return other.done;
            return true;
        }

        static void Resume(Coroutine co)
        {
            while (co.routines.Count > 0)
            {
                IEnumerator routine = co.routines.Peek();
                bool more;
                try
                {
                    more = routine.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                    more = false;
                }
                if (co.done) return;
                if (!more)
                {
                    co.routines.Pop();
                    continue;
                }
                object current = routine.Current;
                if (current is IEnumerator nested)
                {
                    co.routines.Push(nested);
                    continue;
                }
                if (current is WaitUntil until && until.predicate()) continue;
                co.waitingOn = current;
                if (current is WaitForSeconds wait) co.resumeTime = Time.time + wait.seconds;
                return;
            }
            co.done = true;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines.Where(c => c.owner == owner)) co.done = true;
        }

        internal static void Invoke(MonoBehaviour owner, string method, float time)
        {
            invokes.Add((owner, method, Time.time + time));
        }

        // ---- Destroy ----

        internal static void Destroy(Object target, float time)
        {
            if (target is null) return;
            destroys.Add((target, Time.time + time));
        }

        static void DestroyNow(Object target)
        {
            if (target.destroyed) return;
            if (target is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                bool active = go.activeInHierarchy;
                foreach (Component c in go.components.ToList()) DestroyComponent(c, active);
                go.destroyed = true;
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                objects.Remove(go);
            }
            else if (target is Component component)
            {
                DestroyComponent(component, component.gameObject.activeInHierarchy);
                component.gameObject.components.Remove(component);
            }
            else
            {
                target.destroyed = true;
            }
        }

        static void DestroyComponent(Component c, bool active)
        {
            if (c is MonoBehaviour mb && mb.awoken)
            {
                if (active && mb.enabled) Call(mb, "OnDisable", null);
                Call(mb, "OnDestroy", null);
            }
            c.destroyed = true;
            coroutines.ForEach(co => { if (co.owner == c) co.done = true; });
            invokes.RemoveAll(i => i.owner == c);
        }

        // ---- serialized fields, as the engine's serializer fills and copies them ----

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized) continue;
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField))) yield return f;
                }
            }
        }

        static bool IsSerializableClass(Type type)
        {
            return type.IsClass && type.IsSerializable && !typeof(Object).IsAssignableFrom(type)
                && type != typeof(string) && !type.IsArray && !typeof(Delegate).IsAssignableFrom(type)
                && !(type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>));
        }

        /// <summary>Gives each serialized field of a [Serializable] class type an instance.</summary>
        internal static void FillSerializedFields(object target)
        {
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                if (f.GetValue(target) == null && IsSerializableClass(f.FieldType) && f.FieldType.GetConstructor(Type.EmptyTypes) != null)
                    f.SetValue(target, Activator.CreateInstance(f.FieldType));
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            Type type = value.GetType();
            if (type.IsArray)
            {
                Array source = (Array)value;
                Array copy = Array.CreateInstance(type.GetElementType(), source.Length);
                for (int i = 0; i < source.Length; i++) copy.SetValue(CopyValue(source.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && type.IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            if (IsSerializableClass(type) && type.GetConstructor(Type.EmptyTypes) != null)
            {
                object copy = Activator.CreateInstance(type);
                foreach (FieldInfo f in SerializedFields(type)) f.SetValue(copy, CopyValue(f.GetValue(value), map));
                return copy;
            }
            return value;
        }

        static GameObject CloneObject(GameObject source, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            GameObject clone = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            clone.tag = source.tag;
            clone.layer = source.layer;
            clone.activeSelfValue = source.activeSelfValue;
            if (parent != null) clone.transform.SetParent(parent, false);
            clone.transform.localPosition = source.transform.localPosition;
            // The source's scale is not copied, unlike Unity's Instantiate, which keeps it.
            clone.transform.localRotation = source.transform.localRotation;
            if (source.transform is RectTransform rect) ((RectTransform)clone.transform).sizeDelta = rect.sizeDelta;
            map[source] = clone;
            map[source.transform] = clone.transform;
            foreach (Component c in source.components.Where(c => !(c is Transform)))
            {
                Component copy = (Component)Activator.CreateInstance(c.GetType());
                copy.Attach(clone);
                clone.components.Add(copy);
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (Transform child in source.transform.children) CloneObject(child.gameObject, clone.transform, map, pairs);
            return clone;
        }

        /// <summary>Instantiate: a copy of the hierarchy whose references inside it point into the copy.</summary>
        internal static GameObject Clone(GameObject source, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component, Component)>();
            bool wasLoading = loading;
            loading = true;
            GameObject clone;
            try
            {
                clone = CloneObject(source, null, map, pairs);
                foreach ((Component from, Component to) in pairs)
                    foreach (FieldInfo f in SerializedFields(from.GetType())) f.SetValue(to, CopyValue(f.GetValue(from), map));
            }
            finally
            {
                loading = wasLoading;
            }
            clone.name = source.name + "(Clone)";
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            if (clone.activeSelf) ActivationChanged(clone, true);
            return clone;
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitUntil
    {
        internal Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    }
}
