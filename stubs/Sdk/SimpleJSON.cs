// Stand-in for the SimpleJSON library (reading only): a parser that hands the parsing to System.Text.Json
// and keeps what the game's callers rely on (missing keys read as null/0/false, numbers written as strings,
// an int index on an object gives its i-th member, KeyList).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            return JSONNode.Parse(aJSON);
        }
    }

    public class JSONNode
    {
        enum Kind { Missing, Null, Object, Array, String, Number, Bool }

        static readonly JsonDocumentOptions s_Options = new JsonDocumentOptions
        {
            AllowTrailingCommas = true,
            CommentHandling = JsonCommentHandling.Skip
        };

        readonly Kind m_Kind;
        readonly string m_Value;
        readonly List<string> m_Keys;
        readonly Dictionary<string, JSONNode> m_Members;
        readonly List<JSONNode> m_Items;

        JSONNode(Kind kind, string value = null)
        {
            m_Kind = kind;
            m_Value = value;
            if (kind == Kind.Object)
            {
                m_Keys = new List<string>();
                m_Members = new Dictionary<string, JSONNode>();
            }
            else if (kind == Kind.Array)
            {
                m_Items = new List<JSONNode>();
            }
        }

        // Empty or blank text (an empty line of a data file) gives a node that equals null and reads as missing.
        public static JSONNode Parse(string aJSON)
        {
            if (string.IsNullOrWhiteSpace(aJSON))
                return new JSONNode(Kind.Missing);
            // Malformed text throws JsonException here, while SimpleJSON's own parser is lenient
            // and accepts, for example, unquoted keys and values.
            using (JsonDocument document = JsonDocument.Parse(aJSON, s_Options))
                return From(document.RootElement);
        }

        static JSONNode From(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    JSONNode obj = new JSONNode(Kind.Object);
                    foreach (JsonProperty property in element.EnumerateObject())
                    {
                        if (!obj.m_Members.ContainsKey(property.Name))
                            obj.m_Keys.Add(property.Name);
                        obj.m_Members[property.Name] = From(property.Value);
                    }
                    return obj;
                case JsonValueKind.Array:
                    JSONNode array = new JSONNode(Kind.Array);
                    foreach (JsonElement item in element.EnumerateArray())
                        array.m_Items.Add(From(item));
                    return array;
                case JsonValueKind.String:
                    return new JSONNode(Kind.String, element.GetString());
                case JsonValueKind.Number:
                    return new JSONNode(Kind.Number, element.GetRawText());
                case JsonValueKind.True:
                    return new JSONNode(Kind.Bool, "true");
                case JsonValueKind.False:
                    return new JSONNode(Kind.Bool, "false");
                default:
                    return new JSONNode(Kind.Null);
            }
        }

        bool IsNull
        {
            get { return m_Kind == Kind.Missing || m_Kind == Kind.Null; }
        }

        public JSONNode this[string aKey]
        {
            get
            {
                JSONNode node;
                if (m_Kind == Kind.Object && aKey != null && m_Members.TryGetValue(aKey, out node))
                    return node;
                return new JSONNode(Kind.Missing);
            }
        }

        // On an object, the i-th member in the order written.
        public JSONNode this[int aIndex]
        {
            get
            {
                if (m_Kind == Kind.Array && aIndex >= 0 && aIndex < m_Items.Count)
                    return m_Items[aIndex];
                if (m_Kind == Kind.Object && aIndex >= 0 && aIndex < m_Keys.Count)
                    return m_Members[m_Keys[aIndex]];
                return new JSONNode(Kind.Missing);
            }
        }

        public int Count
        {
            get
            {
                if (m_Kind == Kind.Object)
                    return m_Keys.Count;
                if (m_Kind == Kind.Array)
                    return m_Items.Count;
                return 0;
            }
        }

        public List<string> KeyList
        {
            get { return m_Kind == Kind.Object ? new List<string>(m_Keys) : new List<string>(); }
        }

        // The text of a string, number or bool; "" for a missing or null value and for objects and arrays.
        public string Value
        {
            get { return m_Value ?? string.Empty; }
        }

        public int AsInt
        {
            get
            {
                int result;
                if (int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
                    return result;
                double number;
                if (double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out number)
                    && number >= int.MinValue && number <= int.MaxValue)
                    return (int)number;
                return 0;
            }
        }

        public float AsFloat
        {
            get
            {
                float result;
                if (float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
                    return result;
                return 0f;
            }
        }

        public bool AsBool
        {
            get
            {
                bool result;
                if (bool.TryParse(Value, out result))
                    return result;
                // Here text that is not a bool word counts only as a nonzero number ("0" gives
                // false, "2" true, "yes" false), whereas SimpleJSON itself takes any nonempty text
                // as true.
                double number;
                if (double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                    return number != 0;
                return false;
            }
        }

        // A missing key or a JSON null converts to a null string.
        public static implicit operator string(JSONNode d)
        {
            return (d == null) ? null : d.Value;
        }

        // A missing key or a JSON null equals null.
        public static bool operator ==(JSONNode a, object b)
        {
            if (b == null || (b is JSONNode && ((JSONNode)b).IsNull))
                return ReferenceEquals(a, null) || a.IsNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(JSONNode a, object b)
        {
            return !(a == b);
        }
    }
}
