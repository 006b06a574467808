// Stand-in for Unity: Camera, SpriteRenderer, Material, Animator, audio and PlayerPrefs.
// Not the engine: a plain replacement written from what the game's scripts call, so that they run here.
// Nothing is drawn and no sound is played.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public Rect rect = new Rect(0, 0, 1, 1);

        public static Camera main => Host.behaviours.OfType<Camera>().FirstOrDefault(c => c.isActiveAndEnabled && c.CompareTag("MainCamera"));

        // Orthographic, through the camera's viewport on the screen.
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float w = rect.width * Screen.width, h = rect.height * Screen.height;
            float u = (p.x - rect.x * Screen.width) / w - 0.5f, v = (p.y - rect.y * Screen.height) / h - 0.5f;
            var c = transform.position;
            return new Vector3(c.x + u * 2 * orthographicSize * w / h, c.y + v * 2 * orthographicSize, c.z + p.z);
        }
    }

    public class Material : Object { }

    public class SpriteRenderer : Behaviour
    {
        public Material material;
        public Color color = Color.white;
    }

    // A clip given by the host: its length and its events, each a method name at a normalized time.
    public class AnimationClip : Object
    {
        public float length = 1;
        public (string method, float at)[] events = { };
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public float normalizedTime;
        public bool IsName(string name) => name == state;
    }

    public class Animator : Behaviour
    {
        public AnimationClip[] clips = { };
        string state;
        float time;

        AnimationClip Clip => clips.FirstOrDefault(c => c.name == (state ??= clips.FirstOrDefault()?.name));

        // The same state does not restart.
        public void CrossFade(string stateName, float normalizedTransitionDuration)
        {
            if (stateName == state) return;
            state = stateName;
            time = 0;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            var clip = Clip;
            return new AnimatorStateInfo { state = state, normalizedTime = clip is null ? 0 : time / clip.length };
        }

        // Calls the events that the clip passes, on the object's scripts.
        internal void Advance(float dt)
        {
            if (Clip is not { } clip) return;
            float before = time / clip.length;
            time += dt;
            foreach (var (method, at) in clip.events)
                if (before <= at && at < time / clip.length) Host.Send(gameObject, method);
        }
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public static class AudioSettings
    {
        public static double dspTime;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public readonly List<AudioClip> oneShots = new();   // the sound effects played, for the host to read
        bool on;
        double start;

        public bool isPlaying => on && clip != null && AudioSettings.dspTime >= start && (loop || AudioSettings.dspTime < start + clip.length);
        public void Play() => PlayScheduled(AudioSettings.dspTime);
        public void PlayScheduled(double time) => (on, start) = (true, time);
        public void Stop() => on = false;
        public void PlayOneShot(AudioClip clip) => oneShots.Add(clip);
    }

    // Kept in a file whose path the host sets, so that settings survive a restart.
    public static class PlayerPrefs
    {
        public static string path = "PlayerPrefs.txt";
        static string loadedPath;
        static Dictionary<string, string> data;

        static Dictionary<string, string> Data
        {
            get
            {
                if (loadedPath != path)
                {
                    loadedPath = path;
                    data = File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1]) : new();
                }
                return data;
            }
        }

        static void Set(string key, string value)
        {
            Data[key] = value;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllLines(path, data.Select(p => p.Key + "=" + p.Value));
        }

        public static bool HasKey(string key) => Data.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => Data.TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) =>
            Data.TryGetValue(key, out var v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out var f) ? f : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
    }
}
