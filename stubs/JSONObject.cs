// Stand-in for the JSONObject asset: reads JSON, handing on to System.Text.Json.
using System.Linq;
using System.Text.Json;

public class JSONObject
{
    readonly JsonElement m_Element;

    public JSONObject(string text) : this(JsonDocument.Parse(text).RootElement) { }
    JSONObject(JsonElement element) { m_Element = element; }

    public JSONObject GetField(string name) =>
        m_Element.ValueKind == JsonValueKind.Object && m_Element.TryGetProperty(name, out var value) ? new JSONObject(value) : null;

    public int Count => m_Element.ValueKind == JsonValueKind.Array ? m_Element.GetArrayLength()
        : m_Element.ValueKind == JsonValueKind.Object ? m_Element.EnumerateObject().Count() : 0;

    /// <summary>
    /// Throws on an object, since JsonElement indexes only arrays; the asset's JSONObject gives its
    /// i-th field.
    /// </summary>
    public JSONObject this[int index] => new JSONObject(m_Element[index]);

    public string str => m_Element.ValueKind == JsonValueKind.String ? m_Element.GetString() : null;
}
