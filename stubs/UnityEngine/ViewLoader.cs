// Stand-in for the Unity engine: reads a prefab (a "view": the plain text object tree of the team's format)
// into a GameObject template that stays out of the scene; Instantiate clones it into the scene.
//   name [!inactive] [pos=x,y,z]                      an object (2 spaces of indentation a level)
//     +TypeName field=value field="a value"          a component of the object above, with its fields
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    internal static class ViewLoader
    {
        static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

        internal static GameObject LoadPrefab(string assetName, string text)
        {
            Engine.s_LoadingAsset++;
            try
            {
                return Parse(assetName, text);
            }
            finally
            {
                Engine.s_LoadingAsset--;
            }
        }

        static GameObject Parse(string assetName, string text)
        {
            GameObject root = null;
            List<GameObject> stack = new List<GameObject>();   // stack[depth] = the last object at that depth
            int lineNo = 0;
            foreach (string raw in text.Replace("\r", "").Split('\n'))
            {
                lineNo++;
                string trimmed = raw.Trim();
                if (trimmed.Length == 0 || trimmed.StartsWith("#")) continue;
                int indent = 0;
                while (indent < raw.Length && raw[indent] == ' ') indent++;
                int depth = indent / 2;
                List<string> words = Split(trimmed);
                string where = assetName + ".prefab:" + lineNo;
                if (words[0].StartsWith("+"))
                {
                    // A component of the object one level up.
                    if (depth < 1 || depth - 1 >= stack.Count) throw new FormatException(where + ": a component needs an object above it");
                    GameObject owner = stack[depth - 1];
                    Type type = FindType(words[0].Substring(1));
                    if (type == null) throw new FormatException(where + ": no component type " + words[0].Substring(1));
                    // An engine component the object already has (a TextMesh's MeshRenderer) is reused.
                    Component c = typeof(MonoBehaviour).IsAssignableFrom(type) ? null : owner.GetComponent(type);
                    if (c == null) c = owner.AddComponent(type);
                    for (int i = 1; i < words.Count; i++)
                    {
                        int eq = words[i].IndexOf('=');
                        if (eq < 0) throw new FormatException(where + ": expected field=value, got " + words[i]);
                        SetMember(c, words[i].Substring(0, eq), words[i].Substring(eq + 1), where);
                    }
                    continue;
                }
                if (root == null && depth != 0) throw new FormatException(where + ": the root object must not be indented");
                if (root != null && depth == 0) throw new FormatException(where + ": a view has one root object");
                if (depth > stack.Count) throw new FormatException(where + ": indented too far");
                GameObject go = new GameObject(words[0]);
                if (depth > 0)
                {
                    Transform parent = stack[depth - 1].transform;
                    go.transform.m_Parent = parent;
                    parent.m_Children.Add(go.transform);
                }
                else root = go;
                if (stack.Count > depth) stack.RemoveRange(depth, stack.Count - depth);
                stack.Add(go);
                for (int i = 1; i < words.Count; i++)
                {
                    string w = words[i];
                    if (w == "!inactive") go.SetActive(false);
                    else if (w.StartsWith("pos=")) go.transform.localPosition = ParseVector3(w.Substring(4));
                    else throw new FormatException(where + ": unknown word " + w);
                }
            }
            if (root == null) throw new FormatException(assetName + ".prefab: empty view");
            return root;
        }

        // Words separated by spaces; a double-quoted part keeps its spaces (\" and \\ inside quotes).
        static List<string> Split(string line)
        {
            List<string> words = new List<string>();
            StringBuilder sb = new StringBuilder();
            bool quoted = false, any = false;
            for (int i = 0; i < line.Length; i++)
            {
                char ch = line[i];
                if (quoted)
                {
                    if (ch == '\\' && i + 1 < line.Length) { char n = line[++i]; sb.Append(n == 'n' ? '\n' : n); }
                    else if (ch == '"') quoted = false;
                    else sb.Append(ch);
                }
                else if (ch == '"') { quoted = true; any = true; }
                else if (ch == ' ' || ch == '\t') { if (any || sb.Length > 0) words.Add(sb.ToString()); sb.Clear(); any = false; }
                else sb.Append(ch);
            }
            if (any || sb.Length > 0) words.Add(sb.ToString());
            return words;
        }

        internal static Type FindType(string name)
        {
            if (s_Types.TryGetValue(name, out Type found)) return found;
            Type result = Search(name);
            if (result == null)
            {
                foreach (string asm in new[] { "Game", "Sdk" })
                {
                    try { Assembly.Load(asm); } catch (Exception) { }
                }
                result = Search(name);
            }
            if (result != null) s_Types[name] = result;
            return result;
        }

        static Type Search(string name)
        {
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (Type t in types)
                {
                    if (t != null && (t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract) return t;
                }
            }
            return null;
        }

        static void SetMember(Component c, string member, string value, string where)
        {
            Type t = c.GetType();
            if (c is Animator animator && member == "controller")
            {
                animator.runtimeAnimatorController = Resources.Load(value, typeof(RuntimeAnimatorController)) as RuntimeAnimatorController;
                return;
            }
            FieldInfo f = t.GetField(member, BindingFlags.Instance | BindingFlags.Public);
            PropertyInfo p = f == null ? t.GetProperty(member, BindingFlags.Instance | BindingFlags.Public) : null;
            if (f == null && (p == null || !p.CanWrite)) throw new FormatException(where + ": " + t.Name + " has no field " + member);
            object v = Convert(f != null ? f.FieldType : p.PropertyType, value, where);
            if (f != null) f.SetValue(c, v); else p.SetValue(c, v);
        }

        static object Convert(Type type, string value, string where)
        {
            CultureInfo inv = CultureInfo.InvariantCulture;
            if (type == typeof(string)) return value;
            if (type == typeof(int)) return int.Parse(value, inv);
            if (type == typeof(float)) return float.Parse(value, inv);
            if (type == typeof(bool)) return bool.Parse(value);
            // A Sprite field gets a blank white 32×32 sprite named after the value, while a Unity
            // prefab refers to the sprite asset and its art.
            if (type == typeof(Sprite)) return Sprite.Blank(value);
            throw new FormatException(where + ": can't set a value of type " + type.Name);
        }

        static Vector3 ParseVector3(string value)
        {
            float[] n = Array.ConvertAll(value.Split(','), x => float.Parse(x, CultureInfo.InvariantCulture));
            return new Vector3(n[0], n.Length > 1 ? n[1] : 0f, n.Length > 2 ? n[2] : 0f);
        }
    }
}
