// Stand-in for the Android Native Plugin's MiniJSON (ANMiniJSON.Json): a stand-in that hands the text to System.Text.Json
// and returns Dictionary<string, object>, List<object>, string, long, double, bool or null.
using System.Collections.Generic;
using System.Text.Json;

namespace ANMiniJSON {
	public static class Json {
		public static object Deserialize(string json) {
			if (json == null) return null;
			try {
				using (JsonDocument doc = JsonDocument.Parse(json)) {
					return Value(doc.RootElement);
				}
			} catch (JsonException) {
				return null;
			}
		}

		static object Value(JsonElement e) {
			switch (e.ValueKind) {
				case JsonValueKind.Object:
					Dictionary<string, object> dict = new Dictionary<string, object>();
					foreach (JsonProperty p in e.EnumerateObject()) dict[p.Name] = Value(p.Value);
					return dict;
				case JsonValueKind.Array:
					List<object> list = new List<object>();
					foreach (JsonElement item in e.EnumerateArray()) list.Add(Value(item));
					return list;
				case JsonValueKind.String:
					return e.GetString();
				case JsonValueKind.Number:
					long n;
					if (e.TryGetInt64(out n)) return n;
					return e.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}
	}
}
