// Stand-in for the JSONObject library: a JSON value built from text with System.Text.Json; an
// object's members are in keys and list, an array's items in list, a string in str.
using System.Collections.Generic;
using System.Text.Json;

public class JSONObject
{
    public List<JSONObject> list = new List<JSONObject>();
    public List<string> keys = new List<string>();
    public string str;

    public JSONObject(string text) : this(JsonDocument.Parse(text).RootElement)
    {
    }

    private JSONObject(JsonElement element)
    {
        switch (element.ValueKind)
        {
            case JsonValueKind.Object:
                foreach (JsonProperty property in element.EnumerateObject())
                {
                    this.keys.Add(property.Name);
                    this.list.Add(new JSONObject(property.Value));
                }
                break;
            case JsonValueKind.Array:
                foreach (JsonElement item in element.EnumerateArray())
                {
                    this.list.Add(new JSONObject(item));
                }
                break;
            case JsonValueKind.String:
                this.str = element.GetString();
                break;
        }
    }
}
