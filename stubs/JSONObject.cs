// Stand-in for the JSONObject class that the Unity project carried, which no registry serves:
// objects and arrays built with AddField and Add, printed as compact JSON, and parsed from the
// phones' messages with System.Text.Json so that SocketTest can read their fields.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;

public class JSONObject
{
    public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY }

    public Type type;
    public string str;
    public float n;
    public List<string> keys = new List<string>();
    public List<JSONObject> list = new List<JSONObject>();

    public JSONObject(Type t)
    {
        type = t;
    }

    public JSONObject(JsonElement element)
    {
        switch (element.ValueKind)
        {
            case JsonValueKind.Object:
                type = Type.OBJECT;
                foreach (JsonProperty field in element.EnumerateObject()) AddField(field.Name, new JSONObject(field.Value));
                break;
            case JsonValueKind.Array:
                type = Type.ARRAY;
                foreach (JsonElement item in element.EnumerateArray()) Add(new JSONObject(item));
                break;
            case JsonValueKind.String:
                type = Type.STRING;
                str = element.GetString();
                break;
            case JsonValueKind.Number:
                type = Type.NUMBER;
                n = element.GetSingle();
                break;
        }
    }

    /// <summary>The field with this name, or null.</summary>
    public JSONObject this[string name] => keys.Contains(name) ? list[keys.IndexOf(name)] : null;

    public void Add(JSONObject obj)
    {
        list.Add(obj);
    }

    /// <summary>A field makes this an object, even one made as an ARRAY.</summary>
    public void AddField(string name, JSONObject obj)
    {
        type = Type.OBJECT;
        keys.Add(name);
        list.Add(obj);
    }

    public void AddField(string name, string val) => AddField(name, new JSONObject(Type.STRING) { str = val });
    public void AddField(string name, float val) => AddField(name, new JSONObject(Type.NUMBER) { n = val });
    public void AddField(string name, int val) => AddField(name, (float)val);

    /// <summary>Compact JSON; the stand-in writes no pretty form.</summary>
    public string Print(bool pretty)
    {
        switch (type)
        {
            case Type.STRING: return JsonSerializer.Serialize(str);
            case Type.NUMBER: return n.ToString(CultureInfo.InvariantCulture);
            case Type.ARRAY: return "[" + string.Join(",", list.Select(item => item.Print(false))) + "]";
            case Type.OBJECT: return "{" + string.Join(",", keys.Select((key, i) => JsonSerializer.Serialize(key) + ":" + list[i].Print(false))) + "}";
            default: return "null";
        }
    }
}
