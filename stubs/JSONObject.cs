// Replacement for the JSONObject class that gunInfo reads its gun data with: an object or array
// keeps its values in order in list, a string its text in str. Parsing is System.Text.Json's.
using System.Collections.Generic;
using System.Text.Json;

public class JSONObject
{
    public List<JSONObject> list = new List<JSONObject>();
    public string str;
    readonly Dictionary<string, JSONObject> fields = new Dictionary<string, JSONObject>();

    public JSONObject(string text) : this(JsonDocument.Parse(text).RootElement)
    {
    }

    JSONObject(JsonElement e)
    {
        if (e.ValueKind == JsonValueKind.Object)
        {
            foreach (JsonProperty p in e.EnumerateObject())
            {
                fields[p.Name] = new JSONObject(p.Value);
                list.Add(fields[p.Name]);
            }
        }
        else if (e.ValueKind == JsonValueKind.Array)
        {
            foreach (JsonElement v in e.EnumerateArray())
            {
                list.Add(new JSONObject(v));
            }
        }
        else
        {
            str = e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
        }
    }

    public JSONObject GetField(string name)
    {
        return fields.TryGetValue(name, out JSONObject v) ? v : null;
    }
}
