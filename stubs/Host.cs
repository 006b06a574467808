// Stand-in for Unity: the player loop, scene loading and the static settings (Time, Application, Screen,
// Cursor, QualitySettings). Not the engine: a plain replacement so that the game's scripts run here.
// Host is the stand-in's own door for the program that plays Unity's part (example/): it registers
// scenes, builds assets and steps frames.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        public const float FrameTime = 1f / 60;
        internal const int DontDestroy = -1;
        internal static int hold, target, frame, lastScene;
        internal static double now, fixedTime;
        internal static int? pendingLoad;
        internal static Scene activeScene;
        internal static readonly List<GameObject> objects = new();
        internal static readonly List<Behaviour> behaviours = new();
        internal static readonly List<Coroutine> routines = new();
        internal static readonly List<(MonoBehaviour owner, string method, double at)> invokes = new();
        internal static readonly List<GameObject> destroyQueue = new();
        internal static readonly Dictionary<int, (string name, Action build)> scenes = new();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new();

        public static bool quit;
        public static readonly List<Exception> errors = new();

        // What a UI button wired to the action does, in the next frame's EventSystem Update.
        public static void Click(Action action) => EventSystem.clicks.Enqueue(action);

        public static void RegisterScene(int buildIndex, string name, Action build) => scenes[buildIndex] = (name, build);

        // Objects made inside build belong to no scene: prefabs, never updated, found or touched by physics.
        public static void BuildAssets(Action build)
        {
            var t = target;
            target = 0;
            build();
            target = t;
        }

        public static void Reset()
        {
            foreach (var go in objects.ToList()) DestroyNow(go);
            objects.Clear(); behaviours.Clear(); routines.Clear(); invokes.Clear(); destroyQueue.Clear(); errors.Clear();
            frame = 0; now = fixedTime = 0; pendingLoad = null; quit = false; target = 0;
            Time.timeScale = 1;
            Application.targetFrameRate = -1;
            AudioSettings.dspTime = 0;
            EventSystem.current = null;
            InputAction.Reset();
            EventSystem.clicks.Clear();
            Physics2D.touching.Clear();
        }

        public static void Step()
        {
            frame++;
            // Every frame lasts exactly FrameTime here, whatever Application.targetFrameRate or
            // QualitySettings.vSyncCount hold; Unity measures Time.unscaledDeltaTime from the real
            // time between frames.
            Time.unscaledDeltaTime = FrameTime;
            Time.deltaTime = FrameTime * Time.timeScale;
            AudioSettings.dspTime += FrameTime;
            RunStarts();
            for (fixedTime += Time.deltaTime; fixedTime >= Time.fixedDeltaTime - 1e-6; fixedTime -= Time.fixedDeltaTime)
            {
                Time.deltaTime = Time.fixedDeltaTime;
                Each<MonoBehaviour>(b => Call(b, "FixedUpdate"));
                Physics2D.Step();
            }
            Time.deltaTime = FrameTime * Time.timeScale;
            now += Time.deltaTime;
            Each<MonoBehaviour>(b => Call(b, "Update"));
            foreach (var c in routines.ToList())
                if (!c.dead && c.Ready && !c.Step()) c.dead = true;
            foreach (var i in invokes.ToList())
                if (i.at <= now && invokes.Remove(i) && !i.owner.destroyed) Call(i.owner, i.method);
            Each<Animator>(a => a.Advance(Time.deltaTime));
            EndOfFrame();
        }

        static void RunStarts()
        {
            for (bool any = true; any;)
            {
                any = false;
                foreach (var b in behaviours.ToList())
                    if (b.isActiveAndEnabled && !b.started && !b.destroyed)
                    {
                        b.started = any = true;
                        Call(b, "Start");
                    }
            }
        }

        static void Each<T>(Action<T> act) where T : Behaviour
        {
            foreach (var b in behaviours.ToList())
                if (b is T t && b.isActiveAndEnabled && b.started) act(t);
        }

        // Destroys, then a requested scene load.
        static void EndOfFrame()
        {
            while (destroyQueue.Count > 0 || pendingLoad != null)
            {
                while (destroyQueue.Count > 0)
                {
                    var go = destroyQueue[0];
                    destroyQueue.RemoveAt(0);
                    DestroyNow(go);
                }
                if (pendingLoad is int index)
                {
                    pendingLoad = null;
                    Load(index);
                }
            }
            objects.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            routines.RemoveAll(c => c.dead);
        }

        static void DestroyNow(GameObject go)
        {
            if (go.destroyed) return;
            foreach (var child in go.transform.children.ToList()) DestroyNow(child.gameObject);
            foreach (var c in go.components)
            {
                if (c is Behaviour b && b.isActiveAndEnabled)
                {
                    b.isActiveAndEnabled = false;
                    Call(b, "OnDisable");
                }
                c.destroyed = true;
                if (c is MonoBehaviour m) StopCoroutines(m);
            }
            go.destroyed = true;
            go.transform.parent?.children.Remove(go.transform);
        }

        // Every root object outside the don't-destroy scene goes, the builder runs, then Awake and OnEnable
        // for the whole new scene.
        static void Load(int index)
        {
            foreach (var go in objects.ToList())
                if (go.scene > 0 && go.transform.parent is null) DestroyNow(go);
            var (name, build) = scenes[index];
            activeScene = new Scene { name = name, buildIndex = index, handle = ++lastScene };
            target = activeScene.handle;
            hold++;
            build();
            hold--;
            foreach (var go in objects.ToList())
                if (go.scene == activeScene.handle && go.transform.parent is null) Refresh(go);
        }

        internal static void Refresh(GameObject go)
        {
            if (hold > 0 || go.destroyed) return;
            foreach (var c in go.components.ToList())
                if (c is Behaviour b) b.Sync();
            foreach (var child in go.transform.children.ToList()) Refresh(child.gameObject);
        }

        internal static void StopCoroutines(Behaviour owner)
        {
            foreach (var c in routines)
                if (c.owner == (object)owner) c.dead = true;
        }

        // Unity's messages: a method found by name, public or private; an exception is reported, not thrown.
        internal static void Call(Component c, string name, params object[] args)
        {
            var key = (c.GetType(), name);
            if (!methods.TryGetValue(key, out var m))
                methods[key] = m = key.Item1.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m == null) return;
            try
            {
                m.Invoke(c, m.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
            }
        }

        // To every script on the object.
        internal static void Send(GameObject go, string name, params object[] args)
        {
            foreach (var c in go.components.ToList())
                if (c is MonoBehaviour) Call(c, name, args);
        }

        internal static void Report(Exception e)
        {
            errors.Add(e);
            Console.Error.WriteLine(e);
        }
    }

    namespace SceneManagement
    {
        public struct Scene
        {
            public string name;
            public int buildIndex;
            internal int handle;
        }

        // Loads at the end of the frame.
        public static class SceneManager
        {
            public static void LoadScene(int sceneBuildIndex) => Host.pendingLoad = sceneBuildIndex;
            public static void LoadScene(string sceneName) => Host.pendingLoad = Host.scenes.First(s => s.Value.name == sceneName).Key;
            public static Scene GetActiveScene() => Host.activeScene;
            public static void MoveGameObjectToScene(GameObject go, Scene scene) => go.SetScene(scene.handle);
        }
    }

    public static class Time
    {
        public static float deltaTime, unscaledDeltaTime, timeScale = 1, fixedDeltaTime = 0.02f;
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
        /// <summary>
        /// This only sets Host.quit for the host to read, and the program goes on running; Unity's
        /// Application.Quit shuts the player down.
        /// </summary>
        public static void Quit() => Host.quit = true;
    }

    public static class QualitySettings
    {
        public static int vSyncCount = 1;
    }

    public static class Screen
    {
        /// <summary>
        /// These values are fixed here and never follow the window; Unity's Screen.width and
        /// Screen.height report the current size in pixels.
        /// </summary>
        public static int width = 1920, height = 1080;
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static bool visible = true;
        public static CursorLockMode lockState;
    }
}
