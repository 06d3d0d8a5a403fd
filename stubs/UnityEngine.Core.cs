// Stand-in for the Unity engine (part): objects, components, messages, Instantiate, Destroy,
// coroutines, time, input, PlayerPrefs, Application, Screen, Debug, the attributes, and the host
// side (Host) that the example and the tests drive: one frame at a time, scene load and reset.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool m_Dead;
        string m_Name;
        public virtual string name { get => m_Name; set => m_Name = value; }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.m_Dead;
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || (IsNull(a) && IsNull(b));
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        public static void Destroy(Object obj, float t = 0f) => Host.s_Pending.Add((obj, Time.time + t));

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent = null) where T : Object
        {
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var root = CloneTree(source, map);
            foreach (var pair in map)
                if (pair.Key is Component c) CopyFields(c, pair.Value, map);
            root.name = source.name + "(Clone)";
            root.transform.SetParent(parent, false);
            root.transform.position = position;
            root.transform.rotation = rotation;
            root.SetActive(source.activeSelf);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(source.name, source.transform is RectTransform ? typeof(RectTransform) : null);
            clone.m_Active = false;
            clone.tag = source.tag;
            map[source] = clone;
            map[source.transform] = clone.transform;
            foreach (var c in source.m_Components.Where(c => !(c is Transform)))
                map[c] = clone.AddComponent(c.GetType());
            foreach (var child in source.transform.m_Children)
            {
                var childClone = CloneTree(child.gameObject, map);
                childClone.transform.SetParent(clone.transform, false);
                childClone.m_Active = child.gameObject.m_Active;
            }
            return clone;
        }

        // Serialized fields (public or [SerializeField]) are copied; references into the cloned
        // hierarchy point at the clones.
        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            for (var t = from.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly)
                        f.SetValue(to, Remap(f.GetValue(from), map));
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out var clone) ? clone : o;
            // Only generic lists are copied and remapped; arrays and other field values,
            // serializable classes included, stay shared with the original, whereas Unity's
            // Instantiate gives the clone its own copies with references into the cloned hierarchy
            // remapped.
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list) copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> m_Components = new List<Component>();
        internal bool m_Active = true;
        public string tag = "Untagged";
        public Transform transform { get; }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            m_Components.Add(transform);
            Host.s_Objects.Add(this);
            foreach (var type in components)
                if (type != null && type != typeof(RectTransform)) AddComponent(type);
        }

        public bool activeSelf => m_Active;
        public bool activeInHierarchy => !m_Dead && m_Active && (transform.m_Parent == null || transform.m_Parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (m_Active == value) return;
            bool was = activeInHierarchy;
            m_Active = value;
            if (was != activeInHierarchy) Host.Activate(this, !was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            m_Components.Add(c);
            if (activeInHierarchy && c is Behaviour b)
            {
                Host.Wake(b);
                if (b.m_Enabled) Host.Send(b, "OnEnable");
            }
            return c;
        }

        public T GetComponent<T>() => m_Components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy) return default;
            var own = GetComponent<T>();
            if (own != null) return own;
            foreach (var child in transform.m_Children)
            {
                var found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        [SerializeField] internal bool m_Enabled = true;
        internal bool m_Awake, m_Started;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (m_Awake && gameObject.activeInHierarchy) Host.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }

        public bool isActiveAndEnabled => m_Enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // The coroutine starts even when the object is inactive; Unity refuses to start one on
            // an inactive object and logs an error.
            var c = new Coroutine { m_Owner = this };
            c.m_Stack.Push(routine);
            Host.s_Routines.Add(c);
            Host.Step(c);
            return c;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            // Neither Awake nor OnEnable is sent here; Unity sends both during CreateInstance,
            // while this stub sends an asset's OnEnable only from Host.LoadScene.
            var asset = new T();
            Host.s_Assets.Add(asset);
            return asset;
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour m_Owner;
        internal Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Wait;
        internal int m_Phase, m_Frame;
        internal float m_Until;
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float m_Until;
        public WaitForSecondsRealtime(float seconds) { m_Until = Time.unscaledTime + seconds; }
        public override bool keepWaiting => Time.unscaledTime < m_Until;
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale = 1f;
    }

    public enum KeyCode { Space, I, M, R, S, Mouse0 }

    public static class Input
    {
        internal static HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        public static bool GetKeyDown(KeyCode key) => s_Down.Contains(key);
        public static bool GetButtonDown(string button) => button == "Fire1" && s_Down.Contains(KeyCode.Mouse0);
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> s_Values = new Dictionary<string, string>();
        static string s_Path;

        internal static void Load(string path)
        {
            s_Path = path ?? Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") ?? "playerprefs.txt";
            s_Values = File.Exists(s_Path)
                ? File.ReadAllLines(s_Path).Select(l => l.Split('=')).ToDictionary(p => Uri.UnescapeDataString(p[0]), p => Uri.UnescapeDataString(p[1]))
                : new Dictionary<string, string>();
        }

        static void Save() => File.WriteAllLines(s_Path, s_Values.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value)));

        /// <summary>
        /// Values are all kept as text, so GetInt also reads a numeric value stored with SetString;
        /// Unity keeps int and string entries apart and gives the default in that case.
        /// </summary>
        public static int GetInt(string key, int defaultValue = 0) => s_Values.TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => s_Values.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetInt(string key, int value) => SetString(key, value.ToString());
        /// <summary>
        /// Every change is written to the file at once; Unity keeps changes in memory until
        /// PlayerPrefs.Save or the app quits.
        /// </summary>
        public static void SetString(string key, string value) { s_Values[key] = value; Save(); }
        public static void DeleteAll() { s_Values.Clear(); Save(); }
    }

    public enum RuntimePlatform { OSXPlayer, IPhonePlayer, Android }

    public static class Application
    {
        /// <summary>
        /// Always Android, whatever machine runs the stub; Unity reports the platform it actually
        /// runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static string identifier { get; set; } = "";
        public static int targetFrameRate = -1;
        public static void OpenURL(string url) => Console.WriteLine("open " + url);
    }

    public struct Resolution { public int width, height; }
    public static class SleepTimeout { public const int NeverSleep = -1; }

    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;
        public static int sleepTimeout;
        public static Resolution currentResolution => new Resolution { width = width, height = height };
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogException(Exception e) => Console.Error.WriteLine(e);
        public static void DrawLine(Vector3 start, Vector3 end) { }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    public sealed class HideInInspector : Attribute { }
    public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    public sealed class TextAreaAttribute : Attribute { }
    public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    public sealed class ExecuteInEditMode : Attribute { }
    public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    public sealed class CreateAssetMenuAttribute : Attribute { public string fileName, menuName; public int order; }

    /// <summary>The host's side: what the Unity player does around the scripts.</summary>
    public static class Host
    {
        internal static List<GameObject> s_Objects = new List<GameObject>();
        internal static List<Coroutine> s_Routines = new List<Coroutine>();
        internal static List<(Object, float)> s_Pending = new List<(Object, float)>();
        internal static List<ScriptableObject> s_Assets = new List<ScriptableObject>();
        internal static HashSet<UI.Graphic> s_Dirty = new HashSet<UI.Graphic>();
        static int s_Phase;
        static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Forgets every object and starts again with the PlayerPrefs file at prefsPath
        /// (null: PLAYERPREFS_PATH, else playerprefs.txt).</summary>
        public static void Reset(string prefsPath = null)
        {
            foreach (var go in s_Objects) go.m_Dead = true;
            s_Objects.Clear(); s_Routines.Clear(); s_Pending.Clear(); s_Assets.Clear(); s_Dirty.Clear();
            Time.time = Time.unscaledTime = Time.deltaTime = 0;
            Time.frameCount = 0;
            Time.timeScale = 1;
            Screen.SetResolution(1080, 1920, true);
            Physics.s_Touching.Clear();
            Camera.s_Cameras.Clear();
            Social.Reset();
            Facebook.Unity.FB.IsInitialized = false;
            GoogleMobileAds.Api.RewardBasedVideoAd.Instance = new GoogleMobileAds.Api.RewardBasedVideoAd();
            PlayerPrefs.Load(prefsPath);
        }

        /// <summary>Loads a scene: the assets' OnEnable, then the root is activated.</summary>
        public static void LoadScene(GameObject root)
        {
            foreach (var asset in s_Assets) Send(asset, "OnEnable");
            root.SetActive(true);
        }

        /// <summary>Runs one frame of dt seconds (unscaled) with the given keys pressed in it.</summary>
        public static void Frame(float dt, params KeyCode[] keys)
        {
            Time.frameCount++;
            Time.unscaledTime += dt;
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            Input.s_Down = new HashSet<KeyCode>(keys);
            s_Phase++;
            var behaviours = ActiveBehaviours();
            foreach (var b in behaviours)
                if (!b.m_Started && b.isActiveAndEnabled) { b.m_Started = true; Send(b, "Start"); }
            // Host sends no FixedUpdate or LateUpdate, both of which Unity also calls in its
            // frames alongside Update.
            foreach (var b in behaviours)
                if (b.m_Started && b.isActiveAndEnabled) Send(b, "Update");
            Resume(false);
            Physics.SendTriggers();
            Resume(true);
            foreach (var g in s_Dirty.ToList()) if (g.isActiveAndEnabled) g.Rebuild();
            s_Dirty.Clear();
            foreach (var p in s_Pending.Where(p => p.Item2 <= Time.time).ToList())
            {
                s_Pending.Remove(p);
                DestroyNow(p.Item1);
            }
            Input.s_Down.Clear();
        }

        /// <summary>The app goes to the background and comes back.</summary>
        public static void Pause()
        {
            foreach (bool paused in new[] { true, false })
                foreach (var b in ActiveBehaviours()) Send(b, "OnApplicationPause", paused);
        }

        static List<Behaviour> ActiveBehaviours() =>
            s_Objects.Where(go => go.activeInHierarchy).SelectMany(go => go.m_Components.OfType<Behaviour>()).ToList();

        public static IEnumerable<GameObject> Objects => s_Objects.Where(go => !go.m_Dead);

        internal static void Wake(Behaviour b)
        {
            if (b.m_Awake) return;
            b.m_Awake = true;
            Send(b, "Awake");
        }

        internal static void Activate(GameObject root, bool active)
        {
            var list = new List<Behaviour>();
            Collect(root, list);
            if (active)
            {
                // Every Awake in the activated hierarchy runs before any OnEnable here; Unity
                // calls each script's OnEnable right after that script's own Awake.
                foreach (var b in list) if (b.gameObject.activeInHierarchy) Wake(b);
                foreach (var b in list) if (b.isActiveAndEnabled) Send(b, "OnEnable");
            }
            else
            {
                foreach (var b in list) if (b.m_Awake && b.m_Enabled) Send(b, "OnDisable");
                s_Routines.RemoveAll(r => list.Contains(r.m_Owner));
            }
        }

        static void Collect(GameObject go, List<Behaviour> list)
        {
            list.AddRange(go.m_Components.OfType<Behaviour>());
            foreach (var child in go.transform.m_Children.ToList())
                if (child.gameObject.m_Active) Collect(child.gameObject, list);
        }

        static void DestroyNow(Object obj)
        {
            if (!obj) return;
            // No OnDestroy is ever sent, unlike Unity; a destroyed component is only marked dead
            // and stays in its GameObject's component list, so GetComponent still returns it and,
            // if it is a behaviour, it keeps getting Update, where Unity would disable and remove
            // it.
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Activate(go, false);
                go.transform.m_Parent?.m_Children.Remove(go.transform);
                Kill(go);
            }
            else obj.m_Dead = true;
        }

        static void Kill(GameObject go)
        {
            go.m_Dead = true;
            s_Objects.Remove(go);
            s_Routines.RemoveAll(r => r.m_Owner.gameObject == go);
            foreach (var c in go.m_Components) c.m_Dead = true;
            foreach (var child in go.transform.m_Children) Kill(child.gameObject);
        }

        /// <summary>Sends a message found by name, public or not; an exception is logged.</summary>
        internal static void Send(object target, string message, params object[] args)
        {
            var type = target.GetType();
            if (!s_Methods.TryGetValue((type, message), out var method))
            {
                for (var t = type; method == null && t != null; t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length <= 1);
                s_Methods[(type, message)] = method;
            }
            if (method == null) return;
            try { method.Invoke(target, method.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal static void Step(Coroutine c)
        {
            try
            {
                while (c.m_Stack.Count > 0)
                {
                    var top = c.m_Stack.Peek();
                    if (!top.MoveNext()) { c.m_Stack.Pop(); continue; }
                    if (top.Current is IEnumerator nested && !(nested is CustomYieldInstruction)) { c.m_Stack.Push(nested); continue; }
                    c.m_Wait = top.Current;
                    c.m_Phase = s_Phase;
                    c.m_Frame = Time.frameCount;
                    if (c.m_Wait is WaitForSeconds w) c.m_Until = Time.time + w.m_Seconds;
                    return;
                }
            }
            catch (Exception e) { Debug.LogException(e); }
            s_Routines.Remove(c);
        }

        static void Resume(bool endOfFrame)
        {
            s_Phase++;
            foreach (var c in s_Routines.ToList())
            {
                if (!s_Routines.Contains(c)) continue;
                // A yielded Coroutine, like null or any other plain value, resumes on the next
                // frame here; Unity holds the caller until the yielded Coroutine has finished.
                bool ready = c.m_Phase < s_Phase && (c.m_Wait is WaitForEndOfFrame ? endOfFrame
                    : !endOfFrame && (c.m_Wait is CustomYieldInstruction y ? !y.keepWaiting
                        : c.m_Frame < Time.frameCount && (!(c.m_Wait is WaitForSeconds) || Time.time >= c.m_Until)));
                if (ready) Step(c);
            }
        }
    }
}
