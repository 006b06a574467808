// A run of the game as Unity would host it: the prefabs and scenes, the frame loop at 60 frames a second,
// the typed commands, and a status line read off the scene after each.
using System;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

/// <summary>
/// Only one Session should exist at a time: Host, Random, PlayerPrefs, Screen and the mouse are
/// static, and the constructor resets them.
/// </summary>
public class Session
{
    public readonly Prefabs Prefabs;
    int frames;

    /// <summary>
    /// Host.Reset comes first, and the prefs path is set before any scene loads; PlayerPrefs
    /// reloads its data whenever the path changes. After LoadScene, one wait of Host.FrameTime lets
    /// the menu's first frame run before the first status.
    /// </summary>
    public Session(int seed, string prefsPath)
    {
        Host.Reset();
        Random.InitState(seed);
        PlayerPrefs.path = prefsPath;
        (Screen.width, Screen.height) = (1920, 1080);
        Mouse.current.position.value = new Vector2(Screen.width / 2f, Screen.height / 2f);
        Prefabs = new Prefabs();
        Scenes.Register(Prefabs);
        SceneManager.LoadScene(0);
        Wait(Host.FrameTime);
    }

    public void Wait(float seconds)
    {
        // Seconds are rounded to 60ths: 0.5 runs 30 frames and 0.004 runs none. The loop stops
        // early on quit, and frames feeds the status time.
        for (int i = (int)Math.Round(seconds * 60); i > 0 && !Host.quit; i--, frames++) Host.Step();
    }

    public string Do(string line)
    {
        var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Parsing with the invariant culture makes "0.5" read the same under every locale setting.
        float F(int i) => float.Parse(w[i], System.Globalization.CultureInfo.InvariantCulture);
        try
        {
            switch (w[0])
            {
                case "wait": Wait(F(1)); break;
                case "press": InputAction.Press(w[1]); break;
                case "hold": InputAction.Hold(w[1], new Vector2(F(2), F(3))); break;
                case "mouse": Mouse.current.position.value = new Vector2(F(1), F(2)); break;
                case "click": Click(w[1], w[2]); break;
                case "slider": Active(w[1]).GetComponent<Slider>().value = F(2); break;
                case "toggle": Active(w[1]).GetComponent<Toggle>().isOn = w[2] == "on"; break;
                case "look": return Look();
                default: return "unknown command: " + w[0];
            }
        }
        catch (Exception e) when (e is not OutOfMemoryException)
        {
            return "error: " + (e.InnerException ?? e).Message;
        }
        return Host.quit ? "quit" : Status();
    }

    static GameObject Active(string name) => GameObject.Find(name) ?? throw new ArgumentException("no active object named " + name);

    // What a UI button wired to the method does: the EventSystem calls it in the next frame.
    void Click(string objectName, string method)
    {
        // Takes the first script on the active object whose type has a public method of that name,
        // in GetComponents order.
        var script = Active(objectName).GetComponents<MonoBehaviour>().FirstOrDefault(b => b.GetType().GetMethod(method) != null)
            ?? throw new ArgumentException($"no script on {objectName} has a public method {method}");
        Host.Click(() => script.GetType().GetMethod(method).Invoke(script, null));
        // Waiting Host.FrameTime lets the queued call run, so the status that follows shows its
        // effect.
        Wait(Host.FrameTime);
    }

    public string Status()
    {
        // The time shown is frames times Host.FrameTime, so it counts only frames stepped by Wait.
        var s = new StringBuilder($"[{frames * Host.FrameTime:0.00}s {SceneManager.GetActiveScene().name}]");
        var cyrus = GameObject.Find("Cyrus");
        if (cyrus)
        {
            var state = cyrus.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);
            var culling = GameObject.Find("RoomManager").GetComponent<DynamicCulling>();
            // The player faces right when the x scale is positive, and left otherwise, zero
            // included.
            s.Append($" player {(Vector2)cyrus.transform.position} facing {(cyrus.transform.localScale.x > 0 ? "right" : "left")}")
             .Append($" {new[] { "CyrusIdleV2", "CyrusWalkingV2", "CyrusDodge" }.FirstOrDefault(state.IsName)} hp {cyrus.GetComponent<PlayerHealth>().health:0.##}")
             .Append($" stamina {Get<Slider>("DashSlider")?.value:0.00} | depth {Get<TMP_Text>("DepthText")?.text} kills {RoomManager.enemiesKilled}")
             .Append($" time {RoomManager.timePlayed:0.0}s rooms {culling.allRooms.Count(r => r)} ({culling.allRooms.Count(r => r && r.activeSelf)} on)");
            var held = cyrus.GetComponentInChildren<WeaponDamage>();
            s.Append(held ? $" | weapon {Describe(held)} move {cyrus.GetComponent<PlayerMovement>().moveSpeed:0.##} swing {cyrus.GetComponent<PlayerAttack>().totalDuration:0.##}s" : " | no weapon");
        }
        // Prints each child's text with a colour name picked by Name.
        foreach (var stats in Object.FindObjectsOfType<Transform>().Where(t => t.name == "StatsBackground"))
            s.Append(" | stats window " + string.Join(" ", stats.Cast<Transform>().Select(t => t.GetComponent<TMP_Text>()).Select(t => $"{t.text}({Name(t.color)})")));
        // A panel with an Image shows only its alpha, and only when enabled with alpha above 0.
        // Any other panel shows its name and the texts, sliders and toggles on itself and its
        // direct children, with nulls dropped.
        var panels = new[] { "LoadingScreen", "Compiling", "PauseMenu", "OptionsMenu", "MapMenu", "DeathScreen" }.Select(GameObject.Find)
            .Where(p => p && (p.GetComponent<Image>() is not { } i || i.enabled && i.color.a > 0))
            .Select(p => p.GetComponent<Image>() is { } i ? $"{p.name} {i.color.a:0.00}"
                : string.Join(" ", new[] { p.transform }.Concat(p.transform.Cast<Transform>()).Select(Show).Prepend(p.name).Where(t => t != null)));
        s.Append($" | panels [{string.Join(", ", panels)}] selected {(EventSystem.current ? EventSystem.current.currentSelectedGameObject?.name : null)} fps {Application.targetFrameRate}");
        var camera = Camera.main;
        if (camera) s.Append($" | camera {(Vector2)camera.transform.position} size {camera.orthographicSize:0.##} view {camera.rect.width:0.##}x{camera.rect.height:0.##}");
        // Falls back to no sources when the menu scene's MusicManager is absent.
        var sources = GameObject.Find("MusicManager")?.GetComponents<AudioSource>() ?? new AudioSource[0];
        s.Append($" | music {string.Join(", ", sources.Where(a => a.isPlaying).Select(a => a.clip.name))}");
        foreach (var group in new[] { "Music", "SFX" })
            if (Prefabs.Mixer.GetFloat(group, out var volume)) s.Append($" mixer {group} {volume:0.##}");
        var effects = sources.SelectMany(a => a.oneShots).Select(c => c.name).ToList();
        // One-shots are cleared after reading, so each status lists only the sounds since the
        // previous one.
        foreach (var a in sources) a.oneShots.Clear();
        return s.Append(effects.Count > 0 ? " sfx " + string.Join(", ", effects) : "").ToString();
    }

    // What a panel shows: its texts, sliders and toggles.
    static string Show(Transform t) => t.GetComponent<TMP_Text>()?.text ?? (t.GetComponent<Slider>() is { } slider ? $"{t.name} {slider.value:0.##}"
        : t.GetComponent<Toggle>() is { } toggle ? $"{t.name} {(toggle.isOn ? "on" : "off")}" : null);

    static T Get<T>(string name) where T : Component => GameObject.Find(name)?.GetComponent<T>();

    /// <summary>
    /// Picks a name from the green byte alone, so any green value other than 145, 44 or 76 reads as
    /// white.
    /// </summary>
    static string Name(Color c) => ((Color32)c).g switch { 145 => "green", 44 => "red", 76 => "blue", _ => "white" };

    // A weapon: its blade and handle with their materials, then its stats.
    static string Describe(WeaponDamage w)
    {
        // Removes "(Clone)" so that instantiated parts show their prefab names.
        string Part(GameObject part) => $"{part.name.Replace("(Clone)", "")}:{part.GetComponent<SpriteRenderer>().material?.name}";
        return $"{Part(w.gameObject)}+{Part(w.transform.parent.GetComponent<ConstructWeapon>().handle)} damage {w.attackDamage:0.##} speed {w.playerSpeed:0.##} attack {w.attackSpeed:0.##}";
    }

    // The active objects in the camera's room, but walls, boundaries and the camera's own.
    static string Look()
    {
        var camera = Camera.main;
        var c = camera ? camera.transform.position : Vector3.zero;
        // The 11.5 by 6.5 window is half of a 23 by 13 cell around the camera.
        var lines = Object.FindObjectsOfType<Transform>()
            .Where(t => Math.Abs(t.position.x - c.x) <= 11.5f && Math.Abs(t.position.y - c.y) <= 6.5f && !t.CompareTag("Wall") && !t.CompareTag("RoomBoundaries"))
            .Where(t => !Under(t, "MainCamera"))
            .Select(t => $"  {t.name}{(t.gameObject.tag == "Untagged" ? "" : $" [{t.gameObject.tag}]")} {(Vector2)t.position}");
        return $"room at {(Vector2)c}:\n" + string.Join("\n", lines);
    }

    static bool Under(Transform t, string tag)
    {
        // Walks up the parents, so anything under the camera, such as the canvas, counts as its
        // own.
        for (; t != null; t = t.parent)
            if (t.CompareTag(tag)) return true;
        return false;
    }
}
