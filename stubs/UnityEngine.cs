// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.SceneManagement and TextMeshPro):
// only what the game's scripts call, plus the few members a host needs to build a scene and run frames.
// Plain: no renderer, sound or device; 2D physics is axis-aligned boxes that report overlaps and never push.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            var clone = Clone(original, map);
            // References that point inside the prefab are pointed at the clone's own parts.
            foreach (var part in map.Values.OfType<Component>())
                for (var type = part.GetType(); type != typeof(Object); type = type.BaseType)
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (field.GetValue(part) is Object target && map.TryGetValue(target, out var own))
                            field.SetValue(part, own);
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            Engine.Awake(map.Values.OfType<GameObject>());
            return clone;
        }

        static GameObject Clone(GameObject original, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(original.name) { tag = original.tag, layer = original.layer, activeSelf = original.activeSelf };
            map[original] = clone;
            map[original.transform] = clone.transform;
            clone.transform.localPosition = original.transform.localPosition;
            clone.transform.rotation = original.transform.rotation;
            foreach (var part in original.GetComponents<Component>().Skip(1))
            {
                // MemberwiseClone copies every field, private and unserialized ones included, and
                // leaves lists and arrays shared with the prefab; Unity's Instantiate copies only
                // serialized fields and gives the clone its own lists.
                var copy = (Component)part.MemberwiseClone();
                clone.components.Add(copy);
                map[part] = copy;
            }
            foreach (var child in original.transform.children)
                Clone(child.gameObject, map).transform.parent = clone.transform;
            return clone;
        }

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj) => Engine.doomed.Add((GameObject)obj);

        public static T FindObjectOfType<T>() where T : Component => Engine.Live<T>().FirstOrDefault();
    }

    public class GameObject : Object
    {
        /// <summary>Every object of the current scene, children and prefabs included.</summary>
        public static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool destroyed;
        public string tag = "Untagged";
        public int layer;
        /// <summary>Set by the host on a prefab: it and its children are only cloned, never run.</summary>
        public bool prefab;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            AddComponent<Transform>();
            all.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy =>
            activeSelf && !destroyed && (transform.parent == null ? !prefab : transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// This only sets the flag. Unity also runs OnEnable or OnDisable here and calls Awake on
        /// an object's first activation; this stub does neither, so an object built inactive is
        /// never awakened.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        /// <summary>
        /// Unity calls Awake as soon as a MonoBehaviour is added to an active object; here the call
        /// itself awakes nothing, and only components added while a scene is built are awakened
        /// afterwards with the rest of it.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var part = new T { gameObject = this };
            components.Add(part);
            return part;
        }

        public static GameObject Find(string name) => all.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        /// <summary>What the host prints of it: a text, a sprite's name; null for nothing.</summary>
        public virtual string shown => null;
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
        public void StartCoroutine(IEnumerator routine) => Engine.Run(this, routine);

        internal void Send(string message, object[] args) =>
            GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);
    }

    public class ScriptableObject : Object { }

    public class CreateAssetMenuAttribute : Attribute { }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion rotation = Quaternion.identity;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Vector3 position
        {
            // The parent's position plus the local offset only: Unity also applies the parent's
            // rotation and scale, so a child of a rotated parent sits elsewhere there than in this
            // stub.
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }
    }

    /// <summary>The host's side of the engine: one call runs one frame.</summary>
    public static class Engine
    {
        class Routine
        {
            public MonoBehaviour owner;
            public int frame;
            public readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        }

        internal static readonly List<GameObject> doomed = new List<GameObject>();
        static readonly List<Routine> routines = new List<Routine>();
        internal static string nextScene;
        static int frameCount;

        public static void Frame()
        {
            LoadScene();
            foreach (var behaviour in Live<MonoBehaviour>().Where(b => !b.started))
            {
                behaviour.started = true;
                behaviour.Send("Start", null);
            }
            if (Time.timeScale > 0)
            {
                // FixedUpdate and the physics step run exactly once per frame here; Unity runs
                // them zero or more times per frame to keep a fixed time step.
                foreach (var behaviour in Live<MonoBehaviour>()) behaviour.Send("FixedUpdate", null);
                Physics2D.Step(Time.deltaTime);
            }
            foreach (var behaviour in Live<MonoBehaviour>()) behaviour.Send("Update", null);
            foreach (var routine in routines.Where(r => r.frame < frameCount && !r.owner.gameObject.destroyed).ToList())
                Step(routine);
            foreach (var gone in doomed.SelectMany(Tree).ToList())
            {
                gone.destroyed = true;
                GameObject.all.Remove(gone);
            }
            doomed.Clear();
            routines.RemoveAll(r => r.owner.gameObject.destroyed);
            LoadScene();
            Input.keysDown.Clear();
            Input.mouseDown = false;
            Time.realtimeSinceStartup += Time.fixedDeltaTime;
            frameCount++;
        }

        static IEnumerable<GameObject> Tree(GameObject root) =>
            root.transform.children.SelectMany(c => Tree(c.gameObject)).Prepend(root);

        /// <summary>The components of that type on the scene's active objects.</summary>
        internal static List<T> Live<T>() =>
            GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToList();

        internal static void Send(GameObject target, string message, params object[] args)
        {
            foreach (var behaviour in target.GetComponents<MonoBehaviour>()) behaviour.Send(message, args);
        }

        internal static void Awake(IEnumerable<GameObject> objects)
        {
            foreach (var target in objects.Where(g => g.activeInHierarchy).ToList()) Send(target, "Awake");
        }

        static void LoadScene()
        {
            if (nextScene == null) return;
            foreach (var old in GameObject.all) old.destroyed = true;
            GameObject.all.Clear();
            routines.Clear();
            doomed.Clear();
            SceneManagement.SceneManager.loaded = nextScene;
            nextScene = null;
            SceneManagement.SceneManager.builders[SceneManagement.SceneManager.loaded]();
            Awake(GameObject.all);
        }

        internal static void Run(MonoBehaviour owner, IEnumerator body)
        {
            var routine = new Routine { owner = owner, frame = frameCount };
            routine.stack.Push(body);
            routines.Add(routine);
            Step(routine);
        }

        /// <summary>Runs to the next plain yield; a yielded routine runs to its end before its caller goes on.</summary>
        static void Step(Routine routine)
        {
            while (routine.stack.Count > 0)
            {
                var top = routine.stack.Peek();
                if (!top.MoveNext()) routine.stack.Pop();
                else if (top.Current is IEnumerator nested) routine.stack.Push(nested);
                else return;
            }
            routines.Remove(routine);
        }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float end;
        public WaitForSecondsRealtime(float time) { end = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting => Time.realtimeSinceStartup < end;
    }

    public static class Time
    {
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1;
        /// <summary>
        /// Unity's deltaTime in Update is the measured length of the frame; here every frame lasts
        /// the fixed step scaled by timeScale, which is 0.02 at scale 1 and 0 when paused.
        /// </summary>
        public static float deltaTime => fixedDeltaTime * timeScale;
        public static float realtimeSinceStartup;
    }

    public enum KeyCode { Tab, Space }

    /// <summary>Set by the host before a frame; key and button presses last that frame.</summary>
    public static class Input
    {
        public static float horizontal;
        public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static bool mouseDown;
        public static Vector3 mousePosition;
        /// <summary>
        /// Returns the host's raw value at once, whereas Unity's keyboard Horizontal axis ramps
        /// toward ±1 and back over several frames.
        /// </summary>
        public static float GetAxis(string axisName) => axisName == "Horizontal" ? horizontal : 0;
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
    }

    public class Camera : Component
    {
        /// <summary>
        /// Unity's Camera.main is the first enabled camera tagged MainCamera; this stub takes the
        /// first live camera of any tag.
        /// </summary>
        public static Camera main => Object.FindObjectOfType<Camera>();
        /// <summary>One world unit is one screen unit, measured from the camera's position.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position) => position - transform.position;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public Vector2 position { get => transform.position; set => transform.position = value; }
        /// <summary>Mass 1: the velocity grows by the force times the frame time.</summary>
        public void AddForce(Vector2 force) => velocity = new Vector2(velocity.x + force.x * Time.fixedDeltaTime, velocity.y + force.y * Time.fixedDeltaTime);
    }

    public class Collider2D : Component { }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public class Collision2D
    {
        public GameObject gameObject;
    }

    public static class Physics2D
    {
        static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();
        static HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore) ignored.Add(Layers(layer1, layer2)); else ignored.Remove(Layers(layer1, layer2));
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask) =>
            Engine.Live<BoxCollider2D>().Where(c => (layerMask & 1 << c.gameObject.layer) != 0 && Distance(c, point) <= radius).ToArray<Collider2D>();

        static (int, int) Layers(int a, int b) => (Math.Min(a, b), Math.Max(a, b));

        static float Distance(BoxCollider2D box, Vector2 point)
        {
            Vector2 center = box.transform.position;
            float dx = Math.Max(0, Math.Abs(point.x - center.x) - box.size.x / 2), dy = Math.Max(0, Math.Abs(point.y - center.y) - box.size.y / 2);
            return (float)Math.Sqrt(dx * dx + dy * dy);
        }

        static bool Overlap(BoxCollider2D a, BoxCollider2D b)
        {
            Vector2 pa = a.transform.position, pb = b.transform.position;
            return Math.Abs(pa.x - pb.x) < (a.size.x + b.size.x) / 2 && Math.Abs(pa.y - pb.y) < (a.size.y + b.size.y) / 2;
        }

        /// <summary>Moves the bodies, then tells both sides of each pair that began to overlap.</summary>
        internal static void Step(float dt)
        {
            // Bodies move only by their own velocity, with no gravity, drag or push-back, whereas
            // a Unity Rigidbody2D is pulled down by gravity unless its gravity scale is zero.
            foreach (var body in Engine.Live<Rigidbody2D>())
                body.transform.position += body.velocity * dt;
            var colliders = Engine.Live<BoxCollider2D>();
            var now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    BoxCollider2D a = colliders[i], b = colliders[j];
                    if ((a.GetComponent<Rigidbody2D>() != null || b.GetComponent<Rigidbody2D>() != null)
                        && !ignored.Contains(Layers(a.gameObject.layer, b.gameObject.layer)) && Overlap(a, b))
                        now.Add((a, b));
                }
            var begun = now.Where(pair => !touching.Contains(pair)).ToList();
            touching = now;
            foreach (var (a, b) in begun)
            {
                Engine.Send(a.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = b.gameObject });
                Engine.Send(b.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = a.gameObject });
            }
        }
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public void Normalize()
        {
            var length = (float)Math.Sqrt(x * x + y * y);
            if (length > 0) { x /= length; y /= length; }
        }

        public static Vector2 operator *(Vector2 v, float d) => new Vector2(v.x * d, v.y * d);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    /// <summary>Plain: keeps the angle in degrees about one axis.</summary>
    public struct Quaternion
    {
        public float angle;
        public Vector3 axis;
        public static Quaternion identity => new Quaternion { axis = Vector3.forward };
        public static Quaternion AngleAxis(float angle, Vector3 axis) => new Quaternion { angle = angle, axis = axis };
    }

    public static class Mathf
    {
        public const float Rad2Deg = 57.29578f;
        public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);
    }

    public static class Random
    {
        static System.Random generator = new System.Random(1);
        public static void InitState(int seed) => generator = new System.Random(seed);
        /// <summary>The upper bound is excluded.</summary>
        public static int Range(int minInclusive, int maxExclusive) => generator.Next(minInclusive, maxExclusive);
        /// <summary>Both bounds are included.</summary>
        public static float Range(float min, float max) => min + (max - min) * generator.Next(16777217) / 16777216f;
    }

    /// <summary>Kept in memory for the life of the process.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetString(string key, string value) => values[key] = value;
        public static void DeleteAll() => values.Clear();
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public struct Color
    {
        public float r, g, b, a;
        public static Color red => new Color { r = 1, a = 1 };
    }

    /// <summary>Draws nothing.</summary>
    public static class Gizmos
    {
        public static Color color;
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    /// <summary>A blank named placeholder.</summary>
    public class Sprite : Object { }

    /// <summary>A blank named placeholder.</summary>
    public class AudioClip : Object { }

    /// <summary>Draws nothing; keeps its sprite and flips.</summary>
    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public bool flipX, flipY;
        public override string shown => sprite?.name + (flipX ? " flipX" : "") + (flipY ? " flipY" : "");
    }

    /// <summary>Plays nothing; keeps the last clip it was given.</summary>
    public class AudioSource : Component
    {
        public AudioClip lastPlayed;
        public void PlayOneShot(AudioClip clip) => lastPlayed = clip;

        /// <summary>Plays on an object of its own, kept until the scene changes.</summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            var source = new GameObject("One shot audio").AddComponent<AudioSource>();
            source.transform.position = position;
            source.PlayOneShot(clip);
        }
    }

    /// <summary>Animates nothing; keeps its parameters.</summary>
    public class Animator : Component
    {
        readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var value) && value;
        public void SetTrigger(string name) => parameters[name] = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Registered by the host: what builds each scene's objects.</summary>
        public static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        public static string loaded { get; internal set; }
        /// <summary>At the end of the frame the current scene's objects go and the named scene is built.</summary>
        public static void LoadScene(string sceneName) => Engine.nextScene = sceneName;
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
        public override string shown => text;
    }

    public class Image : Component
    {
        public Sprite sprite;
        public override string shown => sprite?.name;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text = "";
        public override string shown => text;
    }

    public class TMP_InputField : UnityEngine.Component
    {
        public string text = "";
        public override string shown => text;
    }
}
