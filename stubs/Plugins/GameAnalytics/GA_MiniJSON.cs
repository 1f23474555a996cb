// Stand-in for the GameAnalytics SDK's MiniJSON decoder (global namespace): objects become Hashtable, arrays
// ArrayList, numbers double; null when the text is not JSON.
using System.Collections;
using System.Text.Json;

public static class GA_MiniJSON
{
	public static object JsonDecode(string json)
	{
		if (string.IsNullOrEmpty(json))
			return null;
		try
		{
			using (JsonDocument document = JsonDocument.Parse(json))
				return Convert(document.RootElement);
		}
		catch (JsonException)
		{
			return null;
		}
	}

	static object Convert(JsonElement element)
	{
		switch (element.ValueKind)
		{
			case JsonValueKind.Object:
				var table = new Hashtable();
				foreach (JsonProperty property in element.EnumerateObject())
					table[property.Name] = Convert(property.Value);
				return table;
			case JsonValueKind.Array:
				var list = new ArrayList();
				foreach (JsonElement item in element.EnumerateArray())
					list.Add(Convert(item));
				return list;
			case JsonValueKind.String: return element.GetString();
			case JsonValueKind.Number: return element.GetDouble();
			case JsonValueKind.True: return true;
			case JsonValueKind.False: return false;
			default: return null;
		}
	}
}
