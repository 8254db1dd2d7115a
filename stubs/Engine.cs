// Stand-in for the Unity engine's frame loop, time, input, screen, scenes and saved preferences,
// written from what this game's scripts call: it is not the engine. Engine is the host's side: the
// scene list, a reset and one frame a call.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine {
    public static class Engine {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Object> doomed = new List<Object>();
        internal static List<(MonoBehaviour target, string method, double time)> invokes = new List<(MonoBehaviour, string, double)>();
        internal static double now, fixedNow;
        internal static bool inFixedStep;
        internal static string activeScene, pendingScene;
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static RenderTexture screen;

        public static void AddScene(string name, Action build) => scenes[name] = build;

        // A new run: no objects, time 0, no keys, the engine's settings as at a start.
        public static void Reset() {
            objects.Clear();
            doomed.Clear();
            invokes.Clear();
            now = fixedNow = 0;
            pendingScene = null;
            Random.generator = new System.Random(1);
            Input.Press(new KeyCode[0]);
            Input.Clear();
            Screen.fullScreen = Cursor.visible = true;
            QualitySettings.vSyncCount = 1;
            Application.targetFrameRate = -1;
            Application.Reset();
        }

        // Destroys everything and builds the scene again.
        public static void LoadScene(string name) {
            foreach (var root in objects.Where(g => !g.transform.parent).ToArray()) root.Kill();
            invokes.Clear();
            doomed.Clear();
            activeScene = name;
            scenes[name]();
        }

        static IEnumerable<MonoBehaviour> Behaviours(bool started) =>
            objects.ToArray().SelectMany(g => g.components.OfType<MonoBehaviour>().ToArray()).Where(b => b.on && b.started == started);

        // One frame of 1/60 s with these keys held.
        public static void Step(params KeyCode[] keys) {
            Input.Press(keys);
            now += 1.0 / 60;
            foreach (var behaviour in Behaviours(false)) {
                behaviour.started = true;
                behaviour.Call("Start");
            }
            inFixedStep = true;
            while (fixedNow + Time.fixedDeltaTime <= now + 1e-9) {
                fixedNow += Time.fixedDeltaTime;
                foreach (var behaviour in Behaviours(true)) behaviour.Call("FixedUpdate");
                Physics2D.Simulate(Time.fixedDeltaTime);
            }
            inFixedStep = false;
            foreach (var behaviour in Behaviours(true)) behaviour.Call("Update");
            foreach (var due in invokes.Where(i => i.time <= now + 1e-9).OrderBy(i => i.time).ToArray()) {
                invokes.Remove(due);
                if (due.target) due.target.Call(due.method);
            }
            var camera = Camera.main;
            screen ??= new RenderTexture(Screen.width, Screen.height, 24);
            if (camera)
                foreach (var behaviour in camera.gameObject.components.OfType<MonoBehaviour>().ToArray())
                    if (behaviour.on) behaviour.Call("OnRenderImage", screen, screen);
            while (doomed.Count > 0) {
                var obj = doomed[0];
                doomed.RemoveAt(0);
                obj.Kill();
            }
            if (pendingScene != null) {
                LoadScene(pendingScene);
                pendingScene = null;
            }
            Application.QuitIfAsked();
            Input.Clear();
        }

        // Fires OnEnable and OnDisable where a behaviour's enabled and active state has changed.
        internal static void Sync() {
            foreach (var go in objects.ToArray())
                foreach (var behaviour in go.components.OfType<MonoBehaviour>().ToArray())
                    behaviour.Turn(behaviour.enabled && go.activeInHierarchy);
        }
    }

    public static class Time {
        /// <summary>
        /// Stored but read by nothing here: time and deltaTime ignore it, unlike Unity, where both
        /// are scaled by timeScale.
        /// </summary>
        public static float timeScale = 1;

        // Inside a fixed step, time and deltaTime are the fixed step's, as in Unity.
        public static float time => (float)(Engine.inFixedStep ? Engine.fixedNow : Engine.now);
        public static float deltaTime => Engine.inFixedStep ? fixedDeltaTime : 1f / 60;
        public static float fixedTime => (float)Engine.fixedNow;
        /// <summary>
        /// Fixed at 0.02 and cannot be set, unlike Unity, where scripts may assign fixedDeltaTime.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;
        public static float unscaledTime => (float)Engine.now;
    }

    /// <summary>
    /// The members' numbers differ from Unity's KeyCode, where for example Space is 32 and A is 97,
    /// so only the names carry over.
    /// </summary>
    public enum KeyCode {
        None, Space, Return, Escape, Tab, UpArrow, DownArrow, LeftArrow, RightArrow,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }

    public static class Input {
        static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();

        internal static void Press(KeyCode[] keys) {
            var pressed = new HashSet<KeyCode>(keys);
            down = new HashSet<KeyCode>(pressed.Except(held));
            up = new HashSet<KeyCode>(held.Except(pressed));
            held = pressed;
        }

        internal static void Clear() {
            down.Clear();
            up.Clear();
        }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static bool anyKeyDown => down.Count > 0;

        // The letters of the keys that went down this frame.
        public static string inputString => string.Concat(down.Where(k => k >= KeyCode.A && k <= KeyCode.Z).Select(k => k.ToString().ToLowerInvariant()));

        // "Horizontal", the one axis this game uses: the arrows and A/D.
        public static float GetAxisRaw(string axisName) => (Held(KeyCode.RightArrow, KeyCode.D) ? 1 : 0) - (Held(KeyCode.LeftArrow, KeyCode.A) ? 1 : 0);
        /// <summary>
        /// Both GetAxisRaw and GetButton ignore the name they are given and read only the arrows
        /// and A/D. Unity looks the name up in the project's input settings.
        /// </summary>
        public static bool GetButton(string buttonName) => Held(KeyCode.RightArrow, KeyCode.D) || Held(KeyCode.LeftArrow, KeyCode.A);

        static bool Held(KeyCode key, KeyCode other) => held.Contains(key) || held.Contains(other);
    }

    public static class Screen {
        public static bool fullScreen = true;
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;

        public static void SetResolution(int width, int height, bool fullscreen) {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public static class Cursor {
        public static bool visible = true;
    }

    public static class QualitySettings {
        public static int vSyncCount = 1;
    }

    public static class Application {
        public static int targetFrameRate = -1;
        public static event Action quitting;
        static bool quitAsked;

        // Quits at the end of the frame.
        public static void Quit() => quitAsked = true;

        internal static void QuitIfAsked() {
            if (quitAsked) quitting?.Invoke();
            quitAsked = false;
        }

        internal static void Reset() {
            quitting = null;
            quitAsked = false;
        }
    }

    // Kept in a file in the working folder, written on every Set.
    public static class PlayerPrefs {
        const string FileName = "PlayerPrefs.txt";

        static Dictionary<string, string> Read() =>
            File.Exists(FileName) ? File.ReadAllLines(FileName).Select(l => l.Split('\t', 2)).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();

        static void Write(string key, string value) {
            var prefs = Read();
            prefs[key] = value;
            File.WriteAllLines(FileName, prefs.Select(p => p.Key + "\t" + p.Value));
        }

        public static bool HasKey(string key) => Read().ContainsKey(key);
        public static int GetInt(string key) => Read().TryGetValue(key, out var value) ? int.Parse(value, CultureInfo.InvariantCulture) : 0;
        public static void SetInt(string key, int value) => Write(key, value.ToString(CultureInfo.InvariantCulture));
        public static string GetString(string key) => Read().TryGetValue(key, out var value) ? value : "";
        public static void SetString(string key, string value) => Write(key, value);
        public static void DeleteAll() => File.Delete(FileName);
    }
}

namespace UnityEngine.SceneManagement {
    public struct Scene {
        public string name;
    }

    public static class SceneManager {
        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };
        // At the end of the frame.
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;
    }
}
