// Stand-in for the JSONObject class of the JSON plug-in: parses with System.Text.Json. An object keeps its
// keys and, in the same order, its fields (read with GetField); a string keeps its text in str; a number or
// a bool keeps its JSON text in str; an array or null keeps nothing.
using System.Collections.Generic;
using System.Text.Json;

public class JSONObject {
	public List<string> keys;
	List<JSONObject> list;
	public string str;

	public JSONObject(string json) {
		using (JsonDocument document = JsonDocument.Parse(json)) {
			Fill(document.RootElement);
		}
	}

	JSONObject(JsonElement element) {
		Fill(element);
	}

	void Fill(JsonElement element) {
		switch (element.ValueKind) {
		case JsonValueKind.Object:
			keys = new List<string>();
			list = new List<JSONObject>();
			foreach (JsonProperty property in element.EnumerateObject()) {
				keys.Add(property.Name);
				list.Add(new JSONObject(property.Value));
			}
			break;
		case JsonValueKind.Array:
			break;
		case JsonValueKind.String:
			str = element.GetString();
			break;
		case JsonValueKind.Null:
			break;
		default:
			str = element.GetRawText();
			break;
		}
	}

	public JSONObject GetField(string key) {
		if (keys == null) {
			return null;
		}
		int index = keys.IndexOf(key);
		return index < 0 ? null : list[index];
	}
}
