// Stand-in for the Unity engine (UnityEngine): Time, Input, KeyCode, Application, Screen, Debug,
// Resources, assets (Sprite, AudioClip), AudioSource, Animator, Canvas, WWW and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Time
    {
        internal static double timeD;
        public static float time => (float)timeD;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get; internal set; }
    }

    public enum KeyCode { None, A, B, C, D, Escape }

    public static class Input
    {
        public static bool GetKey(KeyCode key) => Host.keys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => Host.keys.Contains(key);
        public static bool GetKeyUp(KeyCode key) => Host.keys.Contains(key);
    }

    public static class Application
    {
        static string persistent;
        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');
        // Unity has no setter; the host sets a fresh folder (tests use one each).
        public static string persistentDataPath
        {
            get
            {
                string p = persistent ?? Path.Combine(dataPath, "persistent");
                Directory.CreateDirectory(p);
                return p;
            }
            set => persistent = value;
        }
        public static void Quit() => Host.Quit();
    }

    public static class Screen
    {
        public static bool fullScreen { get; set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
        public static void LogException(Exception exception) => Console.Error.WriteLine("Exception: " + exception);
    }

    // No art or sound ships: every load returns a blank asset named after its path (one per path and type).
    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> loaded = new();
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (!loaded.TryGetValue((path, systemTypeInstance), out var asset))
            {
                asset = typeof(AudioClip).IsAssignableFrom(systemTypeInstance) ? new AudioClip() : new Sprite();
                asset.name = path;
                loaded[(path, systemTypeInstance)] = asset;
            }
            return asset;
        }
    }

    public class Sprite : Object { }
    public class AudioClip : Object { }

    // Plain: plays no sound, only keeps the state the scripts set.
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = clip != null;
        public void Stop() => isPlaying = false;
        public void Pause() => isPlaying = false;
        // Not Unity API: the last clip given to PlayOneShot, kept so a host or test can read it.
        public AudioClip lastOneShot;
        public void PlayOneShot(AudioClip clip) => lastOneShot = clip;
    }

    public class Animator : Behaviour
    {
        // Not Unity API: the last state name given to Play, kept so a host or test can read it.
        public string lastPlayedState;
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) => lastPlayedState = stateName;
    }

    public sealed class Canvas : Behaviour { }

    // Reads local files at once: "jar:file://X!/Y" reads X/Y, "file://P" reads P.
    public class WWW
    {
        public WWW(string url)
        {
            string path = null;
            if (url.StartsWith("jar:file://"))
            {
                string rest = url.Substring("jar:file://".Length);
                int bang = rest.IndexOf('!');
                path = bang < 0 ? rest : rest.Substring(0, bang) + rest.Substring(bang + 1);
            }
            else if (url.StartsWith("file://")) path = url.Substring("file://".Length);

            if (path == null) error = "Unsupported URL: " + url;
            else if (!File.Exists(path)) error = "File not found: " + path;
            else bytes = File.ReadAllBytes(path);
            bytes ??= Array.Empty<byte>();
        }
        public byte[] bytes { get; }
        public string text => Encoding.UTF8.GetString(bytes);
        public string error { get; }
        public bool isDone => true;
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    // A running coroutine: a stack of enumerators (a yielded IEnumerator runs nested) and its wait.
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new();
        readonly List<Coroutine> waiters = new();
        internal bool finished;
        bool completed;
        int waitFrame;
        double waitUntil;
        Coroutine waitFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal bool Ready => waitFor == null && Time.frameCount > waitFrame && Time.timeD + 1e-6 >= waitUntil;

        internal void Stop()
        {
            finished = true;
            owner.m_Routines.Remove(this);
        }

        // Runs until the next yield that waits; a finished coroutine resumes those waiting for it.
        internal void Step()
        {
            waitFor = null;
            waitUntil = 0;
            while (stack.Count > 0)
            {
                if (finished) return;
                bool moved;
                try { moved = stack.Peek().MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Stop(); return; }
                if (!moved) { stack.Pop(); continue; }
                object y = stack.Peek().Current;
                waitFrame = Time.frameCount;
                switch (y)
                {
                    case IEnumerator nested: stack.Push(nested); continue;
                    case Coroutine c when c.completed: continue;
                    case Coroutine c: waitFor = c; c.waiters.Add(this); return;
                    case WaitForSeconds w: waitUntil = Time.timeD + w.seconds; return;
                    default: return;
                }
            }
            if (finished) return;
            completed = true;
            Stop();
            foreach (var w in waiters)
                if (!w.finished && w.waitFor == this) w.Step();
        }
    }
}
