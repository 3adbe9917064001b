// Stand-in for the Unity engine (UnityEngine.dll): the object tree the simulator's scripts (Selnovia.Simulator) call
// -- objects, game objects found by name or "a/b" path and tag, components, Instantiate with its
// reference remapping, deferred Destroy, transforms, and the plain components (renderers, lights,
// cameras, sounds, animations, joints) as state holders. Nothing is drawn or played.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        int id = System.Threading.Interlocked.Increment(ref lastId);
        string objName = "";
        internal bool destroyed;

        public virtual string name { get { return objName; } set { objName = value; } }
        public int GetInstanceID() { return id; }
        /// <summary>A field by field copy with an instance id of its own.</summary>
        internal Object Clone() { var o = (Object)MemberwiseClone(); o.id = System.Threading.Interlocked.Increment(ref lastId); return o; }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        // A destroyed object compares equal to null, as in the engine.
        public static implicit operator bool(Object o) { return !(o is null) && !o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool an = !a, bn = !b;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        /// <summary>
        /// Equality here is by reference only, so a destroyed object's Equals(null) gives false,
        /// unlike Unity, where Equals follows the == operator and a destroyed object equals null.
        /// </summary>
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return id; }

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object o) { if (o) Engine.destroyQueue.Add(o); }
        /// <summary>Keeps the object's root alive when Application.LoadLevel clears the scene.</summary>
        public static void DontDestroyOnLoad(Object o)
        {
            GameObject go = o as GameObject ?? (o as Component)?.gameObject;
            if (go) go.transform.root.gameObject.keep = true;
        }

        /// <summary>Copies a game object (or a component's object) with its children into the scene; references
        /// between the copied objects are pointed at the copies, and the copies are woken.</summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            // Only game objects and components can be copied in this stub: any other original
            // fails the cast and throws, whereas Unity's Instantiate copies any object.
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = src.CopyTree(map, null);
            copy.name = src.name + "(Clone)";
            foreach (MonoBehaviour b in map.Values.OfType<MonoBehaviour>())
                foreach (FieldInfo f in b.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                    f.SetValue(b, Remap(f.GetValue(b), map));
            Engine.Root(copy, true);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (GameObject g in map.Keys.OfType<GameObject>().Select(k => (GameObject)map[k])) g.Wake();
            return original is Component ? map[original] : copy;
        }

        static object Remap(object v, Dictionary<Object, Object> map)
        {
            Object o = v as Object;
            if (!(o is null)) return map.TryGetValue(o, out Object c) ? c : o;
            Array a = v as Array;
            if (a == null || !typeof(Object).IsAssignableFrom(a.GetType().GetElementType())) return v;
            a = (Array)a.Clone();
            for (int i = 0; i < a.Length; i++) a.SetValue(Remap(a.GetValue(i), map), i);
            return a;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keep, rooted;
        bool isActive = true;
        /// <summary>
        /// A plain field that takes any string, unlike Unity, where setting a tag that is not
        /// defined in the tag list throws.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name) : this(name, true) { }
        GameObject(string name, bool inScene)
        {
            this.name = name;
            Attach(new Transform());
            Engine.Root(this, inScene);
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return (Transform)components[0]; } }

        /// <summary>Turning an object on wakes its scripts that have not woken yet.</summary>
        public bool active
        {
            get { return isActive; }
            set { isActive = value; if (value) Wake(); }
        }
        public void SetActiveRecursively(bool state)
        {
            active = state;
            foreach (Transform c in transform.children.ToArray()) c.gameObject.SetActiveRecursively(state);
        }

        internal bool InScene { get { return !destroyed && transform.root.gameObject.rooted; } }
        internal bool Live { get { return isActive && InScene; } }
        internal void Wake()
        {
            if (!Live) return;
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray())
                if (!b.awoken) { b.awoken = true; Engine.Send(b, "Awake"); }
        }

        internal T Attach<T>(T c) where T : Component
        {
            c.go = this;
            components.Add(c);
            if (c is Collider) Engine.colliders.Add(c as Collider);
            return c;
        }
        public Component AddComponent(Type type) { Component c = Attach((Component)Activator.CreateInstance(type)); Wake(); return c; }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && c); }
        public Component GetComponent(string type) { return components.FirstOrDefault(c => c.GetType().Name == type && c); }
        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
        /// <summary>Components of the type on this object and its descendants, of those that are active.</summary>
        public Component[] GetComponentsInChildren(Type type)
        {
            var found = new List<Component>();
            Collect(type, found);
            return found.ToArray();
        }
        void Collect(Type type, List<Component> found)
        {
            if (isActive) found.AddRange(components.Where(c => type.IsInstanceOfType(c) && c));
            // Children are searched even below an inactive object, so an active child of an
            // inactive parent is returned here, while Unity leaves out everything under an
            // inactive parent unless asked to include inactive objects.
            foreach (Transform c in transform.children) c.gameObject.Collect(type, found);
        }

        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Light light { get { return GetComponent<Light>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }

        /// <summary>Calls the named method on every script of this object.</summary>
        public void SendMessage(string method)
        {
            // A missing receiver is only written as a plain log line here, where Unity's default
            // option for SendMessage logs an error.
            if (!components.OfType<MonoBehaviour>().ToList().Select(b => Engine.Send(b, method)).ToList().Contains(true))
                Debug.Log("SendMessage " + method + " has no receiver on " + name);
        }

        /// <summary>An active object by name, or by a "parent/child" path starting at any object of that name.</summary>
        public static GameObject Find(string path)
        {
            string[] parts = path.Trim('/').Split('/');
            foreach (GameObject g in Engine.All())
            {
                if (g.name != parts[0]) continue;
                Transform t = g.transform;
                for (int i = 1; i < parts.Length && t != null; i++) t = t.Find(parts[i]);
                // Only the last object's own active flag is checked, so a path through an inactive
                // parent still returns its active child, which Unity's Find, returning only
                // objects active in the hierarchy, does not.
                if (t != null && t.gameObject.isActive) return t.gameObject;
            }
            return null;
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag that is not defined gives an empty array in this stub, unlike Unity, which
            // throws.
            return Engine.All().Where(g => g.isActive && g.tag == tag).ToArray();
        }

        internal GameObject CopyTree(Dictionary<Object, Object> map, Transform parent)
        {
            var g = new GameObject(name, false) { tag = tag, layer = layer, isActive = isActive };
            map[this] = g;
            Transform t = g.transform, src = transform;
            map[src] = t;
            t.localPosition = src.localPosition; t.localRotation = src.localRotation; t.localScale = src.localScale;
            if (parent != null) { t.parentT = parent; parent.children.Add(t); }
            foreach (Component c in components.Skip(1).Where(c => c)) map[c] = g.Attach(c.Copy());
            foreach (Transform c in src.children.Where(c => c)) c.gameObject.CopyTree(map, t);
            return g;
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public override string name { get { return go.name; } set { go.name = value; } }
        public Component GetComponent(Type type) { return go.GetComponent(type); }
        public Component GetComponent(string type) { return go.GetComponent(type); }
        public Rigidbody rigidbody { get { return go.rigidbody; } }
        public Collider collider { get { return go.collider; } }
        public Renderer renderer { get { return go.renderer; } }
        public Light light { get { return go.light; } }
        public Camera camera { get { return go.camera; } }
        public GUITexture guiTexture { get { return go.guiTexture; } }
        public AudioSource audio { get { return go.audio; } }
        public Animation animation { get { return go.animation; } }
        internal virtual Component Copy() { return (Component)Clone(); }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    /// <summary>Base of the scripts. A copy gets the public fields of the original, as the engine
    /// copies only what it saves.</summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        internal override Component Copy()
        {
            var c = (MonoBehaviour)Activator.CreateInstance(GetType(), true);
            foreach (FieldInfo f in GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) f.SetValue(c, f.GetValue(this));
            return c;
        }

        /// <summary>Runs the routine up to its first yield now, the rest once a frame after Update.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine { owner = this, routine = routine };
            co.Step();
            if (!co.done) Engine.coroutines.Add(co);
            return co;
        }
        /// <summary>Starts the script's own method of that name (no arguments) as a coroutine.</summary>
        public Coroutine StartCoroutine(string method)
        {
            MethodInfo m = Engine.Method(GetType(), method, 0);
            return StartCoroutine((IEnumerator)m.Invoke(this, null));
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        float resumeAt;

        internal bool Ready { get { return Time.time >= resumeAt - 1e-4f && !(routine.Current is Coroutine c && !c.done); } }
        internal void Step()
        {
            try { done = !routine.MoveNext(); }
            catch (Exception e) { done = true; Debug.Log(e); }
            if (!done && routine.Current is WaitForSeconds w) resumeAt = Time.time + w.seconds;
        }
    }

    public sealed class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Transform : Component
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        /// <summary>Reparenting keeps the world position and rotation.</summary>
        public Transform parent
        {
            get { return parentT; }
            set
            {
                Vector3 p = position; Quaternion r = rotation;
                if (parentT != null) parentT.children.Remove(this);
                parentT = value;
                if (value != null) value.children.Add(this);
                Engine.Root(go, value == null);
                position = p; rotation = r;
            }
        }
        public Transform root { get { return parentT == null ? this : parentT.root; } }
        /// <summary>A child by name or "a/b" path, active or not.</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string n in path.Split('/')) if ((t = t.children.FirstOrDefault(c => c.name == n && c.go)) == null) break;
            return t;
        }

        public Vector3 position
        {
            get { return parentT == null ? localPosition : parentT.TransformPoint(localPosition); }
            set { localPosition = parentT == null ? value : parentT.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return parentT == null ? localRotation : parentT.rotation * localRotation; }
            set { localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
        }
        public Vector3 lossyScale { get { return parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale); } }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
        public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }
        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale, l = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(l.x / s.x, l.y / s.y, l.z / s.z);
        }
        /// <summary>Turns about the object's own axes, z then x then y, by degrees.</summary>
        public void Rotate(float x, float y, float z) { localRotation = localRotation * Quaternion.Euler(x, y, z); }
        public void Rotate(Vector3 e) { Rotate(e.x, e.y, e.z); }
        /// <summary>Moves along the object's own axes.</summary>
        public void Translate(Vector3 v) { position += TransformDirection(v); }
    }

    public class Texture : Object
    {
        public virtual int width { get { return 1; } }
        public virtual int height { get { return 1; } }
    }

    /// <summary>Pixels in memory; a texture that could not be loaded is a blank (white) placeholder.</summary>
    public class Texture2D : Texture
    {
        readonly Color[] pixels;
        readonly int w, h;
        public Texture2D(int width, int height)
        {
            w = Math.Max(width, 1); h = Math.Max(height, 1);
            pixels = Enumerable.Repeat(Color.white, w * h).ToArray();
        }
        public override int width { get { return w; } }
        public override int height { get { return h; } }
        /// <summary>
        /// Coordinates outside the texture are always clamped to the edge, whereas Unity clamps or
        /// repeats them by the texture's wrap mode, which repeats by default.
        /// </summary>
        public Color GetPixel(int x, int y) { return pixels[Mathf.Min(Math.Max(y, 0), h - 1) * w + Mathf.Min(Math.Max(x, 0), w - 1)]; }
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < w && y < h) pixels[y * w + x] = c; }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader here, while Unity returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Shader shader;
        public Texture mainTexture;
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public void SetColor(string property, Color c) { colors[property] = c; }
        public Color GetColor(string property) { return colors.TryGetValue(property, out Color c) ? c : Color.white; }
        internal Material Copy() { var m = (Material)Clone(); m.colors = new Dictionary<string, Color>(colors); return m; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        /// <summary>
        /// material and sharedMaterial are one object here, so renderers given the same material
        /// through sharedMaterial all change together; Unity's material getter instead gives the
        /// renderer its own copy on first use.
        /// </summary>
        public Material sharedMaterial = new Material();
        /// <summary>The renderer's own material: after a copy, each renderer changes only its own.</summary>
        public Material material { get { return sharedMaterial; } set { sharedMaterial = value; } }
        internal override Component Copy() { var r = (Renderer)base.Copy(); r.sharedMaterial = sharedMaterial?.Copy(); return r; }
    }

    public class LineRenderer : Renderer
    {
        public float startWidth, endWidth;
        public Vector3[] positions = new Vector3[2];
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        public void SetPosition(int index, Vector3 p) { positions[index] = p; }
        internal override Component Copy() { var r = (LineRenderer)base.Copy(); r.positions = (Vector3[])positions.Clone(); return r; }
    }

    public class MeshFilter : Component { }

    public class Light : Behaviour
    {
        public float intensity = 1;
        public Color color = Color.white;
    }

    public class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5, fieldOfView = 60;

        /// <summary>The ray through a screen point (pixels, origin bottom left).</summary>
        public Ray ScreenPointToRay(Vector3 p)
        {
            float aspect = (float)Screen.width / Screen.height;
            float nx = p.x / Screen.width * 2 - 1, ny = p.y / Screen.height * 2 - 1;
            Transform t = transform;
            if (orthographic)
                return new Ray(t.position + t.right * (nx * orthographicSize * aspect) + t.up * (ny * orthographicSize), t.forward);
            float tan = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            return new Ray(t.position, t.forward + t.right * (nx * tan * aspect) + t.up * (ny * tan));
        }
        /// <summary>The screen point (pixels, origin bottom left) of a world point; z is its depth.</summary>
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 l = transform.InverseTransformDirection(p - transform.position);
            float aspect = (float)Screen.width / Screen.height, tan = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            float sx = orthographic ? orthographicSize * aspect : l.z * tan * aspect, sy = orthographic ? orthographicSize : l.z * tan;
            return new Vector3((l.x / sx + 1) / 2 * Screen.width, (l.y / sy + 1) / 2 * Screen.height, l.z);
        }
    }

    public class GUITexture : Behaviour
    {
        public Rect pixelInset;
        public Texture texture;
    }

    /// <summary>No sound here: it only knows whether it plays.</summary>
    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop, as no clip is ever played out; in Unity it turns false
        /// when a clip that does not loop ends.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class AnimationState
    {
        public float speed = 1;
    }

    public class Animation : Behaviour
    {
        Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        public string playing;
        /// <summary>
        /// Any clip name gets a state made on demand and Play always returns true, whereas Unity
        /// returns null for, and refuses to play, a clip the animation does not have.
        /// </summary>
        public AnimationState this[string clip] { get { return states.TryGetValue(clip, out AnimationState s) ? s : states[clip] = new AnimationState(); } }
        public bool Play(string clip) { playing = clip; return true; }
        internal override Component Copy()
        {
            var a = (Animation)base.Copy();
            a.states = states.ToDictionary(kv => kv.Key, kv => new AnimationState { speed = kv.Value.speed });
            return a;
        }
    }

    public struct JointMotor
    {
        public float targetVelocity;
    }

    /// <summary>Holds its motor; the object turns only as the scripts turn it.</summary>
    public class HingeJoint : Component
    {
        public JointMotor motor;
    }
}
