// Stand-in for the SimpleJSON script: the parsing is handed to System.Text.Json.
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace SimpleJSON
{
    /// <summary>
    /// Wraps a cloned JsonElement in each node, and the indexers here only read, while SimpleJSON's
    /// indexers also set values and build nodes.
    /// </summary>
    public static class JSON
    {
        public static JSONNode Parse(string text)
        {
            using (JsonDocument document = JsonDocument.Parse(text))
            {
                return JSONNode.From(document.RootElement.Clone());
            }
        }
    }

    // A node for a missing key or index holds no element: its Value is "" and AsInt 0.
    public class JSONNode
    {
        protected JsonElement element;
        protected bool exists;

        internal static JSONNode From(JsonElement element)
        {
            JSONNode node = element.ValueKind == JsonValueKind.Array ? new JSONArray() : new JSONNode();
            node.element = element;
            node.exists = true;
            return node;
        }

        public JSONNode this[string key]
        {
            get
            {
                JsonElement child;
                if (exists && element.ValueKind == JsonValueKind.Object && element.TryGetProperty(key, out child))
                {
                    return From(child);
                }
                // A missing key gives a plain node that compares unequal to null here, unlike
                // SimpleJSON, whose node for a missing key equals null.
                return new JSONNode();
            }
        }

        public JSONNode this[int index]
        {
            get
            {
                if (exists && element.ValueKind == JsonValueKind.Array && index >= 0 && index < element.GetArrayLength())
                {
                    return From(element[index]);
                }
                return new JSONNode();
            }
        }

        public string Value
        {
            get
            {
                if (!exists || element.ValueKind == JsonValueKind.Null)
                {
                    return string.Empty;
                }
                return element.ValueKind == JsonValueKind.String ? element.GetString() : element.GetRawText();
            }
        }

        public int AsInt
        {
            get
            {
                double number;
                double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
                return (int)number;
            }
        }

        public JSONArray AsArray
        {
            get { return this as JSONArray; }
        }

        public IEnumerable<JSONNode> Childs
        {
            get
            {
                if (exists && element.ValueKind == JsonValueKind.Array)
                {
                    foreach (JsonElement child in element.EnumerateArray())
                    {
                        yield return From(child);
                    }
                }
                else if (exists && element.ValueKind == JsonValueKind.Object)
                {
                    foreach (JsonProperty property in element.EnumerateObject())
                    {
                        yield return From(property.Value);
                    }
                }
            }
        }

        public static implicit operator string(JSONNode node)
        {
            return node is null ? null : node.Value;
        }
    }

    public class JSONArray : JSONNode
    {
    }
}
