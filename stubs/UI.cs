// Stand-in for Unity's packages: uGUI (Image, Slider, Toggle), the EventSystem, the AudioMixer, TextMeshPro,
// and the namespaces UnityEngine.Tilemaps and UnityEngine.TextCore that two scripts import without using.
// Not the engine: a plain replacement written from what the game's scripts call, so that they run here.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = Color.white;
    }

    public class Slider : Behaviour
    {
        public float minValue, maxValue = 1;
        [SerializeField] float m_Value;
        public float value { get => m_Value; set => m_Value = Mathf.Clamp(value, minValue, maxValue); }
    }

    public class Toggle : Behaviour
    {
        public bool isOn;
    }
}

namespace UnityEngine.EventSystems
{
    // UI events (a button's click) reach the scripts from the EventSystem's Update, as in Unity.
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current;
        internal static readonly Queue<Action> clicks = new();
        public GameObject currentSelectedGameObject { get; private set; }

        void OnEnable() => current = this;

        void Update()
        {
            while (clicks.Count > 0) clicks.Dequeue()();
        }

        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new();

        public bool SetFloat(string name, float value)
        {
            values[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }
}

namespace TMPro
{
    using UnityEngine;

    public class TMP_Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
        public float fontSize = 36;
    }

    public class TextMeshPro : TMP_Text { }

    public class TextMeshProUGUI : TMP_Text { }
}

namespace UnityEngine.Tilemaps
{
    public class Tilemap : Behaviour { }
}

namespace UnityEngine.TextCore
{
    public struct FaceInfo { }
}
