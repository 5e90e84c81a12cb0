// Stand-in for the Unity engine (namespace UnityEngine): the objects, life cycle, input, physics and
// services that the game's scripts call. It renders nothing; the host (example/) builds the scene
// and drives it one 0.02 s frame at a time through Engine and Input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The host's side of the engine: the scene's root objects, frames, coroutines and the
    /// animation events that animators schedule.
    /// </summary>
    public static class Engine
    {
        public const double FrameTime = 0.02;
        public static readonly List<GameObject> roots = new List<GameObject>();
        internal static long frame;
        internal static double now => frame * FrameTime;
        static bool running;
        static readonly List<Routine> routines = new List<Routine>();
        internal static readonly List<(Animator animator, string parameter, string message, double due)> events = new List<(Animator, string, string, double)>();

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public long frame;
            public double due;
        }

        /// <summary>Empties the scene and sets the clock, input and PlayerPrefs back to a fresh start.</summary>
        public static void Reset()
        {
            roots.Clear();
            routines.Clear();
            events.Clear();
            frame = 0;
            running = false;
            Input.EndFrame(true);
            PlayerPrefs.Reload();
            Application.quitRequested = false;
        }

        public static void Run(double seconds)
        {
            for (int i = 0; i < Math.Round(seconds / FrameTime) && !Application.quitRequested; i++)
            {
                Tick();
            }
        }

        /// <summary>
        /// One frame: the scene wakes on the first; then Start, FixedUpdate, Update, coroutines and
        /// due animation events.
        /// </summary>
        public static void Tick()
        {
            if (!running)
            {
                running = true;
                foreach (GameObject root in roots.ToArray())
                {
                    Refresh(root);
                }
            }
            frame++;
            List<MonoBehaviour> behaviours = All<MonoBehaviour>();
            foreach (MonoBehaviour b in behaviours.Where(b => !b.started && Live(b)))
            {
                b.started = true;
                Call(b, "Start");
            }
            foreach (MonoBehaviour b in behaviours.Where(Live))
            {
                // FixedUpdate runs exactly once per frame, just before Update; Unity runs it zero
                // or more times per frame on its own fixed timestep.
                Call(b, "FixedUpdate");
            }
            foreach (MonoBehaviour b in behaviours.Where(Live))
            {
                Call(b, "Update");
            }
            foreach (Routine r in routines.ToArray())
            {
                if (!Live(r.owner) || (frame >= r.frame && now >= r.due - 1e-9 && !Step(r)))
                {
                    routines.Remove(r);
                }
            }
            foreach (var e in events.ToArray())
            {
                if (e.animator == null)
                {
                    events.Remove(e);
                }
                else if (e.due <= now + 1e-9 && e.animator.gameObject.activeInHierarchy)
                {
                    events.Remove(e);
                    e.animator.Played(e.parameter);
                    foreach (MonoBehaviour b in e.animator.gameObject.components.OfType<MonoBehaviour>().ToArray())
                    {
                        Call(b, e.message);
                    }
                }
            }
            Input.EndFrame(false);
        }

        /// <summary>The components of type T on every object that is active in the hierarchy.</summary>
        internal static List<T> All<T>()
        {
            return roots.ToArray().SelectMany(Walk).SelectMany(g => g.components.OfType<T>()).ToList();
        }

        static IEnumerable<GameObject> Walk(GameObject go)
        {
            return go.activeSelf ? new[] { go }.Concat(go.transform.children.ToArray().SelectMany(c => Walk(c.gameObject))) : Enumerable.Empty<GameObject>();
        }

        static bool Live(MonoBehaviour b)
        {
            return b.Alive && b.gameObject.activeInHierarchy;
        }

        /// <summary>Awake and OnEnable for behaviours that became active, OnDisable for those that stopped.</summary>
        internal static void Refresh(GameObject go)
        {
            if (!running)
            {
                return;
            }
            bool active = go.activeInHierarchy;
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (active && !b.enabledCalled)
                {
                    if (!b.awoken)
                    {
                        b.awoken = true;
                        Call(b, "Awake");
                    }
                    b.enabledCalled = true;
                    Call(b, "OnEnable");
                }
                else if (!active && b.enabledCalled)
                {
                    b.enabledCalled = false;
                    Call(b, "OnDisable");
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                Refresh(child.gameObject);
            }
        }

        /// <summary>Calls a script's own method with no arguments, public or not; an exception is logged as the engine does.</summary>
        static void Call(MonoBehaviour b, string method)
        {
            MethodInfo m = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            try
            {
                m?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
            }
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            Routine r = new Routine { owner = owner, body = body };
            if (Step(r))
            {
                routines.Add(r);
            }
        }

        /// <summary>Runs a coroutine to its next yield: a WaitForSeconds waits game time, anything else a frame.</summary>
        static bool Step(Routine r)
        {
            if (!r.body.MoveNext())
            {
                return false;
            }
            r.frame = frame + 1;
            // Only WaitForSeconds waits game time; any other yielded value, a nested IEnumerator
            // included, waits one frame, where Unity would first run the nested routine to its
            // end.
            r.due = now + (r.body.Current is WaitForSeconds w ? w.seconds : 0);
            return true;
        }
    }

    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }
        internal virtual bool Alive => !destroyed;

        public static bool operator ==(Object a, Object b)
        {
            return a is null || !a.Alive ? b is null || !b.Alive : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return o != null;
        }

        public override bool Equals(object other)
        {
            return other is Object o && this == o;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>Takes a game object out of its parent at once; its children go with it. Twice is harmless.</summary>
        public static void Destroy(Object obj)
        {
            // Unlike Unity, which delays destruction until after the current Update loop and then
            // calls OnDisable and OnDestroy, no script callback runs here.
            if (obj is GameObject go && go.Alive)
            {
                if (go.transform.parent is null)
                {
                    Engine.roots.Remove(go);
                }
                else
                {
                    go.transform.parent.children.Remove(go.transform);
                }
            }
            if (!(obj is null))
            {
                obj.destroyed = true;
            }
        }

        /// <summary>Clones a game object with its components and children under parent.</summary>
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            // Only a GameObject can be cloned: a component passed as original leaves source null
            // and throws, while Unity clones that component's object and returns the matching
            // component.
            GameObject source = original as GameObject;
            GameObject copy = source.Clone(parent);
            if (worldPositionStays)
            {
                copy.transform.position = source.transform.position;
            }
            Engine.Refresh(copy);
            return copy as T;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        internal override bool Alive => !destroyed && (transform.parent is null || transform.parent.gameObject.Alive);
        public bool activeInHierarchy => Alive && activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.roots.Add(this);
        }

        public void SetActive(bool value)
        {
            if (activeSelf != value)
            {
                activeSelf = value;
                Engine.Refresh(this);
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            // Awake and OnEnable wait for the next Refresh (the first Tick, SetActive or a parent
            // change); Unity calls them inside AddComponent when the object is active.
            T c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        public Component GetComponentInChildren(Type type)
        {
            return components.FirstOrDefault(type.IsInstanceOfType) ?? transform.children.Select(c => c.gameObject.GetComponentInChildren(type)).FirstOrDefault(c => !(c is null));
        }

        internal GameObject Clone(Transform parent)
        {
            GameObject copy = new GameObject(name) { activeSelf = activeSelf };
            copy.transform.parent = parent;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.rotation = transform.rotation;
            foreach (Component c in components.Where(c => !(c is Transform)))
            {
                // Each field is copied shallowly, private ones included, so references to objects
                // inside the copied hierarchy still point at the original's objects; Unity copies
                // serialized fields only and redirects such references to the clone.
                Component k = c.Copy();
                k.gameObject = copy;
                if (k is MonoBehaviour m)
                {
                    m.awoken = m.enabledCalled = m.started = false;
                }
                copy.components.Add(k);
            }
            foreach (Transform child in transform.children.ToArray())
            {
                child.gameObject.Clone(copy.transform);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        internal override bool Alive => !destroyed && gameObject.Alive;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return (T)(object)GetComponentInChildren(typeof(T));
        }

        public Component GetComponentInChildren(Type type)
        {
            return gameObject.GetComponentInChildren(type);
        }

        internal Component Copy()
        {
            return (Component)MemberwiseClone();
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        public Vector3 localPosition;
        public Quaternion rotation;

        /// <summary>Moves the object under another parent, or to the scene's roots for null.</summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                if (parentTransform is null)
                {
                    Engine.roots.Remove(gameObject);
                }
                else
                {
                    parentTransform.children.Remove(this);
                }
                // localPosition is kept, so the world position shifts with the new parent; Unity's
                // parent setter keeps the world position.
                parentTransform = value;
                if (value is null)
                {
                    Engine.roots.Add(gameObject);
                }
                else
                {
                    value.children.Add(this);
                }
                Engine.Refresh(gameObject);
            }
        }

        public Vector3 position
        {
            // Adds up the parents' offsets only; the parents' rotation and scale, which Unity
            // applies, play no part.
            get => parent is null ? localPosition : parent.position + localPosition;
            set => localPosition = parent is null ? value : value - parent.position;
        }

        public int childCount => children.Count;
        public Vector3 eulerAngles => rotation.eulerAngles;

        /// <summary>Where the object looks: pitch (x) turns it down, yaw (y) to the right.</summary>
        public Vector3 forward
        {
            get
            {
                double pitch = eulerAngles.x * Math.PI / 180, yaw = eulerAngles.y * Math.PI / 180;
                return new Vector3((float)(Math.Cos(pitch) * Math.Sin(yaw)), (float)-Math.Sin(pitch), (float)(Math.Cos(pitch) * Math.Cos(yaw)));
            }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, enabledCalled, started;

        public void StartCoroutine(IEnumerator routine)
        {
            Engine.StartCoroutine(this, routine);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// Holds the parameters; its clips are scene data: the host registers with On what message a
    /// parameter's value sends, and after how long.
    /// </summary>
    public class Animator : Component
    {
        public readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        readonly List<(string parameter, object value, double delay, string message)> clips = new List<(string, object, double, string)>();
        readonly HashSet<string> triggers = new HashSet<string>();

        public void On(string parameter, object value, double delay, string message)
        {
            clips.Add((parameter, value, delay, message));
        }

        public int GetInteger(string name)
        {
            return parameters.TryGetValue(name, out object v) ? (int)v : 0;
        }

        public void SetInteger(string name, int value)
        {
            Set(name, value);
        }

        public void SetBool(string name, bool value)
        {
            Set(name, value);
        }

        public void SetTrigger(string name)
        {
            triggers.Add(name);
            Set(name, true);
        }

        void Set(string name, object value)
        {
            parameters[name] = value;
            foreach (var clip in clips.Where(c => c.parameter == name && c.value.Equals(value)))
            {
                Engine.events.Add((this, name, clip.message, Engine.now + clip.delay));
            }
        }

        /// <summary>A trigger is used up when the clip that it started has played.</summary>
        internal void Played(string name)
        {
            if (triggers.Contains(name))
            {
                parameters[name] = false;
            }
        }
    }

    public class Camera : Component
    {
        public float orthographicSize = 5;

        /// <summary>
        /// The first camera on any active object, in root order; Unity gives the first enabled
        /// camera tagged MainCamera, or null.
        /// </summary>
        public static Camera main => Engine.All<Camera>().FirstOrDefault();

        /// <summary>Pixels to world units for an orthographic camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            // Unlike in Unity, the camera's rotation plays no part. With height 720 and size 5, a
            // pixel is 10/720 ≈ 0.0139 units.
            float unit = orthographicSize * 2 / Screen.height;
            return transform.position + new Vector3((p.x - Screen.width / 2f) * unit, (p.y - Screen.height / 2f) * unit, p.z);
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Vector3 size;
        public Bounds bounds => new Bounds(transform.position, size);
    }

    public class BoxCollider2D : Component
    {
        public Vector2 size;

        public bool OverlapPoint(Vector2 p)
        {
            // Tests an axis-aligned box about the position only, ignoring rotation, scale and
            // whether the object is active, all of which Unity takes into account.
            return Math.Abs(p.x - transform.position.x) <= size.x / 2 && Math.Abs(p.y - transform.position.y) <= size.y / 2;
        }
    }

    public class Collider : Component
    {
        public Vector3 size;
        public Bounds bounds => new Bounds(transform.position, size);
    }

    public class MeshCollider : Collider
    {
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction;
        }
    }

    public static class Physics
    {
        /// <summary>The nearest hit of the ray on the boxes of the active colliders.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            hit = default;
            float nearest = float.MaxValue;
            foreach (Collider c in Engine.All<Collider>())
            {
                Bounds b = c.bounds;
                // near starts at 0, so a ray whose origin lies inside a box hits it at the origin
                // itself, while Unity's Raycast does not report colliders that contain the origin.
                float near = 0, far = float.MaxValue;
                for (int i = 0; i < 3 && near <= far; i++)
                {
                    float o = ray.origin[i], d = ray.direction[i];
                    if (Math.Abs(d) < 1e-9f)
                    {
                        far = o < b.min[i] || o > b.max[i] ? -1 : far;
                        continue;
                    }
                    float t1 = (b.min[i] - o) / d, t2 = (b.max[i] - o) / d;
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near <= far && near < nearest)
                {
                    nearest = near;
                    hit = new RaycastHit { collider = c, point = ray.origin + ray.direction * near };
                }
            }
            return !(hit.collider is null);
        }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y) : this(x, y, 0)
        {
        }

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public float this[int i] => i == 0 ? x : i == 1 ? y : z;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float k) => new Vector3(a.x * k, a.y * k, a.z * k);
        public static bool operator ==(Vector3 a, Vector3 b) => (a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z) < 1e-10f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override bool Equals(object other) => other is Vector3 v && this == v;
        public override int GetHashCode() => (x, y, z).GetHashCode();
        public override string ToString() => FormattableString.Invariant($"({x:0.##}, {y:0.##}, {z:0.##})");
    }

    /// <summary>A rotation kept as Euler angles in [0, 360).</summary>
    public struct Quaternion
    {
        public Vector3 eulerAngles;

        public static Quaternion Euler(Vector3 euler)
        {
            return new Quaternion { eulerAngles = new Vector3(Wrap(euler.x), Wrap(euler.y), Wrap(euler.z)) };
        }

        static float Wrap(float angle)
        {
            return (angle % 360 + 360) % 360;
        }
    }

    public struct Bounds
    {
        public Vector3 center, size;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            this.size = size;
        }

        public Vector3 extents => size * 0.5f;
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;
    }

    public struct Color
    {
        public float r, g, b, a;
        public static Color blue => new Color { b = 1, a = 1 };
        public static Color white => new Color { r = 1, g = 1, b = 1, a = 1 };
        public override string ToString() => FormattableString.Invariant($"RGBA({r}, {g}, {b}, {a})");
    }

    public static class Mathf
    {
        public static float Sqrt(float f) => (float)Math.Sqrt(f);
        public static int FloorToInt(float f) => (int)Math.Floor(f);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        /// <summary>An int from min up to, not including, max.</summary>
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class Time
    {
        public static float time => (float)Engine.now;
        /// <summary>
        /// Game time, not wall-clock time as in Unity.
        /// </summary>
        public static float realtimeSinceStartup => (float)Engine.now;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1280 by 720 unless assigned; Unity reports the real window size and does not
        /// let these be set.
        /// </summary>
        public static int width = 1280, height = 720;
    }

    public enum KeyCode
    {
        Escape
    }

    public enum TouchPhase
    {
        Began, Moved, Stationary, Ended, Canceled
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position, deltaPosition;
        public TouchPhase phase;
    }

    /// <summary>Set by the host before a frame: a mouse release, a key press, fingers held across frames.</summary>
    public static class Input
    {
        static bool mouseUp;
        static KeyCode? key;
        static readonly List<Touch> fingers = new List<Touch>();
        public static Vector3 mousePosition { get; private set; }
        /// <summary>
        /// Ignored: every finger is reported whatever this holds.
        /// </summary>
        public static bool multiTouchEnabled { get; set; }
        public static int touchCount => fingers.Count;
        public static Touch[] touches => fingers.ToArray();

        public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;
        public static bool GetKeyDown(KeyCode k) => key == k;

        public static void Tap(float x, float y)
        {
            mouseUp = true;
            mousePosition = new Vector3(x, y, 0);
        }

        public static void PressKey(KeyCode k)
        {
            key = k;
        }

        public static void BeginTouch(int id, float x, float y)
        {
            fingers.Add(new Touch { fingerId = id, position = new Vector2(x, y), phase = TouchPhase.Began });
        }

        public static void MoveTouch(int id, float dx, float dy)
        {
            Change(id, t => { t.deltaPosition = new Vector2(dx, dy); t.position = new Vector2(t.position.x + dx, t.position.y + dy); t.phase = TouchPhase.Moved; return t; });
        }

        public static void EndTouch(int id)
        {
            Change(id, t => { t.phase = TouchPhase.Ended; return t; });
        }

        static void Change(int id, Func<Touch, Touch> change)
        {
            int i = fingers.FindIndex(t => t.fingerId == id);
            if (i >= 0)
            {
                fingers[i] = change(fingers[i]);
            }
        }

        /// <summary>After a frame: clicks and keys are used up, ended fingers lift, the rest hold still.</summary>
        internal static void EndFrame(bool all)
        {
            mouseUp = false;
            key = null;
            fingers.RemoveAll(t => all || t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
            for (int i = 0; i < fingers.Count; i++)
            {
                fingers[i] = new Touch { fingerId = fingers[i].fingerId, position = fingers[i].position, phase = TouchPhase.Stationary };
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        /// <summary>
        /// Writes to standard output like Log; Unity marks it as an error.
        /// </summary>
        public static void LogError(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        public static string persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "gun-simulator");
        public static bool quitRequested;

        public static void Quit()
        {
            Console.WriteLine("quit");
            // Only raises the flag, which Main's loop and Engine.Run check; Unity ends the player
            // instead.
            quitRequested = true;
        }

        public static void OpenURL(string url) => Console.WriteLine("open URL " + url);

        /// <summary>Writes a blank 1x1 PNG in place of the screen.</summary>
        public static void CaptureScreenshot(string filename)
        {
            Directory.CreateDirectory(persistentDataPath);
            // The file exists as soon as this returns; Unity writes it only after the frame has
            // rendered.
            File.WriteAllBytes(Path.Combine(persistentDataPath, filename), Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR42mP4//8/AAX+Av4zEpUUAAAAAElFTkSuQmCC"));
            Console.WriteLine("screenshot " + filename);
        }
    }

    /// <summary>Int preferences in a file under persistentDataPath, read again after a restart.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, int> values;
        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.txt");
        /// <summary>
        /// Read once, lazily; Reload drops any SetInt not yet written by Save, whereas Unity also
        /// saves on quit.
        /// </summary>
        static Dictionary<string, int> Values => values ??= File.Exists(FilePath) ? File.ReadAllLines(FilePath).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1])) : new Dictionary<string, int>();

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static int GetInt(string key) => Values.TryGetValue(key, out int v) ? v : 0;
        public static void SetInt(string key, int value) => Values[key] = value;

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, Values.Select(p => p.Key + "=" + p.Value));
        }

        internal static void Reload() => values = null;
    }

    /// <summary>Reads the Resources folder that the build copies beside the program.</summary>
    public static class Resources
    {
        public static Object Load(string path) => Load(path, typeof(TextAsset));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type type)
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            if (file is null)
            {
                return null;
            }
            // Any matching file becomes an instance of the asked type, filled only for a
            // TextAsset; Unity returns null when the asset is not of that type.
            Object asset = (Object)Activator.CreateInstance(type);
            asset.name = Path.GetFileNameWithoutExtension(file);
            if (asset is TextAsset text)
            {
                text.text = File.ReadAllText(file);
            }
            return asset;
        }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        /// <summary>
        /// Prints the clip's name; volumeScale is ignored and nothing is played.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale) => Console.WriteLine("sound " + (clip?.name ?? "none"));
    }
}
