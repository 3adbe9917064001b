// Stand-in for the Unity engine (UnityEngine.dll): the frame loop and the engine services the simulator's
// scripts (Selnovia.Simulator) call -- Time, Screen, Application, Input, GUI, Resources, Debug. Engine is the host's
// side, in place of the editor and the player: it builds nothing itself; a host makes the objects, sets
// their fields, presses keys and GUI buttons, and runs frames.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The host's handle on the stand-in. A frame: Start for new scripts, FixedUpdate, a physics step,
    /// mouse messages, Update, coroutines, LateUpdate, OnGUI, then deferred destroys, a requested level
    /// load (OnLevelWasLoaded) and a requested quit (OnApplicationQuit). Scripts of an object that is not
    /// active, or not in the scene, do not run; a script wakes (Awake) when its object is active in the
    /// scene, so a host sets fields on an inactive object and then turns it on.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Collider> colliders = new List<Collider>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static readonly List<KeyValuePair<GameObject, string>> mouse = new List<KeyValuePair<GameObject, string>>();
        static int levelToLoad = -1;
        static bool quitRequested;

        /// <summary>Seconds per frame (Time.deltaTime and the physics step).</summary>
        public static float Step = 0.02f;
        /// <summary>Builds the objects of a level after Application.LoadLevel has cleared the scene.</summary>
        public static Action<int> LevelLoader;
        /// <summary>Set once OnApplicationQuit has been sent.</summary>
        public static bool HasQuit { get; private set; }
        /// <summary>Texts of the labels, boxes, buttons, toggles and windows drawn in the last OnGUI pass.</summary>
        public static readonly List<string> Shown = new List<string>();

        /// <summary>Takes an object out of the scene to serve as a template for Instantiate.</summary>
        public static GameObject Prefab(GameObject g) { Root(g, false); return g; }
        internal static void Root(GameObject g, bool on)
        {
            if (on && !g.rooted) roots.Add(g); else if (!on) roots.Remove(g);
            g.rooted = on;
        }

        /// <summary>The next GUI.Button, Toggle or Toolbar entry drawn with this text (a texture's name for
        /// a texture button) is clicked, in the next frame only.</summary>
        public static void Click(string label) { GUI.clicks.Add(label); }
        /// <summary>The next GUI.TextField drawn after a label with this text returns the text.</summary>
        public static void Type(string label, string text) { GUI.typed[label] = text; }
        /// <summary>Holds a key (or a GetButton name) down until KeyUp.</summary>
        public static void KeyDown(string key) { if (Input.held.Add(key)) Input.down.Add(key); }
        public static void KeyUp(string key) { Input.held.Remove(key); }
        /// <summary>Presses a key for one frame.</summary>
        public static void Press(string key) { KeyDown(key); Input.release.Add(key); }
        public static void SetAxis(string axis, float value) { Input.axes[axis] = value; }
        /// <summary>Mouse button 0 goes down over the object at this screen point: it gets OnMouseDown.</summary>
        public static void MouseDown(GameObject target, Vector3 screen) { Input.mouseDown.Add(0); Mouse(target, screen, "OnMouseDown"); }
        /// <summary>Mouse button 0 comes up at this screen point: the object gets OnMouseUp.</summary>
        public static void MouseUp(GameObject target, Vector3 screen) { Mouse(target, screen, "OnMouseUp"); }
        /// <summary>The pointer moves to this screen point, the button held or not.</summary>
        public static void MouseMove(Vector3 screen) { Input.mousePosition = screen; }
        static void Mouse(GameObject target, Vector3 screen, string message)
        {
            Input.mousePosition = screen;
            mouse.Add(new KeyValuePair<GameObject, string>(target, message));
        }

        /// <summary>Empties the scene and the engine's state (for a fresh run in the same process).</summary>
        public static void Reset()
        {
            foreach (GameObject g in All().ToList()) g.destroyed = true;
            roots.Clear(); colliders.Clear(); destroyQueue.Clear(); coroutines.Clear(); mouse.Clear();
            Input.Clear(); Input.held.Clear(); GUI.clicks.Clear(); GUI.typed.Clear(); Physics.ignored.Clear(); Physics.contacts.Clear();
            Time.time = 0; levelToLoad = -1; quitRequested = HasQuit = false;
            Physics.gravity = new Vector3(0, -9.81f, 0);
        }

        public static void Run(int frames) { for (int i = 0; i < frames && !HasQuit; i++) Frame(); }

        public static void Frame()
        {
            Time.deltaTime = Step;
            Time.time += Step;
            foreach (MonoBehaviour b in Scripts()) Begin(b);
            Call("FixedUpdate");
            Physics.Step(Step);
            var clicks = mouse.ToList();
            mouse.Clear();
            foreach (var m in clicks) if (m.Key && m.Key.Live) SendAll(m.Key, m.Value, null);
            Call("Update");
            var running = coroutines;
            coroutines = new List<Coroutine>();
            foreach (Coroutine c in running)
            {
                if (c.owner && c.owner.gameObject.Live && c.Ready) c.Step();
                if (!c.done && c.owner) coroutines.Add(c);
            }
            Call("LateUpdate");
            Shown.Clear();
            foreach (MonoBehaviour b in Scripts()) { Begin(b); GUI.Reset(); Send(b, "OnGUI"); }
            foreach (Object o in destroyQueue.ToList()) Remove(o);
            destroyQueue.Clear();
            Input.Clear();
            GUI.clicks.Clear();
            if (levelToLoad >= 0) LoadLevel();
            if (quitRequested && !HasQuit) { Call("OnApplicationQuit"); HasQuit = true; }
        }

        internal static void RequestLevel(int level) { levelToLoad = level; }
        internal static void RequestQuit() { quitRequested = true; }

        static void LoadLevel()
        {
            int level = levelToLoad;
            levelToLoad = -1;
            foreach (GameObject g in roots.Where(g => !g.keep).ToList()) Remove(g);
            LevelLoader?.Invoke(level);
            foreach (MonoBehaviour b in Scripts()) Send(b, "OnLevelWasLoaded", level);
        }

        static void Remove(Object o)
        {
            if (o.destroyed) return;
            Component c = o as Component;
            if (c != null) { c.destroyed = true; c.gameObject.components.Remove(c); colliders.Remove(c as Collider); return; }
            GameObject g = (GameObject)o;
            Transform t = g.transform;
            if (t.parentT != null) t.parentT.children.Remove(t); else Root(g, false);
            foreach (Transform child in t.children.ToList()) Remove(child.gameObject);
            foreach (Component k in g.components) { k.destroyed = true; colliders.Remove(k as Collider); }
            g.destroyed = true;
        }

        /// <summary>Every object in the scene, parents before children.</summary>
        internal static IEnumerable<GameObject> All()
        {
            var stack = new Stack<GameObject>(roots.AsEnumerable().Reverse());
            while (stack.Count > 0)
            {
                GameObject g = stack.Pop();
                yield return g;
                for (int i = g.transform.children.Count - 1; i >= 0; i--) stack.Push(g.transform.children[i].gameObject);
            }
        }

        static List<MonoBehaviour> Scripts()
        {
            return All().Where(g => g.active).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabled && b.awoken).ToList();
        }
        // A script made during the frame (after the Start pass) gets its Start before its first update.
        static void Begin(MonoBehaviour b) { if (!b.started) { b.started = true; Send(b, "Start"); } }
        static void Call(string method) { foreach (MonoBehaviour b in Scripts()) if (!b.destroyed && b.gameObject.active) { Begin(b); Send(b, method); } }

        internal static void SendAll(GameObject g, string method, object arg)
        {
            foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList()) Send(b, method, arg);
        }

        /// <summary>Calls the script's method of that name (the most derived one, of any access) with no
        /// argument or the one given; false when it has none. An exception is logged, as the engine does.</summary>
        internal static bool Send(MonoBehaviour b, string method, object arg = null)
        {
            MethodInfo m = Method(b.GetType(), method, arg == null ? 0 : 1) ?? (arg == null ? null : Method(b.GetType(), method, 0));
            if (m == null) return false;
            try { m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.Log(e.InnerException); }
            return true;
        }

        internal static MethodInfo Method(Type type, string name, int args)
        {
            string key = type.FullName + ":" + name + ":" + args;
            if (methods.TryGetValue(key, out MethodInfo m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
            return methods[key] = m;
        }
    }

    public static class Time
    {
        public static float deltaTime, time;
    }

    public static class Screen
    {
        public static int width = 1024, height = 768;
        public static bool showCursor = true;
    }

    public static class Application
    {
        public static bool runInBackground;
        /// <summary>At the end of the frame the scene is cleared (but what DontDestroyOnLoad kept) and
        /// Engine.LevelLoader builds the level.</summary>
        public static void LoadLevel(int index) { Engine.RequestLevel(index); }
        /// <summary>At the end of the frame every script gets OnApplicationQuit and Engine.HasQuit is set.</summary>
        public static void Quit() { Engine.RequestQuit(); }
        /// <summary>No browser here: the address is written to the log.</summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
    }

    /// <summary>Keys, buttons, axes and the mouse as the host sets them through Engine.</summary>
    public static class Input
    {
        internal static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), release = new HashSet<string>();
        internal static readonly HashSet<int> mouseDown = new HashSet<int>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static Vector3 mousePosition { get; internal set; }
        public static bool GetKey(string key) { return held.Contains(key); }
        public static bool GetKeyDown(string key) { return down.Contains(key); }
        public static bool GetButton(string button) { return held.Contains(button); }
        public static float GetAxis(string axis) { return axes.TryGetValue(axis, out float v) ? v : 0; }
        public static bool GetMouseButtonDown(int button) { return mouseDown.Contains(button); }
        internal static void Clear()
        {
            foreach (string k in release.ToList()) Engine.KeyUp(k);
            release.Clear(); down.Clear(); mouseDown.Clear();
        }
    }

    public class GUIStyle { }

    /// <summary>Immediate-mode GUI with nothing drawn: controls return their values, and what the host
    /// clicked or typed through Engine.</summary>
    public static class GUI
    {
        internal static readonly HashSet<string> clicks = new HashSet<string>();
        internal static readonly Dictionary<string, string> typed = new Dictionary<string, string>();
        static string lastLabel = "";
        public static bool changed;
        public delegate void WindowFunction(int id);

        internal static void Reset() { changed = false; lastLabel = ""; }
        static void Show(string text) { lastLabel = text ?? ""; Engine.Shown.Add(lastLabel); }
        static bool Clicked(string text) { Show(text); if (!clicks.Remove(text ?? "")) return false; changed = true; return true; }

        public static bool Button(Rect r, string text) { return Clicked(text); }
        public static bool Button(Rect r, Texture image) { return Clicked(image ? image.name : ""); }
        public static void Label(Rect r, string text) { Show(text); }
        public static void Label(Rect r, string text, GUIStyle style) { Show(text); }
        public static void Box(Rect r, string text) { Show(text); }
        public static bool Toggle(Rect r, bool value, string text) { return Clicked(text) ? !value : value; }
        public static int Toolbar(Rect r, int selected, string[] texts)
        {
            int hit = -1;
            for (int i = 0; i < texts.Length; i++) if (Clicked(texts[i])) hit = i;
            return hit >= 0 ? hit : selected;
        }
        public static string TextField(Rect r, string text)
        {
            if (!typed.TryGetValue(lastLabel, out string t)) return text;
            typed.Remove(lastLabel);
            changed = true;
            return t;
        }
        /// <summary>Draws the window's contents at once.</summary>
        public static Rect Window(int id, Rect r, WindowFunction func, string title) { Show(title); func(id); return r; }
        public static void BeginGroup(Rect r) { }
        public static void EndGroup() { }
        public static Vector2 BeginScrollView(Rect position, Vector2 scroll, Rect view) { return scroll; }
        public static void EndScrollView() { }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        /// <summary>No assets here: every path gives the same blank texture of that name each time.</summary>
        public static Object Load(string path)
        {
            return loaded.TryGetValue(path, out Object o) ? o : loaded[path] = new Texture2D(1, 1) { name = path };
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }
}
