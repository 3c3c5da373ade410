// Stand-in for the Unity engine, which can't run here: only the members that the scripts in src/,
// the start in example/ and the tests call. It draws nothing and plays nothing; Engine runs the
// frames as the engine's player loop would, and Microphone hears a sound that the host hands it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Audio { }

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<MonoBehaviour> scripts = new(), fresh = new();
        static readonly List<(IEnumerator routine, float due)> routines = new();

        internal static void Add(MonoBehaviour script) => fresh.Add(script);

        public static void NewScene()
        {
            scripts.Clear();
            fresh.Clear();
            routines.Clear();
            Input.Clear();
            Microphone.Hear(null, 0);
            Time.time = 0;
            Application.isPlaying = true;
        }

        public static void Frame()
        {
            Time.time += Time.deltaTime;
            Input.NextFrame();
            var starting = fresh.ToArray();
            fresh.Clear();
            scripts.AddRange(starting);
            foreach (var script in starting) Safely(() => Call(script, "Start"));
            foreach (var script in scripts) Safely(() => Call(script, "Update"));
            var due = routines.FindAll(r => r.due <= Time.time);
            routines.RemoveAll(r => r.due <= Time.time);
            foreach (var r in due) Safely(() => Resume(r.routine));
        }

        internal static void StartCoroutine(MonoBehaviour script, string name) => Resume((IEnumerator)Call(script, name));

        static void Resume(IEnumerator routine)
        {
            // Every yield is cast to WaitForSeconds, so a yield of null throws here, while Unity
            // waits one frame for it.
            if (routine.MoveNext()) routines.Add((routine, Time.time + ((WaitForSeconds)routine.Current).seconds));
        }

        static object Call(MonoBehaviour script, string name) =>
            script.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(script, null);

        static void Safely(Action action)
        {
            try { action(); }
            catch (Exception e) { Debug.Log(e.GetBaseException()); }
        }
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
    }

    public class MonoBehaviour : Component
    {
        public void StartCoroutine(string methodName) => Engine.StartCoroutine(this, methodName);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class GameObject
    {
        public string name;
        public readonly Transform transform = new();
        public bool activeSelf { get; private set; } = true;
        readonly List<Component> components = new();

        public GameObject(string name) { this.name = name; }

        /// <summary>
        /// Only the flag changes in this stub, so scripts on an inactive object still get Update,
        /// unlike Unity, which stops calling it.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            if (component is MonoBehaviour script) Engine.Add(script);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    }

    public class Transform
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.Euler(0, 0, 0);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        Quaternion(System.Numerics.Quaternion q) { x = q.X; y = q.Y; z = q.Z; w = q.W; }

        public static Quaternion Euler(float x, float y, float z) =>
            new(System.Numerics.Quaternion.CreateFromYawPitchRoll(y * MathF.PI / 180, x * MathF.PI / 180, z * MathF.PI / 180));

        public static Quaternion Slerp(Quaternion a, Quaternion b, float t) =>
            new(System.Numerics.Quaternion.Slerp(new(a.x, a.y, a.z, a.w), new(b.x, b.y, b.z, b.w), t));
    }

    public static class Mathf
    {
        public static float Cos(float f) => MathF.Cos(f);
    }

    public static class Time
    {
        /// <summary>
        /// deltaTime is fixed at 1/30 here, and Time.time moves only when Engine.Frame runs; in
        /// Unity both follow the real frame timing.
        /// </summary>
        public static float time, deltaTime = 1f / 30;
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        static readonly HashSet<KeyCode> pressed = new(), down = new();

        public static void Press(KeyCode key) { lock (pressed) pressed.Add(key); }

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        internal static void Clear()
        {
            lock (pressed) pressed.Clear();
            down.Clear();
        }

        internal static void NextFrame()
        {
            down.Clear();
            lock (pressed) { down.UnionWith(pressed); pressed.Clear(); }
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
    }

    public static class Application
    {
        public static bool isPlaying = true;
        public static void Quit() => isPlaying = false;
    }

    public static class Microphone
    {
        static float[] sound;
        static int soundFrequency;
        static AudioClip clip;
        static float startTime;

        public static void Hear(float[] samples, int frequency) { sound = samples; soundFrequency = frequency; }

        public static string[] devices => sound == null ? new string[0] : new[] { "Microphone" };

        /// <summary>
        /// In this stub the clip stays silent while recording and gets its samples only at End;
        /// Unity fills the clip as it records.
        /// </summary>
        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            startTime = Time.time;
            return clip = new AudioClip(lengthSec * frequency, frequency);
        }

        public static void End(string deviceName)
        {
            for (int i = 0; i < clip.samples && i < (Time.time - startTime) * clip.frequency; i++)
            {
                int at = (int)Math.Round((startTime + (double)i / clip.frequency) * soundFrequency);
                clip.data[i] = at < sound.Length ? sound[at] : 0;
            }
        }
    }

    public class AudioClip
    {
        internal readonly float[] data;
        internal readonly int frequency;
        internal AudioClip(int samples, int frequency) { data = new float[samples]; this.frequency = frequency; }

        public int samples => data.Length;
        public int channels => 1;

        public void GetData(float[] buffer, int offsetSamples) =>
            Array.Copy(data, offsetSamples, buffer, 0, Math.Min(buffer.Length, data.Length - offsetSamples));
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        /// <summary>
        /// Play does nothing in this stub, while Unity plays the clip through the source.
        /// </summary>
        public void Play() { }
    }
}
