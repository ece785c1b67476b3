// Stand-in for the Unity engine (not rebuilt): the host's part, headless. It keeps the scene's objects,
// calls the lifecycle messages as Unity does, runs frames, builds scenes and prefabs from the builders the
// start registers, fills serialized fields as Unity's loader would, and clones objects for Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        /// <summary>Length of one frame, in unscaled seconds.</summary>
        public static float FrameTime = 1f / 60f;

        /// <summary>The device's id, as SystemInfo.deviceUniqueIdentifier reports it: the DEVICE_ID setting, or a stable id
        /// of this machine and user. It outlives a fresh install (new PlayerPrefs); a second copy of the game on this
        /// machine that stands for another device has its own.</summary>
        public static string DeviceId = Environment.GetEnvironmentVariable("DEVICE_ID") ??
            Convert.ToHexString(System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName))).ToLowerInvariant();

        /// <summary>Whether the device is online, as Application.internetReachability reports it.</summary>
        public static NetworkReachability InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Component> tickers = new List<Component>();
        static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly List<(Object obj, float at)> destroys = new List<(Object, float)>();
        static readonly HashSet<(Component, string)> leftNone = new HashSet<(Component, string)>();
        static List<GameObject> built, toFill;
        static bool buildingAsset, inFrame;
        static string pendingScene;

        public static string ActiveScene { get; private set; } = "";

        public static void RegisterScene(string name, Action build) => sceneBuilders[name] = build;
        public static void RegisterPrefab(string path, Func<GameObject> build) => prefabBuilders[path] = build;

        /// <summary>A field the scene being built leaves None (it holds no placeholder there): the loader leaves it unset.</summary>
        public static void LeaveNone(Component component, string field) => leftNone.Add((component, field));

        /// <summary>Drops every object and all running work, as a fresh start of the program.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects) MarkDestroyed(go);
            foreach (GameObject go in prefabs.Values) MarkDestroyed(go);
            objects.Clear(); behaviours.Clear(); tickers.Clear(); prefabs.Clear(); destroys.Clear(); leftNone.Clear();
            Coroutines.Clear(); Invokes.Clear(); Physics2D.Clear();
            AssetBundle.UnloadAllAssetBundles(true); Caching.ClearCache();
            Time.Reset(); Input.Reset();
            InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            pendingScene = null; ActiveScene = "";
            PlayerPrefs.Reload();
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components) c.destroyed = true;
            foreach (Transform t in go.transform.children) MarkDestroyed(t.gameObject);
        }

        // ---- frames ----

        /// <summary>Runs frames until that many unscaled seconds have passed.</summary>
        public static void Run(float seconds)
        {
            float end = Time.unscaledTime + seconds - FrameTime * 0.01f;
            while (Time.unscaledTime < end) Frame();
        }

        public static void Frame()
        {
            inFrame = true;
            Time.Advance(FrameTime);
            foreach (MonoBehaviour b in behaviours.ToList())
                if (!b.destroyed && b.enabledCalled && !b.started)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            Time.fixedAccumulator += Time.deltaTime;
            while (Time.fixedAccumulator >= Time.fixedDeltaTime)
            {
                Time.fixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                Broadcast("FixedUpdate");
                Physics2D.Step(Time.fixedDeltaTime);
                Coroutines.Run(Coroutines.Phase.Fixed);
                Time.inFixedStep = false;
            }
            Broadcast("Update");
            Invokes.Run();
            Coroutines.Run(Coroutines.Phase.Update);
            Broadcast("LateUpdate");
            // Built-in tickers such as the Animator update here, after LateUpdate. In Unity the
            // Animator updates between the Update-phase coroutines and LateUpdate. So animation
            // events and state changes reach LateUpdate one frame later here than they would in
            // Unity.
            foreach (Component c in tickers.ToList())
                if (!c.destroyed && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled)) ((ITicker)c).Tick();
            Coroutines.Run(Coroutines.Phase.EndOfFrame);
            inFrame = false;
            foreach (var d in destroys.Where(d => d.at <= Time.time).ToList())
            {
                destroys.Remove(d);
                DestroyNow(d.obj);
            }
            if (pendingScene != null)
            {
                string s = pendingScene;
                pendingScene = null;
                LoadScene(s);
            }
            // PlayerPrefs are written at the end of every frame here. Unity, by default, writes
            // them on an explicit PlayerPrefs.Save or when the application quits.
            PlayerPrefs.Save();
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour b in behaviours.ToList())
                if (!b.destroyed && b.enabledCalled && b.started) Send(b, message);
        }

        /// <summary>The app lost or regained focus (e.g. a full-screen ad opened over it, then closed): sends
        /// OnApplicationFocus(hasFocus) to every active and enabled MonoBehaviour, as Unity does.</summary>
        public static void SendApplicationFocus(bool hasFocus)
        {
            foreach (MonoBehaviour b in behaviours.ToList())
                if (!b.destroyed && b.enabledCalled) Send(b, "OnApplicationFocus", hasFocus);
        }

        // ---- scenes and prefabs ----

        internal static void LoadScene(string name)
        {
            // A scene requested during a frame loads after that frame's scheduled destroys. A
            // scene requested between frames loads at once, whereas Unity's LoadScene completes in
            // the next frame.
            if (inFrame) { pendingScene = name; return; }
            if (!sceneBuilders.TryGetValue(name, out Action build))
            {
                Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            // As Unity unloads a scene: every object gets OnDisable, then OnDestroy, while all still stand.
            List<GameObject> unloaded = objects.Where(o => o.transform.parent == null && !o.keepOnLoad).ToList();
            foreach (GameObject go in unloaded) if (go.activeInHierarchy) Deactivate(go);
            foreach (GameObject go in unloaded) SendDestroy(go);
            foreach (GameObject go in unloaded) Forget(go);
            ActiveScene = name;
            Time.timeSinceLevelLoad = 0;
            Build(build, false, true);
        }

        internal static GameObject LoadPrefab(string path)
        {
            if (prefabs.TryGetValue(path, out GameObject p) && p != null) return p;
            if (!prefabBuilders.TryGetValue(path, out Func<GameObject> build)) return null;
            Build(() => p = build(), true, true);
            return prefabs[path] = p;
        }

        /// <summary>Creates objects as a scene load or a prefab does: their serialized fields are filled,
        /// then (for a scene) Awake and OnEnable run once all of them stand.</summary>
        static List<GameObject> Build(Action make, bool asset, bool fill)
        {
            var outerBuilt = built;
            var outerFill = toFill;
            bool outerAsset = buildingAsset;
            var mine = built = new List<GameObject>();
            var mineFill = toFill = fill ? new List<GameObject>() : null;
            buildingAsset = asset;
            try { make(); }
            finally
            {
                built = outerBuilt; toFill = outerFill; buildingAsset = outerAsset;
            }
            if (mineFill != null)
            {
                List<GameObject> scope = asset ? mine : SceneObjects().ToList();
                bool wasAsset = buildingAsset;
                buildingAsset = true;
                foreach (GameObject go in mineFill)
                    foreach (Component c in go.components.ToList()) Fill(c, c.GetType(), scope, 0);
                buildingAsset = wasAsset;
            }
            if (outerBuilt != null) outerBuilt.AddRange(mine);
            else if (!asset) foreach (GameObject go in mine) if (!go.destroyed) Activate(go);
            return mine;
        }

        // ---- object registry and lifecycle ----

        internal static void Register(GameObject go)
        {
            go.inScene = !buildingAsset;
            if (go.inScene) objects.Add(go);
            built?.Add(go);
            toFill?.Add(go);
        }

        internal static IEnumerable<GameObject> SceneObjects() => objects.Where(o => !o.destroyed);

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            foreach (GameObject go in SceneObjects().ToList())
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go.components.ToList())
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        internal static void ComponentAdded(Component c)
        {
            if (!c.gameObject.inScene) return;
            if (c is MonoBehaviour mb) behaviours.Add(mb);
            if (c is ITicker) tickers.Add(c);
            if (built == null && c is Behaviour b && c.gameObject.activeInHierarchy) Awaken(b);
        }

        static void Awaken(Behaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (b.enabled && !b.enabledCalled && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                b.enabledCalled = true;
                Send(b, "OnEnable");
            }
        }

        internal static void ActiveChanged(GameObject go, bool was)
        {
            if (!go.inScene || built != null || go.destroyed) return;
            bool now = go.activeInHierarchy;
            if (!was && now) Activate(go);
            else if (was && !now) Deactivate(go);
        }

        static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy || !go.inScene) return;
            foreach (Component c in go.components.ToList())
                if (c is Behaviour b && !b.destroyed && go.activeInHierarchy) Awaken(b);
            foreach (Transform child in go.transform.children.ToList()) Activate(child.gameObject);
        }

        static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToList())
            {
                if (c is Behaviour b && b.enabledCalled)
                {
                    b.enabledCalled = false;
                    Send(b, "OnDisable");
                }
                if (c is MonoBehaviour mb) Coroutines.Stop(mb, r => true);
            }
            foreach (Transform child in go.transform.children.ToList()) Deactivate(child.gameObject);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!b.gameObject.inScene || built != null || !b.awoken || b.destroyed) return;
            if (b.enabled) Awaken(b);
            else if (b.enabledCalled)
            {
                b.enabledCalled = false;
                Send(b, "OnDisable");
            }
        }

        internal static void ScheduleDestroy(Object obj, float at)
        {
            if (!destroys.Any(d => ReferenceEquals(d.obj, obj))) destroys.Add((obj, at));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy && go.inScene) Deactivate(go);
                SendDestroy(go);
                Forget(go);
                go.transform.parentRef?.children.Remove(go.transform);
            }
            else if (obj is Component c)
            {
                // Destroying a Transform here destroys its whole GameObject. Unity instead logs an
                // error that a Transform component cannot be destroyed and leaves the object as it
                // is.
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                if (c is Behaviour b && b.enabledCalled) { b.enabledCalled = false; Send(b, "OnDisable"); }
                if (c is Behaviour ab && ab.awoken) Send(c, "OnDestroy");
                Forget(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void SendDestroy(GameObject go)
        {
            foreach (Component c in go.components.ToList())
                if (c is Behaviour b && b.awoken && !c.destroyed) Send(c, "OnDestroy");
            foreach (Transform child in go.transform.children.ToList()) SendDestroy(child.gameObject);
        }

        static void Forget(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToList()) Forget(child.gameObject);
            foreach (Component c in go.components) Forget(c);
            go.destroyed = true;
            objects.Remove(go);
        }

        static void Forget(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour mb)
            {
                behaviours.Remove(mb);
                Coroutines.Stop(mb, r => true);
                Invokes.Cancel(mb, null);
            }
            tickers.Remove(c);
        }

        // ---- messages ----

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType)
                m = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1)
                    .OrderByDescending(x => x.GetParameters().Length).FirstOrDefault();
            return methods[(type, name)] = m;
        }

        /// <summary>Sends a message by name, as Unity does: private methods count; an exception is logged, not thrown.</summary>
        internal static bool Send(Component c, string name, object arg = null)
        {
            MethodInfo m = FindMethod(c.GetType(), name);
            if (m == null) return false;
            object result = Invoke(c, m, arg);
            // Any message method that returns an IEnumerator runs as a coroutine here, including
            // Awake, OnEnable and Update. Unity runs Start that way but reports an error for an
            // Awake or Update written as a coroutine.
            if (result is IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
            return true;
        }

        internal static object Call(Component c, string name)
        {
            MethodInfo m = FindMethod(c.GetType(), name);
            if (m == null)
            {
                Debug.LogError($"Trying to call '{name}' on {c.GetType().Name}: no such method.");
                return null;
            }
            return Invoke(c, m, null);
        }

        static object Invoke(Component c, MethodInfo m, object arg)
        {
            try { return m.Invoke(c, m.GetParameters().Length == 1 ? new[] { arg } : null); }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        // ---- serialized fields ----

        static bool IsEngineType(Type t) => t.Assembly == typeof(Object).Assembly;

        internal static bool IsSerialized(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsNotSerialized && !typeof(Delegate).IsAssignableFrom(f.FieldType) &&
            (f.IsPublic || f.IsDefined(typeof(SerializeField)) || IsEngineType(f.DeclaringType));

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (IsSerialized(f)) yield return f;
        }

        static bool IsSerializableClass(Type t) =>
            t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t) &&
            t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;

        static Type ListElement(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

        // Fills what Unity's loader would: arrays and lists empty, strings "", nested serializable classes created,
        // a field of a game script's type pointing at the scene's component of that type, other object fields a blank placeholder.
        static void Fill(object target, Type type, List<GameObject> scope, int depth)
        {
            // Filling of nested serializable classes stops past depth 7 here. Unity's serializer
            // goes down to a depth of 10 before it stops with a warning.
            if (depth > 7) return;
            foreach (FieldInfo f in SerializedFields(type))
            {
                if (IsEngineType(f.DeclaringType) || (target is Component c && leftNone.Contains((c, f.Name)))) continue;
                object v = f.GetValue(target);
                if (v == null || (v is Object o && o == null)) f.SetValue(target, v = Blank(f.FieldType, f.Name, scope, depth));
                if (v is IList list && !(v is Object))
                {
                    foreach (object item in list)
                        if (item != null && IsSerializableClass(item.GetType())) Fill(item, item.GetType(), scope, depth + 1);
                }
                else if (v != null && IsSerializableClass(v.GetType())) Fill(v, v.GetType(), scope, depth + 1);
            }
        }

        static object Blank(Type t, string name, List<GameObject> scope, int depth)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (ListElement(t) != null) return Activator.CreateInstance(t);
            // Every object holds a Transform, so no pick would be the scene's: a Transform field stays unset.
            if (typeof(Transform).IsAssignableFrom(t)) return null;
            // Unity leaves an object field that the scene asset did not assign as None. Here,
            // unless LeaveNone named the field, a field of a game script's component type gets the
            // first such component found in scope, and any other object field gets a new
            // placeholder. Placeholders are made while buildingAsset is set, so they stay out of
            // the scene, get no Awake and are not found by FindObjects.
            if (typeof(Component).IsAssignableFrom(t))
            {
                // Unity never points a field at another object's component: an engine type gets a placeholder of its own.
                if (!IsEngineType(t))
                    foreach (GameObject go in scope)
                    {
                        Component c = go.components.FirstOrDefault(x => !x.destroyed && t.IsInstanceOfType(x));
                        if (c != null) return c;
                    }
                return t.IsAbstract ? null : new GameObject(name).AddComponent(t);
            }
            if (t == typeof(GameObject)) return new GameObject(name);
            if (typeof(Object).IsAssignableFrom(t) && !t.IsAbstract)
            {
                var o = (Object)Activator.CreateInstance(t, true);
                o.name = name;
                return o;
            }
            return IsSerializableClass(t) ? Activator.CreateInstance(t, true) : null;
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation, bool worldPositionStays = true)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, original.GetType(), new Dictionary<Object, Object>(), 0);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject root = null;
            Build(() =>
            {
                root = CopyTree(src, map);
                foreach (var pair in map.ToList())
                    if (pair.Key is Component c) CopyFields(c, pair.Value, c.GetType(), map, 0);
                root.name = src.name + "(Clone)";
                root.transform.position = src.transform.position;
                root.transform.rotation = src.transform.rotation;
                if (parent != null) root.transform.SetParent(parent, worldPositionStays);
                if (position.HasValue) root.transform.position = position.Value;
                if (rotation.HasValue) root.transform.rotation = rotation.Value;
            }, false, false);
            return map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes)
            {
                tag = src.tag,
                layer = src.layer
            };
            go.SetActive(src.activeSelf);
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (Component c in src.components.Where(c => !(c is Transform) && !c.destroyed))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                ComponentAdded(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.transform.children)
                CopyTree(child.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }

        static void CopyFields(object src, object dst, Type type, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in SerializedFields(type))
            {
                object v = CopyValue(f.GetValue(src), map, depth);
                if (v != Skip) f.SetValue(dst, v);
            }
        }

        static readonly object Skip = new object();

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object m) ? m : o;
                case string _: return v;
                case Delegate _: return Skip;
                case Array a:
                {
                    Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++)
                    {
                        object e = CopyValue(a.GetValue(i), map, depth);
                        copy.SetValue(e == Skip ? null : e, i);
                    }
                    return copy;
                }
            }
            Type t = v.GetType();
            if (t.IsValueType) return v;
            if (ListElement(t) != null)
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)v)
                {
                    object e = CopyValue(item, map, depth);
                    copy.Add(e == Skip ? null : e);
                }
                return copy;
            }
            // Instantiate copies nested serializable classes only down to depth 7 here. Deeper
            // ones are skipped and keep whatever the new instance's constructor gave them, whereas
            // Unity's serialization limit is 10 levels.
            if (depth < 7 && IsSerializableClass(t))
            {
                object copy = Activator.CreateInstance(t, true);
                CopyFields(v, copy, t, map, depth + 1);
                return copy;
            }
            return Skip;
        }
    }

    /// <summary>A built-in component that the engine updates once a frame (after LateUpdate).</summary>
    internal interface ITicker
    {
        void Tick();
    }
}
