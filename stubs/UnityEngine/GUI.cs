// Stand-in for the Unity engine: the immediate-mode GUI the tool scenes draw in OnGUI. Each pass records
// what was drawn (Engine.DescribeScene shows it); the driver clicks a button by its label
// (Engine.GuiClick) and types into text fields (Engine.GuiType) for the next pass.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    [Serializable]
    public class GUIStyle
    {
        public static GUIStyle none { get { return new GUIStyle(); } }
    }

    public static class GUI
    {
        internal static readonly List<string> s_PendingClicks = new List<string>();
        internal static readonly List<KeyValuePair<string, string>> s_PendingTyping = new List<KeyValuePair<string, string>>();
        static List<string> s_Drawn = new List<string>(), s_LastDrawn = new List<string>();
        static readonly Dictionary<string, int> s_LabelCount = new Dictionary<string, int>();
        static string s_LastLabel = string.Empty;
        static int s_FieldIndex;

        internal static void BeginPass()
        {
            s_Drawn = new List<string>();
            s_LabelCount.Clear();
            s_LastLabel = string.Empty;
            s_FieldIndex = 0;
        }

        internal static void EndPass()
        {
            s_LastDrawn = s_Drawn;
            s_PendingClicks.Clear();
            s_PendingTyping.Clear();
        }

        internal static void Reset()
        {
            s_PendingClicks.Clear();
            s_PendingTyping.Clear();
            s_Drawn = new List<string>();
            s_LastDrawn = new List<string>();
        }

        internal static string Describe()
        {
            StringBuilder sb = new StringBuilder();
            foreach (string s in s_LastDrawn) sb.Append("  ").Append(s).Append('\n');
            return sb.ToString();
        }

        static string Key(string s) { return (s ?? string.Empty).Trim().TrimEnd(':').Trim().ToLowerInvariant(); }

        /// <summary>
        /// Ignores the position and returns true only when a label queued by Engine.GuiClick
        /// matches the button text (trimmed, trailing colon dropped, case ignored), then uses up
        /// that click, unlike Unity, which returns true when the user clicks inside the rect.
        /// </summary>
        public static bool Button(Rect position, string text)
        {
            s_Drawn.Add("[button] " + text);
            s_LastLabel = string.Empty;   // a field after a button has no label of its own
            int i = s_PendingClicks.FindIndex(l => Key(l) == Key(text));
            if (i < 0) return false;
            s_PendingClicks.RemoveAt(i);
            return true;
        }

        public static void Label(Rect position, string text) { Label(position, text, null); }

        public static void Label(Rect position, string text, GUIStyle style)
        {
            s_Drawn.Add("[label] " + text);
            s_LastLabel = text;
        }

        public static string TextField(Rect position, string text) { return Field(text, -1, null); }
        public static string TextField(Rect position, string text, int maxLength) { return Field(text, maxLength, null); }
        public static string PasswordField(Rect position, string password, char maskChar) { return Field(password, -1, maskChar); }
        public static string TextArea(Rect position, string text) { return Field(text, -1, null); }

        static string Field(string text, int maxLength, char? mask)
        {
            int index = s_FieldIndex++;
            string label = Key(s_LastLabel);
            int n = s_LabelCount.TryGetValue(label, out int c) ? c + 1 : 1;
            s_LabelCount[label] = n;
            int typed = s_PendingTyping.FindIndex(p =>
            {
                string k = p.Key.Trim();
                if (k == "#" + index) return true;
                int hash = k.LastIndexOf('#');
                if (hash > 0 && int.TryParse(k.Substring(hash + 1), out int nth)) return Key(k.Substring(0, hash)) == label && nth == n;
                return Key(k) == label && n == 1;
            });
            if (typed >= 0)
            {
                text = s_PendingTyping[typed].Value;
                s_PendingTyping.RemoveAt(typed);
            }
            text = text ?? string.Empty;
            if (maxLength >= 0 && text.Length > maxLength) text = text.Substring(0, maxLength);
            string shown = mask.HasValue ? new string(mask.Value, text.Length) : text;
            s_Drawn.Add("[field #" + index + (label.Length > 0 ? " " + s_LastLabel.Trim() : "") + "] " + shown.Replace("\n", "\\n"));
            return text;
        }

        /// <summary>
        /// Draws and records nothing, unlike Unity, which draws the texture into the rect.
        /// </summary>
        public static void DrawTexture(Rect position, Texture image) { }
    }
}
