// Stand-in for the Unity engine's player loop (UnityEngine): object registry, scene waking,
// lifecycle messages by name, coroutines, Instantiate/Destroy and the frame the host runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>What the host program calls: it runs frames and reads what the engine reported.</summary>
    public static class Engine
    {
        /// <summary>Every line the game logged and every device report, in order.</summary>
        public static readonly List<string> Output = new List<string>();
        public static bool Echo = true;
        public static bool QuitRequested;
        /// <summary>Unscaled seconds per frame.</summary>
        public static float FrameTime = 0.02f;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Object> built = new List<Object>();
        static readonly List<Object> doomed = new List<Object>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static bool building, inFrame;
        static string pendingScene;
        static float fixedClock;
        static HashSet<Collider2D> hovered = new HashSet<Collider2D>();

        public static void Log(string line)
        {
            Output.Add(line);
            if (Echo) Console.WriteLine(line);
        }

        /// <summary>Every object not destroyed, inactive ones and prefabs included.</summary>
        public static IEnumerable<GameObject> Live() => objects.Where(g => !g.destroyed).ToList();
        internal static IEnumerable<T> LiveComponents<T>() => Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToList();

        /// <summary>Forgets every object, even those kept across loads, and resets time and input.</summary>
        public static void Reset()
        {
            foreach (GameObject g in objects) g.destroyed = true;
            objects.Clear(); built.Clear(); doomed.Clear(); coroutines.Clear(); hovered.Clear();
            Output.Clear(); QuitRequested = false; pendingScene = null; fixedClock = 0;
            Time.Reset(); Input.EndFrame(); Physics2D.Reset(); SceneManagement.SceneManager.Reset();
        }

        internal static void Register(GameObject g)
        {
            objects.Add(g);
            if (building) built.Add(g);
        }

        internal static void Built(Object asset)
        {
            if (building) built.Add(asset);
        }

        internal static Component Attach(GameObject g, Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = g;
            g.components.Add(c);
            return c;
        }

        /// <summary>AddComponent at run time wakes the component at once.</summary>
        internal static void Added(Component c)
        {
            if (!building && c.gameObject.activeInHierarchy) Wake(c);
        }

        static void Wake(Component c)
        {
            if (!(c is Behaviour b) || c.destroyed) return;
            if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
            if (b.isEnabled && !b.destroyed && b.gameObject.activeInHierarchy) Send(b, "OnEnable");
        }

        internal static void ActivationChanged(GameObject g, bool was)
        {
            if (building || g.destroyed || was == g.activeInHierarchy) return;
            Propagate(g, !was);
        }

        static void Propagate(GameObject g, bool nowActive)
        {
            foreach (Component c in g.components.ToList())
            {
                if (nowActive) Wake(c);
                else if (c is Behaviour b && b.awoken)
                {
                    if (b.isEnabled) Send(b, "OnDisable");
                    if (b is MonoBehaviour m) StopCoroutines(m);
                }
            }
            foreach (Transform child in g.transform.children.ToList())
                if (child.gameObject.activeSelf) Propagate(child.gameObject, nowActive);
        }

        /// <summary>Calls the message method of that name, private ones too; an exception is logged and the frame goes on.</summary>
        internal static object Send(Component c, string message, params object[] args)
        {
            Type type = c.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; t != null && method == null; t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                messages[(type, message)] = method;
            }
            if (method == null) return null;
            try
            {
                object result = method.Invoke(c, args);
                if (result is IEnumerator routine && c is MonoBehaviour mb) StartCoroutine(mb, routine);
                return result;
            }
            catch (TargetInvocationException e)
            {
                Exception inner = e.InnerException ?? e;
                Log($"[error] {inner.GetType().Name}: {inner.Message} in {type.Name}.{message}");
                return null;
            }
        }

        /// <summary>Sends a message to every MonoBehaviour of the object, disabled ones too, as Unity does for physics messages.</summary>
        internal static void SendAll(GameObject g, string message, params object[] args)
        {
            foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>().ToList())
                if (!g.destroyed && !m.destroyed) Send(m, message, args);
        }

        static void SendActive(string message)
        {
            foreach (MonoBehaviour m in LiveComponents<MonoBehaviour>())
                if (m.isEnabled && m.awoken && m.started && !m.destroyed && m.gameObject.activeInHierarchy) Send(m, message);
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour m in LiveComponents<MonoBehaviour>())
                if (m.isEnabled && m.awoken && !m.started && !m.destroyed && m.gameObject.activeInHierarchy)
                {
                    m.started = true;
                    Send(m, "Start");
                }
        }

        // --- scenes ---

        /// <summary>Loads now when outside a frame, else at the end of the frame, as Unity does.</summary>
        internal static void RequestScene(string name)
        {
            if (inFrame) pendingScene = name;
            else LoadNow(name);
        }

        static void LoadNow(string name)
        {
            foreach (GameObject g in Live().Where(g => g.transform.parent == null && !g.keptOnLoad)) DestroyNow(g);
            objects.RemoveAll(g => g.destroyed);
            building = true;
            built.Clear();
            try { SceneManagement.SceneManager.Loaded(name); }
            finally { building = false; }
            List<Object> made = built.ToList();
            built.Clear();
            // The editor validated every component and asset it saved into the scene.
            foreach (Object o in made)
            {
                if (o is GameObject g) foreach (Component c in g.components.ToList()) Send(c, "OnValidate");
                else if (o is ScriptableObject so) SendObject(so, "OnValidate");
            }
            // An object that an earlier Awake activated is awake already.
            foreach (GameObject g in made.OfType<GameObject>())
                if (g.activeInHierarchy) foreach (Component c in g.components.ToList()) if (!(c is Behaviour b && b.awoken)) Wake(c);
            Log($"[scene] {name} loaded");
        }

        /// <summary>The editor's OnValidate on an asset, once its fields are set.</summary>
        static void SendObject(Object o, string message)
        {
            MethodInfo m = o.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            m?.Invoke(o, null);
        }

        // --- frame ---

        /// <summary>One frame: Start, fixed steps with physics, Update, coroutines, rendering, mouse, then destroys and a pending load.</summary>
        public static void Frame()
        {
            inFrame = true;
            try
            {
                Time.BeginFrame(FrameTime);
                RunStarts();
                float frameDelta = Time.deltaTime;
                fixedClock += frameDelta;
                // Fixed steps here have no per-frame cap, unlike Unity, which stops catching up
                // once Time.maximumDeltaTime is used up.
                while (Time.timeScale > 0 && fixedClock >= Time.fixedDeltaTime - 1e-6f)
                {
                    fixedClock -= Time.fixedDeltaTime;
                    Time.deltaTime = Time.fixedDeltaTime;
                    SendActive("FixedUpdate");
                    Physics2D.Step(Time.fixedDeltaTime);
                    Time.deltaTime = frameDelta;
                }
                RunStarts();
                SendActive("Update");
                RunCoroutines();
                Render();
                Mouse();
                foreach (Object o in doomed.ToList()) DestroyNow(o);
                doomed.Clear();
                objects.RemoveAll(g => g.destroyed);
            }
            finally
            {
                inFrame = false;
                Input.EndFrame();
            }
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                LoadNow(name);
            }
        }

        static void Render()
        {
            Camera cam = Camera.main;
            if (cam == null) return;
            // Only the main camera is checked, and only against the object's position, where Unity
            // calls this for each camera that the renderer's bounds fall in view of.
            foreach (Renderer r in LiveComponents<Renderer>())
                if (r.enabled && !r.destroyed && cam.Sees(r.transform.position)) SendAll(r.gameObject, "OnWillRenderObject");
        }

        static void Mouse()
        {
            Camera cam = Camera.main;
            // Every enabled collider whose axis-aligned bounds hold the point counts, and only
            // OnMouseOver and OnMouseExit are sent; Unity sends to the nearest hit only, tests the
            // collider's real shape, and also sends OnMouseEnter, OnMouseDown, OnMouseUp and
            // OnMouseDrag.
            var now = new HashSet<Collider2D>();
            if (cam != null)
            {
                Vector3 p = cam.ScreenToWorldPoint(Input.mousePosition);
                foreach (Collider2D c in LiveComponents<Collider2D>())
                    if (c.enabled && c.bounds.Contains(p)) now.Add(c);
            }
            foreach (Collider2D c in now) SendAll(c.gameObject, "OnMouseOver");
            foreach (Collider2D c in hovered.Where(c => !now.Contains(c) && c)) SendAll(c.gameObject, "OnMouseExit");
            hovered = now;
        }

        // --- coroutines ---

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner };
            co.routines.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner) => coroutines.RemoveAll(c => c.owner == (object)owner);

        static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToList())
            {
                if (!coroutines.Contains(co) || co.frame >= Time.frameCount || Time.time < co.resumeAt - 1e-5f) continue;
                Step(co);
            }
        }

        /// <summary>Runs the routine to its next yield: null waits a frame, WaitForSeconds waits scaled time.</summary>
        static void Step(Coroutine co)
        {
            while (co.routines.Count > 0)
            {
                IEnumerator top = co.routines.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Log($"[error] {e.GetType().Name}: {e.Message} in coroutine of {co.owner.GetType().Name}");
                    more = false;
                    co.routines.Clear();
                    break;
                }
                if (!more) { co.routines.Pop(); continue; }
                if (top.Current is IEnumerator nested) { co.routines.Push(nested); continue; }
                co.frame = Time.frameCount;
                // Any other yielded value, such as WaitForFixedUpdate, WaitForEndOfFrame or a
                // Coroutine, waits one frame here, where Unity waits for the next fixed step, the
                // end of the frame or that coroutine's end.
                co.resumeAt = top.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
                return;
            }
            coroutines.Remove(co);
        }

        // --- destroy ---

        internal static void Destroy(Object obj)
        {
            if (obj is null) return;
            if (inFrame) doomed.Add(obj);
            else DestroyNow(obj);
        }

        /// <summary>
        /// No OnDestroy is sent here to any component, whether an object or a component is
        /// destroyed or a scene load clears it, unlike Unity, which calls it on each awakened
        /// behaviour being destroyed.
        /// </summary>
        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject g)
            {
                if (g.activeInHierarchy) Propagate(g, false);
                foreach (Transform child in g.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (Component c in g.components) { c.destroyed = true; if (c is MonoBehaviour m) StopCoroutines(m); }
                g.transform.parent?.children.Remove(g.transform);
                g.destroyed = true;
            }
            else if (obj is Component c)
            {
                if (c is Behaviour b && b.awoken && b.isEnabled && c.gameObject.activeInHierarchy) Send(b, "OnDisable");
                if (c is MonoBehaviour m) StopCoroutines(m);
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }

        // --- instantiate ---

        /// <summary>Clones the whole hierarchy; references into it are pointed at the clone. A clone made at run time wakes at once.</summary>
        internal static T Clone<T>(T original, Transform parent, Vector3? position, Quaternion? rotation) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                // An asset: its fields are copied.
                var asset = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, asset, new Dictionary<Object, Object>());
                asset.name = original.name + "(Clone)";
                return (T)asset;
            }
            // The copies are made with their components asleep; nothing in them can wake while the tree is put together.
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(source, map);
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList())
                CopyFields(pair.Key, pair.Value, map);
            copy.name = source.name + "(Clone)";
            copy.transform.SetParent(parent, false);
            // Without a parent the clone takes the original's world place, under one its local place.
            copy.transform.localPosition = parent == null ? source.transform.position : source.transform.localPosition;
            copy.transform.localRotation = parent == null ? source.transform.rotation : source.transform.localRotation;
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            if (!building && copy.activeInHierarchy) Propagate(copy, true);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, source.transform.GetType());
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.active = source.active;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components.Where(c => !(c is Transform)))
            {
                Component cc = Attach(copy, c.GetType());
                if (c is Behaviour b) ((Behaviour)cc).isEnabled = b.isEnabled;
                map[c] = cc;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject cc = CloneTree(child.gameObject, map);
                cc.transform.SetParent(copy.transform, false);
                cc.transform.localPosition = child.localPosition;
                cc.transform.localRotation = child.localRotation;
                cc.transform.localScale = child.localScale;
            }
            return copy;
        }

        static readonly Type[] bases = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject) };

        /// <summary>The game's own types keep only what Unity serializes; the engine's keep all their state.</summary>
        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            bool engineType = from.GetType().Assembly == typeof(Engine).Assembly;
            for (Type t = from.GetType(); t != null && !bases.Contains(t); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (engineType || IsSerialized(f)) f.SetValue(to, CloneValue(f.GetValue(from), map, engineType));
        }

        internal static bool IsSerialized(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute))
            && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && IsSerializable(f.FieldType);

        /// <summary>
        /// Every value type passes here, where Unity serializes only its own structs and those
        /// marked Serializable; a .NET class marked Serializable, such as Dictionary, also passes,
        /// though Unity never serializes dictionaries.
        /// </summary>
        static bool IsSerializable(Type t) =>
            t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t)
            || (t.IsArray && IsSerializable(t.GetElementType()))
            || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && IsSerializable(t.GetGenericArguments()[0]))
            || (t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t));

        static object CloneValue(object v, Dictionary<Object, Object> map, bool engineType)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object m) ? m : o;
                case string _: return v;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CloneValue(a.GetValue(i), map, engineType), i);
                    return arr;
                case IDictionary d:
                    var dict = (IDictionary)Activator.CreateInstance(d.GetType());
                    foreach (DictionaryEntry e in d) dict[e.Key] = e.Value;
                    return dict;
                case IList l:
                    var list = (IList)Activator.CreateInstance(l.GetType());
                    foreach (object e in l) list.Add(CloneValue(e, map, engineType));
                    return list;
            }
            Type t = v.GetType();
            if (t.IsValueType || engineType || !t.IsDefined(typeof(SerializableAttribute), false)) return v;
            object copy = Activator.CreateInstance(t, true);
            CopyFields(v, copy, map);
            return copy;
        }
    }
}
