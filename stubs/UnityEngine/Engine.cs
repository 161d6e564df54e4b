// Stand-in for the Unity engine: the player loop (lifecycle, frames, coroutines, invokes, destroys, scenes,
// Instantiate). The host (examples/Play, the tests) registers scenes and resources and runs frames here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public sealed class Coroutine {
        internal MonoBehaviour owner;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitFor;
        internal float until;
        internal int frame;
        internal bool done;
    }

    public class WaitForSeconds {
        internal float seconds;

        public WaitForSeconds(float seconds) {
            this.seconds = seconds;
        }
    }

    public class WaitUntil {
        internal Func<bool> predicate;

        public WaitUntil(Func<bool> predicate) {
            this.predicate = predicate;
        }
    }

    public static class Engine {
        class Pending {
            public MonoBehaviour owner;
            public string method;
            public float time, repeat;
        }

        class State {
            public bool awoken, started, startQueued;
        }

        static List<GameObject> objects = new List<GameObject>();
        static Dictionary<MonoBehaviour, State> states = new Dictionary<MonoBehaviour, State>();
        static List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
        static List<Coroutine> coroutines = new List<Coroutine>();
        static List<Pending> invokes = new List<Pending>();
        static List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static int loading;
        static float fixedTime;
        static string sceneToLoad;

        public static int frameCount, scenesLoaded;
        public static string sceneName;
        public static Dictionary<string, int> layers = new Dictionary<string, int> { { "Default", 0 } };
        public static List<Exception> exceptions = new List<Exception>();

        // ---- host: scenes, resources, frames ----

        public static void RegisterScene(string name, Action build) {
            scenes[name] = build;
        }

        public static void RegisterResource(string path, Object asset) {
            if (asset is GameObject go)
                MarkAsset(go);
            resources[path] = asset;
        }

        internal static Object LoadResource(string path, Type type) {
            if (!resources.TryGetValue(path, out Object found))
                return null;
            if (type.IsInstanceOfType(found))
                return found;
            return (found as GameObject)?.GetComponent(type);
        }

        static void MarkAsset(GameObject go) {
            go.asset = true;
            objects.Remove(go);
            foreach (Transform child in go.transform.children)
                MarkAsset(child.gameObject);
        }

        // Builds objects as a scene or prefab file would hold them: no Awake until the build is done.
        public static void Build(Action build) {
            int first = objects.Count;
            loading++;
            try {
                build();
            } finally {
                loading--;
            }
            if (loading == 0)
                WakeAll(objects.Skip(first).ToList());
        }

        public static void LoadScene(string name) {
            foreach (GameObject go in objects.Where(g => !g.transform.root.gameObject.keep).ToList())
                DestroyNow(go);
            sceneName = name;
            scenesLoaded++;
            Build(scenes[name]);
        }

        internal static void RequestScene(string name) {
            sceneToLoad = name;
        }

        public static void Reset() {
            foreach (GameObject go in objects.ToList())
                DestroyNow(go);
            objects.Clear();
            states.Clear();
            startQueue.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            exceptions.Clear();
            Input.touchList.Clear();
            Physics2D.contacts.Clear();
            Time.time = Time.deltaTime = fixedTime = 0f;
            Time.timeScale = 1f;
            frameCount = 0;
            sceneToLoad = null;
            Random.InitState(1);
        }

        public static void Quit() {
            foreach (MonoBehaviour behaviour in Behaviours(false))
                Call(behaviour, "OnApplicationQuit");
            PlayerPrefs.Save();
        }

        public static void Run(float seconds) {
            int frames = Math.Max(1, (int)Math.Round(seconds / Time.fixedDeltaTime));
            for (int i = 0; i < frames; i++)
                Frame(Time.fixedDeltaTime);
        }

        public static void Frame(float realDelta) {
            frameCount++;
            Time.deltaTime = realDelta * Time.timeScale;
            Time.time += Time.deltaTime;
            RunStarts();

            fixedTime += Time.deltaTime;
            float frameDelta = Time.deltaTime;
            // This stub runs as many fixed steps as the accumulated time allows, with no cap,
            // while Unity limits a frame's catch-up through Time.maximumDeltaTime. A single long
            // Frame call here can therefore run many FixedUpdate and physics steps.
            while (fixedTime >= Time.fixedDeltaTime - 1e-6f) {
                fixedTime -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                foreach (MonoBehaviour behaviour in Behaviours(true))
                    Call(behaviour, "FixedUpdate");
                Physics2D.Step(Time.fixedDeltaTime);
            }
            Time.deltaTime = frameDelta;

            foreach (MonoBehaviour behaviour in Behaviours(true))
                Call(behaviour, "Update");
            RunCoroutines();
            RunInvokes();
            foreach (MonoBehaviour behaviour in Behaviours(true))
                Call(behaviour, "LateUpdate");
            RunDestroys();
            Input.NextFrame();

            if (sceneToLoad != null) {
                string name = sceneToLoad;
                sceneToLoad = null;
                LoadScene(name);
            }
        }

        // ---- objects and lifecycle ----

        internal static void Register(GameObject go) {
            objects.Add(go);
        }

        internal static IEnumerable<GameObject> Objects() {
            return objects.Where(g => !g.destroyed).ToList();
        }

        internal static IEnumerable<Object> FindAll(Type type) {
            if (type == typeof(GameObject))
                return Objects().Where(g => g.activeInHierarchy);
            return Objects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).Where(c => type.IsInstanceOfType(c));
        }

        static Dictionary<Type, int> orders = new Dictionary<Type, int>();

        static int Order(MonoBehaviour behaviour) {
            Type type = behaviour.GetType();
            if (!orders.TryGetValue(type, out int order)) {
                var attribute = (DefaultExecutionOrder)type.GetCustomAttribute(typeof(DefaultExecutionOrder), true);
                orders[type] = order = attribute == null ? 0 : attribute.order;
            }
            return order;
        }

        static List<MonoBehaviour> Behaviours(bool enabledOnly) {
            return Objects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>())
                .Where(b => !b.destroyed && (!enabledOnly || b.enabled)).OrderBy(Order).ToList();
        }

        static State StateOf(MonoBehaviour behaviour) {
            if (!states.TryGetValue(behaviour, out State state))
                states[behaviour] = state = new State();
            return state;
        }

        static void WakeAll(List<GameObject> created) {
            var behaviours = created.Where(g => !g.asset).SelectMany(g => g.components.OfType<MonoBehaviour>()).OrderBy(Order).ToList();
            foreach (MonoBehaviour behaviour in behaviours)
                Wake(behaviour);
        }

        static void Wake(MonoBehaviour behaviour) {
            if (behaviour.destroyed || behaviour.gameObject.asset || !behaviour.gameObject.activeInHierarchy)
                return;
            State state = StateOf(behaviour);
            if (!state.awoken) {
                state.awoken = true;
                Call(behaviour, "Awake");
            }
            if (behaviour.enabled && behaviour.gameObject.activeInHierarchy) {
                Call(behaviour, "OnEnable");
                QueueStart(behaviour, state);
            }
        }

        static void QueueStart(MonoBehaviour behaviour, State state) {
            if (!state.started && !state.startQueued) {
                state.startQueued = true;
                startQueue.Add(behaviour);
            }
        }

        static void RunStarts() {
            while (startQueue.Count > 0) {
                var round = startQueue.OrderBy(Order).ToList();
                startQueue.Clear();
                foreach (MonoBehaviour behaviour in round) {
                    State state = StateOf(behaviour);
                    state.startQueued = false;
                    if (state.started || behaviour.destroyed || !behaviour.isActiveAndEnabled)
                        continue;
                    state.started = true;
                    object result = Call(behaviour, "Start");
                    if (result is IEnumerator routine)
                        StartCoroutine(behaviour, routine);
                }
            }
        }

        internal static void Added(Component component) {
            if (loading == 0 && component is MonoBehaviour behaviour)
                Wake(behaviour);
        }

        internal static void EnabledChanged(Behaviour component) {
            if (!(component is MonoBehaviour behaviour) || !behaviour.gameObject.activeInHierarchy || behaviour.gameObject.asset)
                return;
            State state = StateOf(behaviour);
            if (!state.awoken)
                return;
            if (behaviour.enabled) {
                Call(behaviour, "OnEnable");
                QueueStart(behaviour, state);
            } else {
                Call(behaviour, "OnDisable");
            }
        }

        internal static void ActivationChanged(GameObject go, bool was) {
            bool now = go.activeInHierarchy;
            if (was == now || go.asset || loading > 0)
                return;
            var all = go.GetComponentsInChildren<MonoBehaviour>(true);
            if (now) {
                foreach (MonoBehaviour behaviour in all.OrderBy(Order))
                    Wake(behaviour);
            } else {
                Disable(all);
                coroutines.RemoveAll(c => all.Contains(c.owner));
            }
        }

        static void Disable(IEnumerable<MonoBehaviour> behaviours) {
            foreach (MonoBehaviour behaviour in behaviours)
                if (behaviour.enabled && StateOf(behaviour).awoken)
                    Call(behaviour, "OnDisable");
        }

        // ---- messages by name ----

        static MethodInfo Find(Type type, string name) {
            if (methods.TryGetValue((type, name), out MethodInfo found))
                return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name);
            methods[(type, name)] = found;
            return found;
        }

        public static object Call(MonoBehaviour behaviour, string name, params object[] args) {
            MethodInfo method = Find(behaviour.GetType(), name);
            if (method == null || behaviour.destroyed)
                return null;
            ParameterInfo[] parameters = method.GetParameters();
            object[] values = new object[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
                values[i] = i < args.Length && args[i] != null ? Convert(args[i], parameters[i].ParameterType) : null;
            try {
                return method.Invoke(behaviour, values);
            } catch (TargetInvocationException e) {
                exceptions.Add(e.InnerException);
                Console.Error.WriteLine(e.InnerException);
                return null;
            }
        }

        static object Convert(object value, Type type) {
            return type.IsInstanceOfType(value) ? value : System.Convert.ChangeType(value, type);
        }

        // ---- coroutines and invokes ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
            if (routine == null)
                return null;
            if (!owner.gameObject.activeInHierarchy) {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine { owner = owner };
            coroutine.stack.Push(routine);
            coroutines.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(MonoBehaviour owner) {
            coroutines.RemoveAll(c => c.owner == owner);
        }

        static bool Ready(Coroutine c) {
            switch (c.waitFor) {
                case WaitForSeconds _: return Time.time >= c.until - 1e-5f;
                case WaitUntil w: return w.predicate();
                case Coroutine other: return other.done;
                // Yielded values of any other type, null included, resume in a later frame's
                // coroutine pass. Unity resumes WaitForFixedUpdate after physics and
                // WaitForEndOfFrame at the end of the same frame, and this stub does not tell them
                // apart.
                default: return c.frame < frameCount;
            }
        }

        static void Advance(Coroutine c) {
            while (c.stack.Count > 0) {
                IEnumerator top = c.stack.Peek();
                bool more;
                try {
                    more = top.MoveNext();
                } catch (Exception e) {
                    exceptions.Add(e);
                    Console.Error.WriteLine(e);
                    break;
                }
                if (!more) {
                    c.stack.Pop();
                    continue;
                }
                if (top.Current is IEnumerator nested) {
                    c.stack.Push(nested);
                    continue;
                }
                c.waitFor = top.Current;
                c.frame = frameCount;
                if (top.Current is WaitForSeconds wait)
                    c.until = Time.time + wait.seconds;
                return;
            }
            c.done = true;
            coroutines.Remove(c);
        }

        static void RunCoroutines() {
            foreach (Coroutine c in coroutines.ToList()) {
                if (!c.done && coroutines.Contains(c) && !c.owner.destroyed && Ready(c))
                    Advance(c);
            }
            coroutines.RemoveAll(c => c.done || c.owner.destroyed);
        }

        internal static void Invoke(MonoBehaviour owner, string method, float time, float repeat) {
            invokes.Add(new Pending { owner = owner, method = method, time = Time.time + time, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner) {
            invokes.RemoveAll(p => p.owner == owner);
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method) {
            return invokes.Any(p => p.owner == owner && p.method == method);
        }

        static void RunInvokes() {
            foreach (Pending p in invokes.ToList()) {
                if (!invokes.Contains(p) || Time.time < p.time - 1e-5f)
                    continue;
                if (p.repeat > 0)
                    p.time += p.repeat;
                else
                    invokes.Remove(p);
                if (p.owner && p.owner.gameObject.activeInHierarchy)
                    Call(p.owner, p.method);
            }
            invokes.RemoveAll(p => !p.owner);
        }

        // ---- destroy ----

        internal static void ScheduleDestroy(Object obj, float delay) {
            destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        static void RunDestroys() {
            foreach (var pair in destroys.Where(p => Time.time >= p.Value - 1e-5f).ToList()) {
                destroys.Remove(pair);
                DestroyNow(pair.Key);
            }
        }

        /// <summary>
        /// Destroying sends OnDisable here but never OnDestroy, while Unity calls OnDestroy on each
        /// awoken script of a destroyed object or component.
        /// </summary>
        static void DestroyNow(Object obj) {
            if (obj.destroyed)
                return;
            if (obj is GameObject go) {
                Disable(go.GetComponentsInChildren<MonoBehaviour>());
                go.transform.parent?.children.Remove(go.transform);
                MarkDestroyed(go);
            } else if (obj is Component component) {
                if (component is MonoBehaviour behaviour && behaviour.gameObject.activeInHierarchy)
                    Disable(new[] { behaviour });
                component.gameObject.components.Remove(component);
                component.destroyed = true;
            } else {
                obj.destroyed = true;
            }
        }

        static void MarkDestroyed(GameObject go) {
            go.destroyed = true;
            objects.Remove(go);
            foreach (Component component in go.components) {
                component.destroyed = true;
                if (component is MonoBehaviour behaviour)
                    states.Remove(behaviour);
            }
            coroutines.RemoveAll(c => c.owner.gameObject == go);
            invokes.RemoveAll(p => p.owner.gameObject == go);
            foreach (Transform child in go.transform.children.ToList())
                MarkDestroyed(child.gameObject);
        }

        // ---- Instantiate: copy a hierarchy, its fields, and point inner references at the copies ----

        internal static Object Copy(Object original, Transform parent) {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            Build(() => {
                GameObject copy = CopyObjects(source, map);
                foreach (var pair in map.ToList())
                    if (pair.Key is Component from && !(from is Transform))
                        CopyFields(from, (Component)pair.Value, map);
                copy.name = source.name + "(Clone)";
                if (parent != null)
                    copy.transform.SetParent(parent, false);
            });
            return map[original];
        }

        static GameObject CopyObjects(GameObject source, Dictionary<Object, Object> map) {
            var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            copy.active = source.active;
            map[source] = copy;
            Transform from = source.transform, to = copy.transform;
            map[from] = to;
            to.localPosition = from.localPosition;
            to.localScale = from.localScale;
            to.rotation = from.rotation;
            foreach (Component component in source.components.Where(c => !(c is Transform))) {
                var added = (Component)Activator.CreateInstance(component.GetType(), true);
                added.Attach(copy);
                copy.components.Add(added);
                map[component] = added;
            }
            foreach (Transform child in from.children) {
                GameObject childCopy = CopyObjects(child.gameObject, map);
                childCopy.transform.parentTransform = to;
                to.children.Add(childCopy.transform);
            }
            return copy;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map) {
            bool engineType = from.GetType().Assembly == typeof(Engine).Assembly;
            for (Type t = from.GetType(); t != null && t != typeof(object); t = t.BaseType) {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    if (field.IsNotSerialized || field.IsInitOnly)
                        continue;
                    bool engineField = t.Assembly == typeof(Engine).Assembly;
                    if (!engineField && !engineType && !field.IsPublic && field.GetCustomAttribute<SerializeField>() == null)
                        continue;
                    field.SetValue(to, Clone(field.GetValue(from), map));
                }
            }
        }

        static object Clone(object value, Dictionary<Object, Object> map) {
            switch (value) {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case string _: return value;
                case Delegate _: return value;
                case Array array: {
                    Array copy = (Array)array.Clone();
                    for (int i = 0; i < copy.Length; i++)
                        copy.SetValue(Clone(array.GetValue(i), map), i);
                    return copy;
                }
                // Dictionaries are copied here entry by entry, but Unity does not serialize
                // Dictionary fields, so its Instantiate gives the copy the field's initial value
                // instead.
                case IDictionary dictionary: {
                    var copy = (IDictionary)Activator.CreateInstance(value.GetType());
                    foreach (DictionaryEntry entry in dictionary)
                        copy[entry.Key] = Clone(entry.Value, map);
                    return copy;
                }
                case IList list when value.GetType().IsGenericType: {
                    var copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list)
                        copy.Add(Clone(item, map));
                    return copy;
                }
            }
            Type type = value.GetType();
            // Objects of non-serializable classes from other assemblies end up shared by the
            // original and the copy here, as delegates do above. Unity does not serialize such
            // fields, so its copy keeps its own initial values.
            if (type.IsValueType || (!type.IsSerializable && type.Assembly != typeof(Engine).Assembly))
                return value;
            object clone = Activator.CreateInstance(type, true);
            CopyFields(value, clone, map);
            return clone;
        }
    }
}
