// A plain stand-in of the Unity engine (not Unity itself): the frame loop, coroutines, time, input,
// scenes and the small static services that the game's scripts call. Engine and SceneManager.scenes
// are the host's handles: run one frame, reset for a new run, list the scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        class Routine { public MonoBehaviour owner; public IEnumerator steps; public float wait; public int frame; }

        static List<Routine> routines = new List<Routine>();
        static List<Component> pending = new List<Component>();
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static bool building;
        static int frame;

        public static void Reset()
        {
            GameObject.all.Clear();
            routines.Clear();
            Input.held.Clear();
            Input.Advance();
            Input.Advance();
            Time.timeScale = 1;
            Application.quitting = false;
            SceneManager.loading = null;
        }

        // Calls a message (Awake, Start, Update, OnCollisionEnter2D...) by name, public or private.
        internal static void Call(Component c, string message, params object[] args)
        {
            var key = (c.GetType(), message);
            if (!methods.TryGetValue(key, out var m))
                methods[key] = m = key.Item1.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            m?.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        internal static void Wake(Component c)
        {
            if (building) pending.Add(c);
            else if (c.gameObject.activeInHierarchy) Call(c, "Awake");
        }

        internal static void Build(Action builder)
        {
            building = true;
            builder();
            building = false;
            var woken = pending.ToList();
            pending.Clear();
            woken.ForEach(Wake);
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator steps)
        {
            var r = new Routine { owner = owner, steps = steps, frame = frame };
            if (Step(r)) routines.Add(r);
        }

        static bool Step(Routine r)
        {
            if (!r.steps.MoveNext()) return false;
            r.wait = (r.steps.Current as WaitForSeconds)?.seconds ?? 0;
            return true;
        }

        public static void Frame(float dt)
        {
            frame++;
            Input.Advance();
            Time.deltaTime = dt * Time.timeScale;
            var behaviours = GameObject.all.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
            foreach (var b in behaviours)
                if (b.gameObject.activeInHierarchy && !b.started)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            foreach (var b in behaviours)
                if (b.gameObject.activeInHierarchy) Call(b, "Update");
            foreach (var r in routines.ToList())
            {
                if (r.owner.gameObject.destroyed) routines.Remove(r);
                if (r.frame == frame || !r.owner.gameObject.activeInHierarchy) continue;
                if (r.steps.Current is WaitForSeconds && (r.wait -= Time.deltaTime) > 1e-5f) continue;
                if (r.steps.Current is AsyncOperation op && !op.isDone) continue;
                if (!Step(r)) routines.Remove(r);
            }
            Physics2D.Step();
            foreach (var g in GameObject.all.Where(g => g.destroyed)) g.transform.parent?.children.Remove(g.transform);
            GameObject.all.RemoveAll(g => g.destroyed);
            if (SceneManager.loading is AsyncOperation load)
            {
                SceneManager.LoadScene(SceneManager.next);
                load.isDone = true;
            }
        }
    }

    public static class Time
    {
        public static float deltaTime, timeScale = 1;
    }

    public static class Input
    {
        public static Dictionary<string, float> held = new Dictionary<string, float>();
        static Dictionary<string, float> now = new Dictionary<string, float>(), before = now;

        internal static void Advance()
        {
            before = now;
            now = new Dictionary<string, float>(held);
        }

        /// <summary>
        /// Gives the held value at once, unlike Unity, whose GetAxis for keys eases toward it over
        /// several frames.
        /// </summary>
        public static float GetAxis(string axisName) => now.GetValueOrDefault(axisName);

        public static float GetAxisRaw(string axisName) => Math.Sign(GetAxis(axisName));

        public static bool GetButtonDown(string buttonName) => GetAxis(buttonName) != 0 && before.GetValueOrDefault(buttonName) == 0;
    }

    public static class Application
    {
        public static string dataPath = AppContext.BaseDirectory.TrimEnd('/');
        public static bool quitting;

        /// <summary>
        /// Only sets a flag that Example's loops check, unlike Unity, where Quit closes the running
        /// player.
        /// </summary>
        public static void Quit() => quitting = true;
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class AsyncOperation
    {
        public bool isDone;

        /// <summary>
        /// Only 0 or 1, unlike Unity, where progress rises while the scene loads.
        /// </summary>
        public float progress => isDone ? 1 : 0;
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        public static float value => (float)random.NextDouble();

        public static int Range(int min, int max) => random.Next(min, max);

        public static Vector3 onUnitSphere
        {
            get
            {
                var v = new Vector3(value - 0.5f, value - 0.5f, value - 0.5f);
                return v * (1 / MathF.Sqrt(v.x * v.x + v.y * v.y + v.z * v.z));
            }
        }
    }

    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);

        public static int Abs(int value) => Math.Abs(value);

        public static float Max(float a, float b) => Math.Max(a, b);
    }

    public static class JsonUtility
    {
        static JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);

        public static T FromJson<T>(string json)
        {
            try { return JsonSerializer.Deserialize<T>(json, options); }
            catch (JsonException e) { throw new ArgumentException(e.Message, e); }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;

        /// <summary>
        /// Only active root objects, kept ones included, unlike Unity, which lists inactive roots
        /// too and holds DontDestroyOnLoad objects in a scene of their own.
        /// </summary>
        public GameObject[] GetRootGameObjects() => GameObject.all.Where(g => g.transform.parent == null && g.activeInHierarchy).ToArray();
    }

    public static class SceneManager
    {
        public static List<(string name, Action build)> scenes = new List<(string, Action)>();
        internal static AsyncOperation loading;
        internal static int next;
        static string active;

        public static Scene GetActiveScene() => new Scene { name = active };

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            next = sceneBuildIndex;
            return loading = new AsyncOperation();
        }

        // Loads at once: every object not kept by DontDestroyOnLoad goes, the host builds the scene.
        public static void LoadScene(int sceneBuildIndex)
        {
            // Unlike Unity, which finishes LoadScene in the next frame, the old objects are gone
            // and the new scene's Awake calls have run when this returns.
            loading = null;
            foreach (var g in GameObject.all.Where(g => g.transform.parent == null && !g.kept).ToList()) Object.Destroy(g);
            GameObject.all.RemoveAll(g => g.destroyed);
            active = scenes[sceneBuildIndex].name;
            Engine.Build(scenes[sceneBuildIndex].build);
        }
    }
}
