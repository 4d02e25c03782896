// Stand-in of the Unity engine for this project: objects, components, the player loop on a game
// clock, coroutines and key input. Only what the scripts in src/ and the start in example/ call.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        public static T FindFirstObjectByType<T>() where T : Object => (T)Find(typeof(T)).FirstOrDefault();

        public static Object[] FindObjectsByType(System.Type type, FindObjectsSortMode sortMode) => Find(type).ToArray();

        static IEnumerable<Object> Find(System.Type type) =>
            Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).Where(type.IsInstanceOfType);

        /// <summary>Destroys a GameObject with its children at once.</summary>
        public static void Destroy(Object obj)
        {
            var root = ((GameObject)obj).transform;
            foreach (var o in Engine.objects.Where(o => o.transform.IsChildOf(root)).ToList())
            {
                o.destroyed = true;
                Engine.objects.Remove(o);
            }
        }

        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;
    }

    public enum FindObjectsSortMode { None }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept, destroyed;
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy =>
            !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) => activeSelf = value;

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>Adds a component; like Unity's loader, a null serialized List starts empty.</summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            foreach (var f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && f.FieldType.IsGenericType
                    && f.FieldType.GetGenericTypeDefinition() == typeof(List<>) && f.GetValue(component) == null)
                {
                    f.SetValue(component, System.Activator.CreateInstance(f.FieldType));
                }
            }
            components.Add(component);
            return component;
        }

        /// <summary>Calls the named method, private or not, on every MonoBehaviour of this object.</summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (var b in components.OfType<MonoBehaviour>().ToList())
            {
                Engine.Send(b, methodName, value);
            }
        }

        public static GameObject FindWithTag(string tag) => Engine.objects.FirstOrDefault(o => o.activeInHierarchy && o.tag == tag);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        public Transform parent;
        public Vector3 localPosition, eulerAngles, localScale = new Vector3(1, 1, 1);

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        /// <summary>The z axis turned by eulerAngles (pitch x, then yaw y).</summary>
        public Vector3 forward
        {
            get
            {
                float x = eulerAngles.x * System.MathF.PI / 180, y = eulerAngles.y * System.MathF.PI / 180;
                return new Vector3(System.MathF.Cos(x) * System.MathF.Sin(y), -System.MathF.Sin(x), System.MathF.Cos(x) * System.MathF.Cos(y));
            }
        }

        public bool IsChildOf(Transform other) => this == other || (parent != null && parent.IsChildOf(other));
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        internal bool started;
        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Runs the routine to its first yield at once; the loop resumes it after Update.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(coroutine);
            coroutine.Next();
            return coroutine;
        }

        public void StopCoroutine(IEnumerator routine) => Engine.coroutines.Find(c => c.routine == routine)?.Stop();
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        bool done;

        /// <summary>Called once a frame: goes on when its wait is over; stops with its object.</summary>
        internal void Resume()
        {
            if (done)
            {
                return;
            }
            if (!owner.gameObject.activeInHierarchy)
            {
                Stop();
            }
            else if (!(routine.Current is CustomYieldInstruction wait && wait.keepWaiting))
            {
                Next();
            }
        }

        internal void Next()
        {
            if (!routine.MoveNext())
            {
                Stop();
            }
        }

        internal void Stop()
        {
            done = true;
            Engine.coroutines.Remove(this);
        }
    }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public class WaitForSeconds : CustomYieldInstruction
    {
        readonly float end;
        public WaitForSeconds(float seconds) => end = Engine.time + seconds;
        public override bool keepWaiting => Engine.time < end;
    }

    /// <summary>The game clock is the only clock here, so real time is game time.</summary>
    public class WaitForSecondsRealtime : WaitForSeconds
    {
        public WaitForSecondsRealtime(float time) : base(time) { }
    }

    public class WaitUntil : CustomYieldInstruction
    {
        readonly System.Func<bool> predicate;
        public WaitUntil(System.Func<bool> predicate) => this.predicate = predicate;
        public override bool keepWaiting => !predicate();
    }

    public enum KeyCode { Space, E }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);

        /// <summary>Host side: down and up hold for the next frame only.</summary>
        public static void Press(KeyCode key)
        {
            held.Add(key);
            down.Add(key);
        }

        public static void Release(KeyCode key)
        {
            held.Remove(key);
            up.Add(key);
        }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
        }
    }

    /// <summary>
    /// Host side: the loaded objects and the player loop. Each frame is one fixed step of game time:
    /// Start for new behaviours, then FixedUpdate, Update and the coroutines.
    /// </summary>
    public static class Engine
    {
        public const float step = 0.02f;
        static int frame;
        public static float time => frame * step;
        public static bool quit;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<(System.Type, string), MethodInfo> methods = new Dictionary<(System.Type, string), MethodInfo>();

        /// <summary>Host side: empties the world and the clock, for a new start.</summary>
        public static void Reset()
        {
            objects.Clear();
            coroutines.Clear();
            frame = 0;
            quit = false;
        }

        /// <summary>Host side: runs the loop for that much game time, or until Application.Quit.</summary>
        public static void Run(float seconds)
        {
            for (int end = frame + (int)System.MathF.Round(seconds / step); frame < end && !quit;)
            {
                frame++;
                SceneManagement.SceneManager.LoadPending();
                var behaviours = objects.SelectMany(o => o.components).OfType<Behaviour>().ToList();
                foreach (var b in behaviours.Where(b => !b.started && b.isActiveAndEnabled))
                {
                    b.started = true;
                    Send(b, "Start", null);
                }
                foreach (var message in new[] { "FixedUpdate", "Update" })
                {
                    foreach (var b in behaviours.Where(b => b.started && b.isActiveAndEnabled))
                    {
                        Send(b, message, null);
                    }
                }
                foreach (var c in coroutines.ToList())
                {
                    c.Resume();
                }
                Input.EndFrame();
            }
        }

        /// <summary>Calls a message by name, private or not, as Unity does.</summary>
        internal static void Send(Component target, string message, object value)
        {
            var key = (target.GetType(), message);
            if (!methods.TryGetValue(key, out var method))
            {
                methods[key] = method = key.Item1.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            method?.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { value });
        }
    }

    /// <summary>Host side: sets a serialized field, private or not, as a scene file would.</summary>
    public static class SceneFile
    {
        public static T Set<T>(this T target, string field, object value) where T : Object
        {
            typeof(T).GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
            return target;
        }
    }
}
