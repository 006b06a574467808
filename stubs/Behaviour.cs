// Stand-in for Unity: Behaviour, MonoBehaviour (messages, coroutines, Invoke) and the serialization attributes.
// Not the engine: a plain replacement written from what the game's scripts call, so that they run here.
using System;
using System.Collections;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        internal bool awoken, isActiveAndEnabled, started;

        public bool enabled
        {
            get => m_Enabled;
            set { m_Enabled = value; if (Host.hold == 0) Sync(); }
        }

        // Awake the first time the object is active in a loaded scene, then OnEnable / OnDisable as it
        // turns on and off; an inactive object's coroutines stop.
        internal void Sync()
        {
            bool live = gameObject.InPlay;
            if (live && !awoken)
            {
                awoken = true;
                Host.Call(this, "Awake");
            }
            bool on = live && m_Enabled;
            if (on != isActiveAndEnabled)
            {
                isActiveAndEnabled = on;
                Host.Call(this, on ? "OnEnable" : "OnDisable");
            }
            if (!live) Host.StopCoroutines(this);
        }
    }

    public class MonoBehaviour : Behaviour
    {
        // Runs the first step at once.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // An inactive object gives null here without any log, where Unity logs an error.
            if (!gameObject.activeInHierarchy) return null;
            var c = new Coroutine { owner = this, routine = routine };
            if (c.Step()) Host.routines.Add(c);
            return c;
        }

        public void Invoke(string methodName, float time) => Host.invokes.Add((this, methodName, Host.now + time));
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool dead;
        int frame;
        double until;

        internal bool Ready => Host.frame >= frame && Host.now >= until;

        // False once the routine has ended.
        internal bool Step()
        {
            try
            {
                if (!routine.MoveNext()) return false;
            }
            catch (Exception e)
            {
                Host.Report(e);
                return false;
            }
            (frame, until) = routine.Current is WaitForSeconds w ? (0, Host.now + w.seconds) : (Host.frame + 1, 0);
            return true;
        }
    }

    // Scaled time: paused while Time.timeScale is 0.
    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }
}
