// Stand-in for the Unity player loop: object registry, lifecycle messages, frames, coroutines, instantiation, trigger physics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Component> components = new List<Component>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly HashSet<GameObject> kept = new HashSet<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static float fixedTime;
        static string sceneToLoad;

        /// <summary>While true, new components get no lifecycle calls (the scene is being put together).</summary>
        public static bool Suspended;
        /// <summary>Builds the named scene; set by the host.</summary>
        public static Action<string> SceneBuilder;
        /// <summary>Exceptions thrown by the game's messages, printed as Unity's console would.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        internal static void Register(GameObject go) { objects.Add(go); }

        internal static void Added(Component c)
        {
            components.Add(c);
            if (!Suspended && c is MonoBehaviour m && c.gameObject.activeInHierarchy) Wake(m);
        }

        static void Wake(MonoBehaviour m)
        {
            if (!m.awoken)
            {
                m.awoken = true;
                Send(m, "Awake");
            }
            if (m.enabled && !m.destroyed && m.gameObject.activeInHierarchy) Send(m, "OnEnable");
        }

        /// <summary>Sends Awake and OnEnable to every active behaviour below the object, as a scene load does.</summary>
        public static void Load(GameObject root)
        {
            foreach (var m in root.GetComponentsInChildren<MonoBehaviour>(false)) Wake(m);
        }

        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            if (Suspended) return;
            if (nowActive)
            {
                Load(go);
                return;
            }
            foreach (var m in Below(go).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
            {
                if (m.awoken && m.enabled) Send(m, "OnDisable");
                StopCoroutines(m);
            }
        }

        static IEnumerable<GameObject> Below(GameObject go)
        {
            yield return go;
            foreach (var child in go.transform.children.ToList())
                if (child.gameObject.activeSelf)
                    foreach (var g in Below(child.gameObject)) yield return g;
        }

        static IEnumerable<GameObject> All(GameObject go)
        {
            yield return go;
            foreach (var child in go.transform.children.ToList())
                foreach (var g in All(child.gameObject)) yield return g;
        }

        static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(mi => mi.Name == name);
            return methods[(type, name)] = found;
        }

        public static object Invoke(object target, string name, params object[] args)
        {
            MethodInfo method = Method(target.GetType(), name);
            if (method == null) return null;
            try
            {
                return method.Invoke(target, method.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Errors.Add(e.InnerException);
                Console.WriteLine("Exception in " + target.GetType().Name + "." + name + ": " + e.InnerException);
                return null;
            }
        }

        internal static void Send(MonoBehaviour m, string name, params object[] args) { Invoke(m, name, args); }

        static bool Live(MonoBehaviour m) { return !m.destroyed && m.awoken && m.enabled && m.gameObject.activeInHierarchy; }

        /// <summary>Sends a message to every live behaviour, as the engine does for OnApplicationPause.</summary>
        public static void Broadcast(string name, params object[] args)
        {
            foreach (var m in components.OfType<MonoBehaviour>().Where(Live).ToList()) Send(m, name, args);
        }

        internal static Object Find(Type type)
        {
            return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy);
        }

        public static IEnumerable<T> FindAll<T>(bool includeInactive = false)
        {
            return components.Where(c => !c.destroyed && (includeInactive || c.gameObject.activeInHierarchy)).OfType<T>().ToList();
        }

        public static IEnumerable<GameObject> Roots { get { return objects.Where(g => !g.destroyed && g.transform.parent == null).ToList(); } }

        // Instantiation: the tree is copied with its components' serialized fields; references into the tree point at the copy.
        internal static T Clone<T>(T original, Transform parent) where T : Object
        {
            if (!(original is GameObject) && !(original is Component)) return (T)original.Copy();
            GameObject source = original is GameObject g ? g : ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            bool was = Suspended;
            Suspended = true;
            GameObject copy = CopyTree(source, map);
            foreach (var pair in map.ToList())
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, c.GetType(), map);
            copy.name = source.name + "(Clone)";
            copy.active |= source.isPrefab;
            copy.transform.SetParent(parent);
            Suspended = was;
            if (!Suspended && copy.activeInHierarchy) Load(copy);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { layer = source.layer, tag = source.tag, active = source.active };
            map[source] = copy;
            Transform from = source.transform, to = copy.transform;
            map[from] = to;
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            var rect = (RectTransform)from;
            ((RectTransform)to).sizeDelta = rect.sizeDelta;
            foreach (var c in source.components.Skip(1)) map[c] = copy.AddComponentOfType(c.GetType());
            foreach (Transform child in from.children) CopyTree(child.gameObject, map).transform.SetParent(to);
            return copy;
        }

        static readonly Assembly stubs = typeof(Engine).Assembly;

        static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                bool stub = t.Assembly == stubs;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) continue;
                    // For the game's own types only public fields are copied; Unity's Instantiate
                    // also copies private fields marked SerializeField.
                    if (stub ? !(f.FieldType.IsValueType || f.FieldType == typeof(string) || typeof(Object).IsAssignableFrom(f.FieldType)) : !f.IsPublic) continue;
                    if (Copy(f.GetValue(from), f.FieldType, map, out object value)) f.SetValue(to, value);
                }
            }
        }

        static bool Copy(object value, Type type, Dictionary<Object, Object> map, out object result)
        {
            result = value;
            if (value == null || value is string || type.IsPrimitive || type.IsEnum) return true;
            if (value is Object o)
            {
                result = map.TryGetValue(o, out var mapped) ? mapped : o;
                return true;
            }
            if (value is Array array)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    if (Copy(array.GetValue(i), type.GetElementType(), map, out object item)) copy.SetValue(item, i);
                result = copy;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var element in (IList)value)
                    if (Copy(element, type.GetGenericArguments()[0], map, out object item)) list.Add(item);
                result = list;
                return true;
            }
            if (type.IsValueType) return true;
            if (!type.IsDefined(typeof(SerializableAttribute), false) || typeof(Delegate).IsAssignableFrom(type)) return false;
            result = Activator.CreateInstance(type);
            CopyFields(value, result, type, map);
            return true;
        }

        internal static void Destroy(Object obj)
        {
            if (obj != null && !pendingDestroy.Contains(obj)) pendingDestroy.Add(obj);
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                bool active = go.activeInHierarchy;
                var below = All(go).ToList();
                foreach (var m in below.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
                {
                    if (active && m.awoken && m.enabled && m.gameObject.activeInHierarchy) Send(m, "OnDisable");
                    if (m.awoken) Send(m, "OnDestroy");
                }
                go.transform.SetParent(null);
                foreach (var g in below)
                {
                    g.destroyed = true;
                    foreach (var c in g.components) c.destroyed = true;
                }
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour m && m.awoken)
                {
                    if (m.enabled && m.gameObject.activeInHierarchy) Send(m, "OnDisable");
                    Send(m, "OnDestroy");
                }
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }

        internal static void KeepOnLoad(Object target)
        {
            GameObject go = target is GameObject g ? g : ((Component)target).gameObject;
            while (go.transform.parent != null) go = go.transform.parent.gameObject;
            kept.Add(go);
        }

        /// <summary>Keeps an object out of play as a prefab: inactive, while its copies start active.</summary>
        public static GameObject MakePrefab(GameObject go)
        {
            go.active = false;
            go.isPrefab = true;
            return go;
        }

        public static void LoadScene(string name) { sceneToLoad = name; }

        /// <summary>A new start of the app: everything of the last one is gone.</summary>
        public static void Reset()
        {
            SceneUnloading?.Invoke();
            foreach (var o in objects) o.destroyed = true;
            foreach (var c in components) c.destroyed = true;
            objects.Clear();
            components.Clear();
            pendingDestroy.Clear();
            kept.Clear();
            coroutines.Clear();
            touching.Clear();
            Errors.Clear();
            Time.Reset();
            Input.Clear();
            sceneToLoad = null;
        }

        // Coroutines (UnityEngine's).
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            // Starts even when the owner's object is inactive, where Unity refuses with an error;
            // the first step still runs, and the next StepCoroutines call ends it.
            var co = new Coroutine { owner = owner };
            if (routine == null) return co;
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var co in coroutines.Where(c => c.owner == (object)owner).ToList())
            {
                co.done = true;
                coroutines.Remove(co);
            }
        }

        static void Advance(Coroutine co)
        {
            co.waitFor = null;
            while (co.stack.Count > 0)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Errors.Add(e);
                    Console.WriteLine("Exception in coroutine of " + co.owner.GetType().Name + ": " + e);
                    break;
                }
                if (!more)
                {
                    co.stack.Pop();
                    continue;
                }
                switch (top.Current)
                {
                    case WaitForSeconds wait:
                        co.waitUntil = Time.time + wait.seconds;
                        return;
                    case Coroutine other:
                        co.waitFor = other;
                        return;
                    case IEnumerator nested:
                        co.stack.Push(nested);
                        continue;
                    default:
                        co.waitUntil = Time.time;
                        return;
                }
            }
            co.done = true;
            coroutines.Remove(co);
        }

        static void StepCoroutines()
        {
            foreach (var co in coroutines.ToList())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
                {
                    co.done = true;
                    coroutines.Remove(co);
                    continue;
                }
                if ((co.waitFor != null && !co.waitFor.done) || Time.time < co.waitUntil) continue;
                Advance(co);
            }
        }

        // Physics2D: trigger overlaps of box colliders and bodies moved by their velocity.
        static void StepPhysics(float dt)
        {
            foreach (var body in FindAll<Rigidbody2D>()) body.Step(dt);
            var colliders = FindAll<Collider2D>().Where(c => c.enabled).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    // As in Unity: a trigger is involved, one of the two has a body, and they are not parts of the same body.
                    Rigidbody2D bodyA = a.attachedRigidbody, bodyB = b.attachedRigidbody;
                    if ((a.isTrigger || b.isTrigger) && (bodyA != null || bodyB != null) && bodyA != bodyB && a.Overlaps(b)) now.Add((a, b));
                }
            foreach (var pair in now)
            {
                string message = touching.Contains(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                Notify(pair.Item1, pair.Item2, message);
                Notify(pair.Item2, pair.Item1, message);
            }
            // Pairs that stop overlapping are simply dropped: OnTriggerExit2D, which Unity sends
            // then, is never sent here.
            touching.Clear();
            touching.UnionWith(now);
        }

        static void Notify(Collider2D self, Collider2D other, string message)
        {
            if (self.destroyed || other.destroyed) return;
            var targets = self.gameObject.components.OfType<MonoBehaviour>().ToList();
            Rigidbody2D body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject) targets.AddRange(body.gameObject.components.OfType<MonoBehaviour>());
            // Only enabled behaviours get the message here; Unity sends trigger messages to
            // disabled behaviours too.
            foreach (var m in targets.Where(Live)) Send(m, message, other);
        }

        /// <summary>Runs one rendered frame of dt seconds: fixed steps, Start, Update, coroutines, MEC, tweens, LateUpdate, destruction.</summary>
        public static void Frame(float dt)
        {
            Time.Advance(dt);
            fixedTime += Time.deltaTime;
            while (fixedTime >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0)
            {
                fixedTime -= Time.fixedDeltaTime;
                Time.inFixed = true;
                // A behaviour that has not had Start yet can get FixedUpdate here, since Start
                // runs after the fixed steps; Unity calls Start before a script's first
                // FixedUpdate.
                foreach (var m in components.OfType<MonoBehaviour>().Where(Live).ToList()) Send(m, "FixedUpdate");
                StepPhysics(Time.fixedDeltaTime);
                Time.inFixed = false;
                FixedStep?.Invoke();
            }
            foreach (var m in components.OfType<MonoBehaviour>().Where(Live).ToList())
                if (!m.started && Live(m))
                {
                    m.started = true;
                    Send(m, "Start");
                }
            foreach (var m in components.OfType<MonoBehaviour>().Where(m => m.started && Live(m)).ToList())
                if (Live(m)) Send(m, "Update");
            StepCoroutines();
            Step?.Invoke();
            foreach (var m in components.OfType<MonoBehaviour>().Where(m => m.started && Live(m)).ToList())
                if (Live(m)) Send(m, "LateUpdate");
            EndFrame();
            Input.EndFrame();
        }

        /// <summary>Hooks for the plug-ins' schedulers (MEC, LeanTween) that run with the frame.</summary>
        public static event Action Step, FixedStep, SceneUnloading;

        public static void EndFrame()
        {
            while (pendingDestroy.Count > 0)
            {
                var list = pendingDestroy.ToList();
                pendingDestroy.Clear();
                foreach (var o in list) DestroyNow(o);
            }
            objects.RemoveAll(g => g.destroyed);
            components.RemoveAll(c => c.destroyed);
            if (sceneToLoad == null) return;
            string name = sceneToLoad;
            sceneToLoad = null;
            SceneUnloading?.Invoke();
            foreach (var root in Roots.Where(r => !kept.Contains(r))) DestroyNow(root);
            objects.RemoveAll(g => g.destroyed);
            components.RemoveAll(c => c.destroyed);
            SceneManagement.SceneManager.active = name;
            SceneBuilder?.Invoke(name);
        }
    }
}
