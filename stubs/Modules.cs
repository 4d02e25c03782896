// Stand-in of the Unity engine for this project: math, physics bodies, sound, animation and the
// small static services the scripts call. No physics, renderer or audio device is rebuilt.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    }

    [System.Flags]
    public enum RigidbodyConstraints { None = 0, FreezePositionY = 4 }

    public enum ForceMode { Impulse }

    /// <summary>Holds the body's state; nothing integrates it, the host names the outcomes.</summary>
    public class Rigidbody : Component
    {
        public RigidbodyConstraints constraints;
        public Vector3 linearVelocity, angularVelocity;
        public bool isKinematic;

        /// <summary>An impulse on a body of mass 1.</summary>
        public void AddForce(Vector3 force, ForceMode mode) => linearVelocity = linearVelocity + force;
    }

    public class Collider : Component { }

    public class Collision
    {
        public GameObject gameObject;
    }

    public class AudioClip : Object
    {
        public float length;
    }

    /// <summary>Its speaker is the console: Play writes the clip's name.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        float end = -1;
        public bool isPlaying => enabled && Engine.time < end;

        public void Play()
        {
            if (enabled && clip != null)
            {
                end = Engine.time + clip.length;
                System.Console.WriteLine("(sound) " + clip.name);
            }
        }

        public void Stop() => end = -1;
    }

    /// <summary>A clip's keyframes: at each time, a field of the animated object's components is set.</summary>
    public class AnimationClip : Object
    {
        public readonly List<(float time, string field, object value)> keys = new List<(float, string, object)>();
    }

    /// <summary>Its states are its clips, by name; while enabled it applies the playing clip's keys.</summary>
    public class Animator : Behaviour
    {
        public readonly List<AnimationClip> clips = new List<AnimationClip>();
        AnimationClip playing;
        float start;
        int next;

        public void Play(string stateName)
        {
            playing = clips.Find(c => c.name == stateName);
            start = Engine.time;
            next = 0;
        }

        void Update()
        {
            for (; playing != null && next < playing.keys.Count && playing.keys[next].time <= Engine.time - start; next++)
            {
                foreach (var c in gameObject.components)
                {
                    c.GetType().GetField(playing.keys[next].field)?.SetValue(c, playing.keys[next].value);
                }
            }
        }
    }

    public class Sprite : Object { }

    public static class Debug
    {
        public static void Log(object message) => System.Console.WriteLine(message);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static CursorLockMode lockState;
    }

    public static class Application
    {
        public static void Quit() => Engine.quit = true;
    }

    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class SerializeField : System.Attribute { }

    public class TextAreaAttribute : System.Attribute
    {
        public TextAreaAttribute(int minLines, int maxLines) { }
    }

    public class ContextMenu : System.Attribute
    {
        public ContextMenu(string itemName) { }
    }

    public class CreateAssetMenuAttribute : System.Attribute
    {
        public string fileName, menuName;
    }
}
