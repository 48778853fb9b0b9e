// Stand-in for the MiniJSON plug-in: Serialize/Deserialize of dictionaries, lists, numbers, strings and bools,
// handed on to System.Text.Json.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace MiniJSON
{
	public static class Json
	{
		public static string Serialize(object obj) => JsonSerializer.Serialize(obj);

		/// <summary>Dictionary&lt;string, object&gt;, List&lt;object&gt;, long, double, string, bool or null; null when the text does not parse.</summary>
		public static object Deserialize(string json)
		{
			if (json == null) return null;
			try {
				using (var doc = JsonDocument.Parse(json)) return Convert(doc.RootElement);
			} catch (JsonException) {
				return null;
			}
		}

		static object Convert(JsonElement e)
		{
			switch (e.ValueKind) {
			case JsonValueKind.Object: return e.EnumerateObject().ToDictionary(p => p.Name, p => Convert(p.Value));
			case JsonValueKind.Array: return e.EnumerateArray().Select(Convert).ToList();
			case JsonValueKind.String: return e.GetString();
			case JsonValueKind.Number: return e.TryGetInt64(out var l) ? (object)l : e.GetDouble();
			case JsonValueKind.True: return true;
			case JsonValueKind.False: return false;
			default: return null;
			}
		}
	}
}
