// Stand-in for the Unity engine (UnityEngine): only the members that the project's code calls.
// Scenes and prefabs are not here: GameObject.Find makes a blank root when none has the name,
// Transform.Find/FindChild a blank child for each missing step of a path, and GetComponent<T> adds a
// T to an object that has none. EngineLoop.Frame advances the game clock by one frame: Start/Update
// of active behaviours, coroutines and DOTween tweens.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, Object has no == overload, so a destroyed object still compares unequal to
    /// null, and code that tests a destroyed reference for null sees it as live here.
    /// </summary>
    public class Object
    {
        public string name = string.Empty;
        internal bool destroyed;

        public static void Destroy(Object obj)
        {
            if (obj == null) return;
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            // Destruction is immediate here: the object, its components and its children are
            // marked, unregistered and unlinked at once, where Unity destroys them at the end of
            // the current frame.
            if (go != null && !go.destroyed) go.DestroyTree();
        }
    }

    public class GameObject : Object
    {
        /// <summary>Objects with no parent: the scene's roots.</summary>
        public static readonly List<GameObject> Roots = new List<GameObject>();

        private readonly List<Component> components = new List<Component>();
        private bool active = true;
        public readonly Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform(this);
            Roots.Add(this);
        }

        /// <summary>The scene's active root of that name; a blank one when the scene has none.</summary>
        public static GameObject Find(string name)
        {
            // Only scene roots are searched and a slash is not read as a path, while Unity's
            // GameObject.Find searches every active object in the hierarchy and follows paths.
            GameObject found = Roots.Find(g => g.name == name && g.activeSelf);
            return found ?? new GameObject(name);
        }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            active = value;
            if (!value) StopCoroutinesBelow(this);
        }

        private static void StopCoroutinesBelow(GameObject go)
        {
            foreach (Component c in go.components)
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null) mb.StopAllCoroutines();
            }
            for (int i = 0; i < go.transform.childCount; i++) StopCoroutinesBelow(go.transform.GetChild(i).gameObject);
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component c in components)
            {
                if (c is T) return (T)c;
            }
            return (T)Attach(typeof(T));
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)Attach(typeof(T));
        }

        public IEnumerable<Component> Components { get { return components; } }

        private Component Attach(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            c.name = name;
            components.Add(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null) EngineLoop.Register(mb);
            return c;
        }

        internal void DestroyTree()
        {
            destroyed = true;
            foreach (Component c in components)
            {
                c.destroyed = true;
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null) { mb.StopAllCoroutines(); EngineLoop.Unregister(mb); }
            }
            while (transform.childCount > 0) transform.GetChild(0).gameObject.DestroyTree();
            transform.parent = null;
            Roots.Remove(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class Coroutine
    {
        internal IEnumerator routine;
        internal float resumeAt;
        internal bool done;
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal bool started;

        /// <summary>
        /// The routine starts even on an inactive object, where Unity refuses to start a coroutine
        /// and logs an error.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine co = new Coroutine { routine = routine };
            coroutines.Add(co);
            EngineLoop.Step(co);
            return co;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in coroutines) co.done = true;
            coroutines.Clear();
        }
    }

    /// <summary>The engine's player loop.</summary>
    public static class EngineLoop
    {
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();

        /// <summary>Runs after each frame; DOTween's stand-in advances its tweens here.</summary>
        public static event Action<float> AfterFrame;

        internal static void Register(MonoBehaviour mb)
        {
            behaviours.Add(mb);
            // Awake runs as soon as the component is attached, even on an inactive object, where
            // Unity waits until the object becomes active.
            Invoke(mb, "Awake");
        }

        internal static void Unregister(MonoBehaviour mb)
        {
            behaviours.Remove(mb);
        }

        /// <summary>Advances the game clock by dt seconds and runs one frame.</summary>
        public static void Frame(float dt)
        {
            Time.time += dt;
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.enabled || !mb.gameObject.activeInHierarchy) continue;
                if (!mb.started)
                {
                    mb.started = true;
                    Invoke(mb, "Start");
                }
                Invoke(mb, "Update");
            }
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                foreach (Coroutine co in mb.coroutines.ToArray())
                {
                    if (!co.done && Time.time >= co.resumeAt) Step(co);
                }
                mb.coroutines.RemoveAll(c => c.done);
            }
            if (AfterFrame != null) AfterFrame(dt);
        }

        internal static void Step(Coroutine co)
        {
            bool more;
            try
            {
                more = co.routine.MoveNext();
            }
            catch (Exception e)
            {
                // as the engine does: the error is logged and the coroutine ends
                Console.Error.WriteLine(e);
                more = false;
            }
            if (!more)
            {
                co.done = true;
                return;
            }
            // Only WaitForSeconds is recognised: yielding a Coroutine, a nested IEnumerator or
            // anything else waits a single frame, whereas Unity waits for a nested routine to
            // finish.
            WaitForSeconds wait = co.routine.Current as WaitForSeconds;
            // the next frame, or after the time waited
            co.resumeAt = wait != null ? Time.time + wait.seconds : Time.time + 0.0001f;
        }

        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        private static void Invoke(MonoBehaviour mb, string method)
        {
            // looked up once a type, as the engine does: most behaviours have no Update
            MethodInfo m;
            if (!messages.TryGetValue((mb.GetType(), method), out m))
            {
                m = mb.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                messages[(mb.GetType(), method)] = m;
            }
            if (m != null) m.Invoke(mb, null);
        }
    }

    public class Transform : Component
    {
        private readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        internal Transform(GameObject go)
        {
            gameObject = go;
            name = go.name;
        }

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                if (parentTransform != null) parentTransform.children.Remove(this);
                else GameObject.Roots.Remove(gameObject);
                parentTransform = value;
                if (value != null) value.children.Add(this);
                else if (!gameObject.destroyed) GameObject.Roots.Add(gameObject);
            }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>World position: rotation and scale are not modelled.</summary>
        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string step in path.Split('/'))
            {
                Transform next = t.children.Find(c => c.gameObject.name == step);
                if (next == null)
                {
                    next = new GameObject(step).transform;
                    next.parent = t;
                }
                t = next;
            }
            return t;
        }

        public Transform FindChild(string path)
        {
            return Find(path);
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x; this.y = y; this.z = z;
        }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 operator *(float d, Vector3 a) { return a * d; }
        public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return a + (b - a) * Mathf.Clamp01(t);
        }

        public override string ToString()
        {
            return string.Format("({0:F2}, {1:F2}, {2:F2})", x, y, z);
        }
    }

    /// <summary>Kept as Euler angles: no rotation maths is needed here.</summary>
    public struct Quaternion
    {
        public Vector3 eulerAngles;

        public static Quaternion identity { get { return new Quaternion(); } }

        public static Quaternion Euler(Vector3 euler)
        {
            return new Quaternion { eulerAngles = euler };
        }

        public static Quaternion Euler(float x, float y, float z)
        {
            return Euler(new Vector3(x, y, z));
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r; this.g = g; this.b = b; this.a = a;
        }
    }

    public struct Color32
    {
        public byte r, g, b, a;

        public Color32(byte r, byte g, byte b, byte a)
        {
            this.r = r; this.g = g; this.b = b; this.a = a;
        }

        public static implicit operator Color(Color32 c)
        {
            return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
        }
    }

    public static class Mathf
    {
        public static float Clamp01(float v) { return v < 0 ? 0 : v > 1 ? 1 : v; }
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
        public static float InverseLerp(float a, float b, float v) { return a == b ? 0 : Clamp01((v - a) / (b - a)); }
    }

    public static class Time
    {
        public static float time;
    }

    public static class Random
    {
        /// <summary>
        /// The fixed seed gives the same Range sequence on every run; Unity's Random is not seeded
        /// with a fixed number by default.
        /// </summary>
        private static readonly System.Random rnd = new System.Random(7);

        public static int Range(int min, int max)
        {
            return rnd.Next(min, max);
        }
    }

    public class WaitForSeconds
    {
        public readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class Texture : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        /// <summary>Raised with the clip's name for every clip played: the host prints it.</summary>
        public static event Action<string> Played;

        public float volume = 1f;

        /// <summary>
        /// No sound is played and volumeScale is ignored, unlike Unity; the clip's name is only
        /// reported through Played.
        /// </summary>
        public void PlayOneShot(AudioClip one, float volumeScale)
        {
            if (one != null && Played != null) Played(one.name);
        }
    }

    public class Animation : Behaviour
    {
        public bool isPlaying;

        /// <summary>
        /// isPlaying is set but never cleared and Play always returns true, while Unity's isPlaying
        /// turns false when the animation ends and Play returns false when there is nothing to
        /// play.
        /// </summary>
        public bool Play()
        {
            isPlaying = true;
            return true;
        }
    }
}
