// Stand-in for SimpleJSON, the JSON reader CUI.Lookup.cs uses for stored receipts (base64 of JSON text);
// the parsing is System.Text.Json's.
using System;
using System.Text.Json;

namespace SimpleJSON
{
    public class JSONNode
    {
        private readonly JsonElement m_element;

        private JSONNode(JsonElement element) { m_element = element; }

        public static JSONNode LoadFromBase64(string aBase64)
        {
            return new JSONNode(JsonDocument.Parse(Convert.FromBase64String(aBase64)).RootElement);
        }

        // A value's text (a number as written), or null when the key is absent.
        public string this[string aKey]
        {
            get
            {
                JsonElement value;
                if (!m_element.TryGetProperty(aKey, out value)) return null;
                return value.ValueKind == JsonValueKind.String ? value.GetString() : value.GetRawText();
            }
        }
    }
}
