// Stand-in for the Unity engine: the driver of the stand-in (not a Unity API). It holds the settings of a
// run, the scene's objects, and runs the frame loop; the start (Player) and the tests call it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Engine
    {
        // ---- settings ----
        static string s_AssetsPath, s_PersistentDataPath, s_PlayerPrefsPath;

        // The Assets/ folder (Application.dataPath): <repo>/Assets, the repo being the folder holding Game.sln.
        public static string AssetsPath
        {
            get { return s_AssetsPath ?? (s_AssetsPath = Path.Combine(RepoRoot(), "Assets")); }
            set { s_AssetsPath = value; Resources.ClearCache(); }
        }

        // The folder Resources.Load reads from: <Assets>/Resources.
        internal static string ResourcesRoot
        {
            get { return Path.Combine(AssetsPath, "Resources"); }
        }

        // Application.persistentDataPath (created when read).
        public static string PersistentDataPath
        {
            get
            {
                string p = s_PersistentDataPath ?? Path.Combine(Path.GetTempPath(), "unity-standin", "persistent");
                Directory.CreateDirectory(p);
                return p;
            }
            set { s_PersistentDataPath = value; }
        }

        // The file PlayerPrefs are kept in (JSON).
        public static string PlayerPrefsPath
        {
            get { return s_PlayerPrefsPath ?? Path.Combine(Path.GetTempPath(), "unity-standin", "playerprefs.json"); }
            set { s_PlayerPrefsPath = value; PlayerPrefs.Unload(); }
        }

        public static string DeviceUniqueIdentifier = "0123456789abcdef0123456789abcdef";
        public static int ScreenWidth = 640;
        public static int ScreenHeight = 960;
        public static float TimeStep = 1f / 30f;            // Time.deltaTime
        public static int RandomSeed = 1;

        // When true, each frame waits (up to RequestTimeoutSeconds) for the WWW requests started in earlier
        // frames before coroutines resume, so a run repeats frame for frame. Off by default: requests run
        // as tasks and the frames go on.
        public static bool WaitForRequests = false;
        public static double RequestTimeoutSeconds = 10;

        // Where Debug.Log/LogError write (null = nowhere).
        public static TextWriter Log = Console.Out;
        public static readonly List<string> Errors = new List<string>();          // Debug.LogError messages
        public static readonly List<Exception> Exceptions = new List<Exception>(); // exceptions thrown by scripts

        // ---- world ----
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Component> s_Ticking = new List<Component>();   // Animators, ParticleSystems, AudioSources
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, double>> s_PendingDestroy = new List<KeyValuePair<Object, double>>();
        internal static int s_LoadingAsset;   // > 0 while a prefab template is built (its objects stay out of the scene)
        internal static double s_Time;
        internal static int s_FrameCount;
        internal static bool s_QuitAsked;   // Application.Quit was called
        public static bool QuitRequested { get; internal set; }

        static string s_RepoRoot;

        static string RepoRoot()
        {
            if (s_RepoRoot != null) return s_RepoRoot;
            foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            {
                for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                {
                    if (File.Exists(Path.Combine(d.FullName, "Game.sln"))) return s_RepoRoot = d.FullName;
                }
            }
            return s_RepoRoot = Directory.GetCurrentDirectory();
        }

        internal static IEnumerable<GameObject> SceneObjects() { return s_Objects.ToArray(); }

        internal static void Register(Component c)
        {
            if (c is MonoBehaviour mb) s_Behaviours.Add(mb);
            else if (c is Animator || c is ParticleSystem || c is AudioSource) s_Ticking.Add(c);
        }

        // ---- frame loop ----
        public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }

        // Runs frames until the condition holds (checked before each frame); returns whether it did.
        public static bool FramesUntil(Func<bool> condition, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition()) return true;
                Frame();
            }
            return condition();
        }

        public static void Frame()
        {
            try
            {
                Input.BeginFrame();
                RunStarts();
                foreach (MonoBehaviour mb in Live()) if (Runs(mb)) Messages.Send(mb, "FixedUpdate");
                foreach (MonoBehaviour mb in Live()) if (Runs(mb)) Messages.Send(mb, "Update");
                if (WaitForRequests) WWW.WaitAll(RequestTimeoutSeconds);
                RunCoroutines(false);
                foreach (Component c in s_Ticking.ToArray())
                {
                    if (c.m_Destroyed || !c.gameObject.activeInHierarchy) continue;
                    if (c is Animator a) a.Tick((float)TimeStep);
                    else if (c is ParticleSystem p) p.Tick((float)TimeStep);
                    else if (c is AudioSource s) s.Tick((float)TimeStep);
                }
                GUI.BeginPass();
                foreach (MonoBehaviour mb in Live()) if (Runs(mb)) Messages.Send(mb, "OnGUI");
                GUI.EndPass();
                RunCoroutines(true);
                RunDestroys();
                Input.EndFrame();
                if (s_QuitAsked) { s_QuitAsked = false; Quit(); }
            }
            finally
            {
                s_FrameCount++;
                s_Time = s_FrameCount * (double)TimeStep;
            }
        }

        // The behaviours that get messages: in the scene, enabled, on an active object.
        static List<MonoBehaviour> Live()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.m_Destroyed || !mb.gameObject.activeInHierarchy) continue;
                mb.m_Awoken = true;
                if (mb.enabled) list.Add(mb);
            }
            return list;
        }

        // Still to get its message now (an earlier script of this frame may have turned it off).
        static bool Runs(MonoBehaviour mb)
        {
            return mb.m_Started && !mb.m_Destroyed && mb.enabled && mb.gameObject.activeInHierarchy;
        }

        static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                bool any = false;
                foreach (MonoBehaviour mb in Live())
                {
                    if (mb.m_Started || mb.m_Destroyed) continue;
                    mb.m_Started = true;
                    any = true;
                    Messages.Send(mb, "Start");
                }
                if (!any) break;
            }
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (owner.gameObject != null && !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { m_Owner = owner };
            co.m_Stack.Push(routine);
            Step(co);
            if (!co.m_Done) s_Coroutines.Add(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            while (co.m_Stack.Count > 0)
            {
                IEnumerator top = co.m_Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { ReportException(e); co.m_Done = true; return; }
                if (!more) { co.m_Stack.Pop(); continue; }
                object cur = top.Current;
                if (cur is IEnumerator nested) { co.m_Stack.Push(nested); continue; }
                co.m_Wait = cur;
                co.m_WaitFrame = s_FrameCount;
                return;
            }
            co.m_Done = true;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.m_Done) continue;
                if (co.m_Owner.m_Destroyed) { co.m_Done = true; continue; }
                object w = co.m_Wait;
                bool ready;
                if (w is WaitForEndOfFrame) ready = endOfFrame;
                else if (endOfFrame || co.m_WaitFrame >= s_FrameCount) ready = false;
                else if (w is WWW www) ready = www.isDone;
                else if (w is Coroutine other) ready = other.m_Done;
                else ready = true;   // null, a number or anything else: the next frame
                if (ready) Step(co);
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        internal static void StopCoroutinesUnder(GameObject go)
        {
            foreach (Coroutine co in s_Coroutines)
            {
                for (Transform t = co.m_Owner.transform; t != null; t = t.m_Parent)
                {
                    if (t.m_GameObject == go) { co.m_Done = true; break; }
                }
            }
        }

        // ---- destroy ----
        internal static void QueueDestroy(Object obj, float delay)
        {
            if (obj is GameObject go && !go.m_InScene || obj is Component c && c.gameObject != null && !c.gameObject.m_InScene)
            {
                Debug.LogError("Destroying assets is not permitted to avoid data loss.");
                return;
            }
            s_PendingDestroy.Add(new KeyValuePair<Object, double>(obj, s_Time + delay));
        }

        static void RunDestroys()
        {
            double now = s_Time + 1e-6;
            List<Object> due = new List<Object>();
            s_PendingDestroy.RemoveAll(p => { if (p.Value <= now) { due.Add(p.Key); return true; } return false; });
            foreach (Object o in due) DestroyNow(o);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;   // already destroyed
            if (obj is GameObject go)
            {
                List<GameObject> tree = new List<GameObject>();
                CollectTree(go.transform, tree);
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.m_Components.ToArray())
                    {
                        if (c is MonoBehaviour mb && !mb.m_Destroyed && (mb.m_Awoken || g.activeInHierarchy)) Messages.Send(mb, "OnDestroy");
                    }
                }
                Transform parent = go.transform.m_Parent;
                if (parent != null) parent.m_Children.Remove(go.transform);
                go.transform.m_Parent = null;
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.m_Components) Forget(c);
                    g.m_Destroyed = true;
                    s_Objects.Remove(g);
                }
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
            }
            else if (obj is Component comp)
            {
                if (comp is MonoBehaviour mb && (mb.m_Awoken || comp.gameObject.activeInHierarchy)) Messages.Send(mb, "OnDestroy");
                Forget(comp);
                comp.gameObject.m_Components.Remove(comp);
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }

        static void Forget(Component c)
        {
            c.m_Destroyed = true;
            if (c is MonoBehaviour mb) { s_Behaviours.Remove(mb); foreach (Coroutine co in s_Coroutines) if (co.m_Owner == mb) co.m_Done = true; }
            else s_Ticking.Remove(c);
        }

        static void CollectTree(Transform t, List<GameObject> list)
        {
            list.Add(t.m_GameObject);
            foreach (Transform child in t.m_Children) CollectTree(child, list);
        }

        // ---- application events ----
        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour mb in Live()) Messages.Send(mb, "OnApplicationPause", paused);
        }

        public static void Quit()
        {
            foreach (MonoBehaviour mb in Live()) Messages.Send(mb, "OnApplicationQuit");
            PlayerPrefs.Save();
            QuitRequested = true;
        }

        // Clears the whole world (objects, pending destroys, coroutines, input, GUI, time, random seed,
        // loaded resources) so a test can boot a fresh scene. Settings stay.
        public static void Reset()
        {
            foreach (GameObject go in s_Objects)
            {
                go.m_Destroyed = true;
                foreach (Component c in go.m_Components) c.m_Destroyed = true;
            }
            s_Objects.Clear();
            s_Behaviours.Clear();
            s_Ticking.Clear();
            s_Coroutines.Clear();
            s_PendingDestroy.Clear();
            s_Time = 0;
            s_FrameCount = 0;
            QuitRequested = false;
            s_QuitAsked = false;
            Errors.Clear();
            Exceptions.Clear();
            Input.Reset();
            GUI.Reset();
            TouchScreenKeyboard.Reset();
            Resources.ClearCache();
            PlayerPrefs.Unload();
            Random.InitState(RandomSeed);
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
        }

        internal static void ReportException(Exception e)
        {
            Exceptions.Add(e);
            Log?.WriteLine("Exception: " + e);
        }

        // ---- input injection (queued; each frame applies the next queued change at its start) ----

        // A touch in the given phase on the object: Physics2D.Raycast hits it while it is active and has a Collider2D.
        static void Touch(GameObject target, TouchPhase phase) { Input.Queue(() => Input.SetTouch(target, phase)); }

        // Touch began, a frame, touch ended, a frame on the first active object of that name (or path
        // "parent/child"); the touch is also mouse button 0 down, then up, at its point, as Unity maps it.
        // False (and no frames) when there is no such active object.
        public static bool Tap(string name)
        {
            GameObject go = Find(name);
            if (go == null) return false;
            Touch(go, TouchPhase.Began);
            Frame();
            Touch(go, TouchPhase.Ended);
            Frame();
            return true;
        }

        public static void MouseMove(Vector2 screenPosition) { Input.Queue(() => Input.s_MousePosition = screenPosition); }
        public static void MouseDown(int button, Vector2 screenPosition) { Input.Queue(() => Input.SetMouse(button, true, screenPosition)); }
        public static void MouseUp(int button, Vector2 screenPosition) { Input.Queue(() => Input.SetMouse(button, false, screenPosition)); }
        public static void KeyDown(KeyCode key) { Input.Queue(() => Input.s_KeysDown.Add(key)); }

        // Text typed on the on-screen keyboard (TouchScreenKeyboard.Open): sets its text and done.
        public static void KeyboardText(string text) { TouchScreenKeyboard.Type(text); }

        // Clicks the GUI.Button with that label in the next OnGUI pass.
        public static void GuiClick(string label) { GUI.s_PendingClicks.Add(label); }

        // Types into a GUI text field in the next OnGUI pass. The field is named by the GUI.Label drawn just
        // before it ("Event Name:"; "Event Name:#2" for the second one) or by its index in the pass ("#0").
        public static void GuiType(string field, string text) { GUI.s_PendingTyping.Add(new KeyValuePair<string, string>(field, text)); }

        // ---- looking at the scene ----

        // The first active object in the scene with that name, or whose path ends with it ("dialog_x/btn1_ok").
        public static GameObject Find(string nameOrPath)
        {
            string[] parts = nameOrPath.Split('/');
            foreach (GameObject go in s_Objects)
            {
                if (go.m_Destroyed || !go.activeInHierarchy) continue;
                Transform t = go.transform;
                int i = parts.Length - 1;
                while (i >= 0 && t != null && t.m_GameObject.name == parts[i]) { t = t.m_Parent; i--; }
                if (i < 0) return go;
            }
            return null;
        }

        // The active object tree in words: one line an object (two spaces a level), with the shown text of a
        // TextMesh, the sprite of a SpriteRenderer, "[button]" for an object with a Collider2D, then the
        // GUI of the last OnGUI pass.
        public static string DescribeScene()
        {
            StringBuilder sb = new StringBuilder();
            foreach (GameObject go in s_Objects)
            {
                if (go.transform.m_Parent == null && !go.m_Destroyed && go.activeSelf) Describe(go.transform, 0, sb);
            }
            string gui = GUI.Describe();
            if (gui.Length > 0) sb.Append("GUI:\n").Append(gui);
            return sb.ToString();
        }

        static void Describe(Transform t, int depth, StringBuilder sb)
        {
            GameObject go = t.m_GameObject;
            sb.Append(' ', depth * 2).Append(go.name);
            foreach (Component c in go.m_Components)
            {
                if (c.m_Destroyed) continue;
                if (c is TextMesh tm) sb.Append(" text=\"").Append((tm.text ?? "").Replace("\n", "\\n")).Append('"');
                else if (c is SpriteRenderer sr && sr.sprite != null) sb.Append(" sprite=").Append(sr.sprite.name);
                else if (c is Collider2D col && col.enabled) sb.Append(" [button]");
            }
            sb.Append('\n');
            TextMesh own = go.GetComponent<TextMesh>();
            foreach (Transform child in t.m_Children)
            {
                if (!child.m_GameObject.activeSelf) continue;
                // A leaf copy of its parent's text (an outline drawn behind it) is not shown again.
                TextMesh copy = child.m_GameObject.GetComponent<TextMesh>();
                if (own != null && copy != null && child.m_Children.Count == 0 && copy.text == own.text) continue;
                Describe(child, depth + 1, sb);
            }
        }
    }
}
