// Stand-in for the Unity engine: Animator and RuntimeAnimatorController. A controller is plain data
// (a .controller file, see ViewLoader): one state for each value of the int parameter "switch" plus the
// default (entry) state, each with a clip length and the animation events its clip fires when it ends.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        internal sealed class State
        {
            internal string m_Key;     // "default" or the value of "switch"
            internal float m_Length;
            internal string[] m_Events = new string[0];
        }

        internal State m_Default = new State { m_Key = "default" };
        internal readonly Dictionary<int, State> m_States = new Dictionary<int, State>();

        internal State StateFor(int value)
        {
            return m_States.TryGetValue(value, out State s) ? s : m_Default;
        }

        // Lines: "<default|int> length=<seconds> events=<name>[,<name>...]"; '#' starts a comment.
        internal static RuntimeAnimatorController Parse(string name, string text)
        {
            RuntimeAnimatorController c = new RuntimeAnimatorController();
            c.name = name;
            foreach (string raw in text.Split('\n'))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                State s = new State { m_Key = words[0] };
                for (int i = 1; i < words.Length; i++)
                {
                    int eq = words[i].IndexOf('=');
                    if (eq < 0) continue;
                    string key = words[i].Substring(0, eq), value = words[i].Substring(eq + 1);
                    if (key == "length") s.m_Length = float.Parse(value, CultureInfo.InvariantCulture);
                    else if (key == "events") s.m_Events = value.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                }
                if (s.m_Key == "default") c.m_Default = s;
                else c.m_States[int.Parse(s.m_Key, CultureInfo.InvariantCulture)] = s;
            }
            return c;
        }
    }

    public class Animator : Behaviour
    {
        RuntimeAnimatorController m_Controller;
        Dictionary<string, int> m_Ints = new Dictionary<string, int>();
        RuntimeAnimatorController.State m_State;
        float m_StateTime;
        int m_StateFrame;
        bool m_Fired;
        bool m_Played;   // it has run in the frame loop (a later activation rebinds it)

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_Controller; }
            set { m_Controller = value; m_State = null; }
        }

        public void SetInteger(string name, int value) { m_Ints[name] = value; }

        public int GetInteger(string name) { return m_Ints.TryGetValue(name, out int v) ? v : 0; }

        public bool IsInTransition(int layerIndex) { return false; }

        // Applies the parameters now (a changed "switch" starts its state) and moves the clip on.
        // Events fire only in the frame loop, the frame after the clip has reached its end.
        public void Update(float deltaTime)
        {
            Evaluate();
            if (m_State != null) m_StateTime += deltaTime;
        }

        void Evaluate()
        {
            if (m_Controller == null || m_Controller.m_Destroyed) { m_State = null; return; }
            if (m_State == null) Enter(m_Controller.m_Default);
            RuntimeAnimatorController.State target = m_Ints.ContainsKey("switch") ? m_Controller.StateFor(GetInteger("switch")) : m_State;
            if (target != m_State) Enter(target);
        }

        void Enter(RuntimeAnimatorController.State s)
        {
            m_State = s;
            m_StateTime = 0f;
            m_StateFrame = Engine.s_FrameCount;
            m_Fired = false;
        }

        // One frame of the frame loop (the object is active).
        internal void Tick(float deltaTime)
        {
            m_Played = true;
            if (!enabled) return;
            Evaluate();
            if (m_State == null) return;
            if (Engine.s_FrameCount > m_StateFrame) m_StateTime += deltaTime;
            if (m_Fired || Engine.s_FrameCount <= m_StateFrame || m_StateTime < m_State.m_Length - 1e-4f) return;
            m_Fired = true;
            foreach (string ev in m_State.m_Events)
            {
                if (m_Destroyed || !gameObject.activeInHierarchy) break;
                gameObject.SendMessage(ev);
            }
        }

        internal override void OnCloned()
        {
            m_Ints = new Dictionary<string, int>(m_Ints);
            m_State = null;
            m_Played = false;
        }

        // Its object became active again: back to the entry state with default parameters, as Unity
        // rebinds an animator when it is enabled.
        internal void Rebind()
        {
            if (!m_Played) return;
            m_Ints.Clear();
            m_State = null;
        }
    }

    public class ParticleSystem : Component
    {
        float m_Duration = 1f;
        bool m_Loop;
        bool m_Playing = true;
        float m_Time;

        public float duration { get { return m_Duration; } set { m_Duration = value; } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public bool isStopped { get { return !m_Playing; } }

        // A system that does not loop stops by itself after its duration.
        internal void Tick(float deltaTime)
        {
            if (!m_Playing) return;
            m_Time += deltaTime;
            if (!m_Loop && m_Time >= m_Duration - 1e-4f) m_Playing = false;
        }

        internal override void OnCloned() { m_Playing = true; m_Time = 0f; }
    }

    public class AudioClip : Object
    {
        // A placeholder clip (there are no sounds here) is silent and has no length.
        public float length { get; internal set; }
    }

    // Plays nothing; it keeps the state the scripts set and stops when a clip that does not loop has run.
    public class AudioSource : Behaviour
    {
        AudioClip m_Clip;
        bool m_Loop;
        float m_Volume = 1f;
        bool m_Playing;
        float m_Time;

        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = value; } }

        public void Play() { m_Playing = m_Clip != null; m_Time = 0f; }
        public void Pause() { m_Playing = false; }
        public void Stop() { m_Playing = false; m_Time = 0f; }

        internal void Tick(float deltaTime)
        {
            if (!m_Playing) return;
            m_Time += deltaTime;
            if (!m_Loop && (m_Clip == null || m_Time >= m_Clip.length)) m_Playing = false;
        }

        internal override void OnCloned() { m_Playing = false; m_Time = 0f; }
    }
}
