// Stand-in for SimpleJSON: a tree of JSON nodes, parsed by System.Text.Json.
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string text) { return JSONNode.Parse(text); }
    }

    /// <summary>A value; a missing key or index gives an empty node, never null.</summary>
    public class JSONNode
    {
        string value = string.Empty;

        public virtual JSONNode this[string key] { get { return new JSONNode(); } }
        public virtual JSONNode this[int index] { get { return new JSONNode(); } }
        public string Value { get { return value; } }
        public int AsInt { get { return (int)Number(); } }
        public float AsFloat { get { return (float)Number(); } }
        /// <summary>
        /// A node that is not an object gives an empty JSONClass here; SimpleJSON gives null.
        /// </summary>
        public JSONClass AsObject { get { return this as JSONClass ?? new JSONClass(); } }

        double Number()
        {
            double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out double d);
            return d;
        }

        public static implicit operator string(JSONNode d) { return d is null ? null : d.Value; }
        public static implicit operator int(JSONNode d) { return d.AsInt; }
        public static implicit operator float(JSONNode d) { return d.AsFloat; }

        /// <summary>Numbers and strings compare by value, anything else by reference.</summary>
        public static bool operator ==(JSONNode a, object b)
        {
            if (a is null || b is null || b is JSONNode) return ReferenceEquals(a, b);
            if (b is string s) return a.Value == s;
            if (b is int || b is float || b is double || b is long)
                return double.TryParse(a.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) && d == System.Convert.ToDouble(b);
            return false;
        }
        public static bool operator !=(JSONNode a, object b) { return !(a == b); }

        public static JSONNode Parse(string text)
        {
            var options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
            using (JsonDocument doc = JsonDocument.Parse(text, options))
                return Build(doc.RootElement);
        }

        static JSONNode Build(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var obj = new JSONClass();
                    foreach (JsonProperty p in e.EnumerateObject()) obj.items[p.Name] = Build(p.Value);
                    return obj;
                case JsonValueKind.Array:
                    var array = new JSONArray();
                    foreach (JsonElement item in e.EnumerateArray()) array.items.Add(Build(item));
                    return array;
                case JsonValueKind.String:
                    return new JSONNode { value = e.GetString() };
                case JsonValueKind.Null:
                    return new JSONNode();
                default:
                    return new JSONNode { value = e.GetRawText() };
            }
        }
    }

    public class JSONClass : JSONNode
    {
        internal readonly Dictionary<string, JSONNode> items = new Dictionary<string, JSONNode>();
        public override JSONNode this[string key]
        {
            // A missing key gives a plain JSONNode here, so node[key] == null is false; in
            // SimpleJSON the node for a missing key compares equal to null.
            get { return items.TryGetValue(key, out JSONNode n) ? n : new JSONNode(); }
        }
    }

    public class JSONArray : JSONNode
    {
        internal readonly List<JSONNode> items = new List<JSONNode>();
        public override JSONNode this[int index]
        {
            get { return index >= 0 && index < items.Count ? items[index] : new JSONNode(); }
        }
        public IEnumerator<JSONNode> GetEnumerator() { return items.GetEnumerator(); }
    }
}
