// Stand-in for Unity's player loop: scenes, lifecycle calls, Invoke, coroutines and messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    internal class InvokeEntry
    {
        public MonoBehaviour owner;
        public string method;
        public float time;
        public float repeat;
    }

    internal class CoroutineEntry
    {
        public MonoBehaviour owner;
        public IEnumerator routine;
        public float resumeAt;
        public AsyncOperation waitFor;
    }

    internal static class Engine
    {
        public const float FixedStep = 0.02f;
        public static List<GameObject> roots = new List<GameObject>();
        public static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        public static List<InvokeEntry> invokes = new List<InvokeEntry>();
        public static List<CoroutineEntry> coroutines = new List<CoroutineEntry>();
        public static List<AsyncOperation> loads = new List<AsyncOperation>();
        public static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static bool loading;
        public static int pendingScene = -1;
        public static bool quitRequested;
        public static float time;
        public static float deltaTime;
        private static float fixedTime;
        private static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();

        public static string DataPath(string relative) { return Path.Combine(AppContext.BaseDirectory, relative); }

        public static IEnumerable<GameObject> ActiveObjects()
        {
            Stack<Transform> stack = new Stack<Transform>();
            for (int i = roots.Count - 1; i >= 0; i--) stack.Push(roots[i].transform);
            while (stack.Count > 0)
            {
                Transform t = stack.Pop();
                if (!t.gameObject.activeSelf || t.gameObject.destroyed) continue;
                yield return t.gameObject;
                for (int i = t.children.Count - 1; i >= 0; i--) stack.Push(t.children[i]);
            }
        }

        public static Component CreateComponent(Type type, GameObject go)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = go;
            go.components.Add(c);
            if (c is MonoBehaviour mb) behaviours.Add(mb);
            return c;
        }

        public static void CallAwake(Component c)
        {
            if (c is MonoBehaviour mb && !mb.awoken && !mb.destroyed)
            {
                mb.awoken = true;
                Call(mb, "Awake", null);
            }
        }

        // Awake, then OnEnable if it has not run since the object was last active, for the object and its active children.
        public static void AwakeTree(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
            {
                CallAwake(c);
                if (c is MonoBehaviour mb && !mb.onEnableCalled && mb.enabled && !mb.destroyed)
                {
                    mb.onEnableCalled = true;
                    Call(mb, "OnEnable", null);
                }
            }
            foreach (Transform child in go.transform.children.ToArray()) AwakeTree(child.gameObject);
        }

        /// <summary>
        /// Deactivating only clears the OnEnable flags here and calls no OnDisable, while Unity
        /// sends OnDisable to each enabled behaviour that leaves the active hierarchy.
        /// </summary>
        public static void DisableTree(GameObject go)
        {
            foreach (Component c in go.components)
                if (c is MonoBehaviour mb) mb.onEnableCalled = false;
            foreach (Transform child in go.transform.children) DisableTree(child.gameObject);
        }

        public static void DestroyTree(GameObject go)
        {
            CallOnDestroy(go);
            go.transform.parent = null;
            roots.Remove(go);
            MarkDestroyed(go);
        }

        // OnDestroy to every behaviour that woke, in the object and its children, before any of them is gone.
        private static void CallOnDestroy(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Call(mb, "OnDestroy", null);
            foreach (Transform child in go.transform.children.ToArray()) CallOnDestroy(child.gameObject);
        }

        private static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            go.transform.destroyed = true;
            foreach (Component c in go.components) c.destroyed = true;
            foreach (Transform child in go.transform.children) MarkDestroyed(child.gameObject);
        }

        private static MethodInfo[] Methods(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out MethodInfo[] found)) return found;
            MethodInfo none = null, one = null;
            for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name) continue;
                    int count = m.GetParameters().Length;
                    if (count == 0 && none == null) none = m;
                    if (count == 1 && one == null) one = m;
                }
            }
            found = none == null && one == null ? null : new[] { none, one };
            methodCache[(type, name)] = found;
            return found;
        }

        public static bool HasMethod(Component c, string name) { return Methods(c.GetType(), name) != null; }

        // Calls a method by name with 0 or 1 argument; an exception is logged and the loop goes on.
        public static bool Call(Component c, string name, object arg)
        {
            MethodInfo[] m = Methods(c.GetType(), name);
            if (m == null) return false;
            try
            {
                if (m[1] != null && (arg != null || m[0] == null)) m[1].Invoke(c, new[] { arg });
                else m[0].Invoke(c, null);
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException);
            }
            return true;
        }

        public static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeat)
        {
            invokes.Add(new InvokeEntry { owner = owner, method = method, time = time + delay, repeat = repeat });
        }

        public static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            CoroutineEntry entry = new CoroutineEntry { owner = owner, routine = routine };
            if (Advance(entry)) coroutines.Add(entry);
            return new Coroutine();
        }

        private static bool Advance(CoroutineEntry entry)
        {
            bool more;
            try
            {
                more = entry.routine.MoveNext();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                return false;
            }
            if (!more) return false;
            // Only WaitForSeconds and AsyncOperation are waited on here. Any other yielded value
            // resumes the routine on the next frame, including the empty Coroutine handle from a
            // nested StartCoroutine, whereas Unity waits for a nested coroutine to finish.
            entry.waitFor = entry.routine.Current as AsyncOperation;
            entry.resumeAt = entry.routine.Current is WaitForSeconds w ? time + w.seconds : time;
            return true;
        }

        public static GameObject Instantiate(GameObject original)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<(Component, Component)> pairs = new List<(Component, Component)>();
            bool wasLoading = loading;
            loading = true;
            GameObject clone = Clone(original, map, pairs);
            foreach ((Component from, Component to) in pairs) CopyFields(from, to, map);
            loading = wasLoading;
            clone.name = original.name + "(Clone)";
            roots.Add(clone);
            if (!loading) AwakeTree(clone);
            return clone;
        }

        private static GameObject Clone(GameObject source, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            GameObject go = new GameObject(source.name, false);
            go.active = source.active;
            go.layer = source.layer;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localScale = source.transform.localScale;
            go.transform.localRotation = source.transform.localRotation;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.components)
            {
                Component copy = CreateComponent(c.GetType(), go);
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = Clone(child.gameObject, map, pairs);
                childCopy.transform.parent = go.transform;
            }
            return go;
        }

        // Copies what Unity would serialize: values, strings and references to objects (remapped into the copy).
        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                // Every declared instance field is copied, private ones too, while Unity's copy
                // takes only public fields and fields marked SerializeField. A List or any other
                // reference that is neither an Object nor an Object array keeps whatever the new
                // component's constructor set.
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(from);
                    if (f.FieldType.IsValueType || f.FieldType == typeof(string)) f.SetValue(to, value);
                    else if (value is Object o) f.SetValue(to, map.TryGetValue(o, out Object m) ? m : o);
                    else if (value is Object[] array)
                    {
                        Array copy = Array.CreateInstance(f.FieldType.GetElementType(), array.Length);
                        for (int i = 0; i < array.Length; i++)
                            copy.SetValue(array[i] != null && map.TryGetValue(array[i], out Object m2) ? m2 : array[i], i);
                        f.SetValue(to, copy);
                    }
                }
            }
        }

        // Replaces the loaded scene with Scenes/index.scene: all objects first, then Awake in file order.
        public static void LoadScene(int index)
        {
            foreach (GameObject root in roots.ToArray()) DestroyTree(root);
            roots.Clear();
            behaviours.RemoveAll(b => b.destroyed);
            invokes.Clear();
            coroutines.Clear();
            loads.Clear();
            List<GameObject> created = ViewLoader.Load(DataPath("Scenes/" + index + ".scene"), false);
            foreach (GameObject go in created)
                if (go.activeInHierarchy)
                    foreach (Component c in go.components.ToArray()) CallAwake(c);
            foreach (GameObject root in roots.ToArray()) AwakeTree(root);
        }

        private static bool Runs(MonoBehaviour b)
        {
            return !b.destroyed && b.awoken && b.enabled && b.gameObject.activeInHierarchy;
        }

        private static void Each(string method)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (Runs(b) && b.started && HasMethod(b, method)) Call(b, method, null);
        }

        public static void Frame(float dt)
        {
            behaviours.RemoveAll(b => b.destroyed);
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (Runs(b) && !b.started)
                {
                    b.started = true;
                    Call(b, "Start", null);
                }
            }

            fixedTime += dt;
            // The catch-up loop has no cap, unlike Unity, which limits a frame's fixed steps by
            // its maximum allowed timestep; a dt of 1 s runs FixedUpdate 50 times in one frame
            // here.
            while (fixedTime >= FixedStep - 0.0001f)
            {
                fixedTime -= FixedStep;
                deltaTime = FixedStep;
                Each("FixedUpdate");
            }

            time += dt;
            deltaTime = dt;
            Each("Update");

            foreach (InvokeEntry entry in invokes.ToArray())
            {
                if (entry.time > time || !invokes.Contains(entry)) continue;
                if (entry.owner.destroyed) { invokes.Remove(entry); continue; }
                if (entry.repeat >= 0) entry.time += entry.repeat;
                else invokes.Remove(entry);
                if (!Call(entry.owner, entry.method, null))
                    Debug.Log("Trying to Invoke method: " + entry.owner.GetType().Name + "." + entry.method + " couldn't be called.");
            }

            foreach (CoroutineEntry entry in coroutines.ToArray())
            {
                if (entry.owner.destroyed || !entry.owner.gameObject.activeInHierarchy) { coroutines.Remove(entry); continue; }
                if (entry.waitFor != null ? !entry.waitFor.isDone : entry.resumeAt > time) continue;
                if (!Advance(entry)) coroutines.Remove(entry);
            }

            Each("LateUpdate");

            foreach (AsyncOperation op in loads.ToArray())
            {
                // A load here always finishes after about half a second of frame time (progress
                // grows by 2 × 0.02 = 0.04 a frame, so about 25 frames), whereas Unity's progress
                // follows the actual loading.
                op.progress = Mathf.Min(1f, op.progress + dt * 2);
                if (op.progress >= 1f) { loads.Remove(op); op.isDone = true; pendingScene = op.scene; }
            }

            keysDown.Clear();
            if (pendingScene >= 0)
            {
                int scene = pendingScene;
                pendingScene = -1;
                LoadScene(scene);
            }
        }
    }

    /// <summary>
    /// The start's handle on the engine stand-in: the host and the tests run Unity's part through it.
    /// </summary>
    public static class EngineLoop
    {
        public const float FrameTime = Engine.FixedStep;

        public static bool QuitRequested { get { return Engine.quitRequested; } }

        public static void LoadScene(int index) { Engine.quitRequested = false; Engine.LoadScene(index); }

        public static void Frame() { Engine.Frame(FrameTime); }

        public static void Wait(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames && !Engine.quitRequested; i++) Frame();
        }

        public static void PressKey(KeyCode key) { Engine.keysDown.Add(key); }

        public static IEnumerable<GameObject> ActiveObjects() { return Engine.ActiveObjects(); }

        public static string PathOf(GameObject go)
        {
            string path = go.name;
            for (Transform t = go.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
            return path;
        }

        public static void SendToAll(string method, object arg)
        {
            foreach (GameObject go in new List<GameObject>(Engine.ActiveObjects()))
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour) Engine.Call(c, method, arg);
        }
    }
}
