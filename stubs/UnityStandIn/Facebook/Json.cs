// Stand-in for Facebook.MiniJSON (shipped with the Facebook SDK): real JSON on System.Text.Json.
// Objects become Dictionary<string, object>, arrays List<object>, integers long, other numbers
// double, then bool, string and null; Deserialize answers null for text that is not JSON. NUL
// characters after the text are ignored: the game's decrypted request payloads come zero-padded.
using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace Facebook.MiniJSON {
	public static class Json {
		public static object Deserialize(string json) {
			if (json == null) {
				return null;
			}
			try {
				using (JsonDocument document = JsonDocument.Parse(json.TrimEnd('\0'))) {
					return Read(document.RootElement);
				}
			} catch (JsonException) {
				return null;
			}
		}

		static object Read(JsonElement e) {
			switch (e.ValueKind) {
				case JsonValueKind.Object:
					Dictionary<string, object> obj = new Dictionary<string, object>();
					foreach (JsonProperty p in e.EnumerateObject()) {
						obj[p.Name] = Read(p.Value);
					}
					return obj;
				case JsonValueKind.Array:
					List<object> list = new List<object>();
					foreach (JsonElement item in e.EnumerateArray()) {
						list.Add(Read(item));
					}
					return list;
				case JsonValueKind.String:
					return e.GetString();
				case JsonValueKind.Number:
					long l;
					if (e.TryGetInt64(out l)) {
						return l;
					}
					return e.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}

		static readonly JsonSerializerOptions Options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		public static string Serialize(object obj) {
			return JsonSerializer.Serialize(obj, Options);
		}
	}
}
