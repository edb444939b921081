// Stand-in for Facebook.MiniJSON (shipped with the Facebook SDK): real JSON on System.Text.Json.
// Objects become Dictionary<string, object>, arrays List<object>, integers long, other numbers
// double, then bool, string and null; Deserialize answers null for text that is not JSON. NUL
// characters after the text are ignored: the game's decrypted request payloads come zero-padded.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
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

		/// <summary>Dictionaries become objects, lists arrays; numbers are written culture-invariant,
		/// anything else as its text.</summary>
		public static string Serialize(object obj) {
			StringBuilder sb = new StringBuilder();
			Write(sb, obj);
			return sb.ToString();
		}

		static void Write(StringBuilder sb, object value) {
			if (value == null) {
				sb.Append("null");
			} else if (value is string) {
				WriteString(sb, (string)value);
			} else if (value is bool) {
				sb.Append((bool)value ? "true" : "false");
			} else if (value is IDictionary) {
				sb.Append('{');
				bool first = true;
				foreach (DictionaryEntry entry in (IDictionary)value) {
					if (!first) {
						sb.Append(',');
					}
					first = false;
					WriteString(sb, entry.Key.ToString());
					sb.Append(':');
					Write(sb, entry.Value);
				}
				sb.Append('}');
			} else if (value is IList) {
				sb.Append('[');
				bool first = true;
				foreach (object item in (IList)value) {
					if (!first) {
						sb.Append(',');
					}
					first = false;
					Write(sb, item);
				}
				sb.Append(']');
			} else if (value is char) {
				WriteString(sb, value.ToString());
			} else if (value is float || value is double) {
				double d = Convert.ToDouble(value, CultureInfo.InvariantCulture);
				if (double.IsNaN(d) || double.IsInfinity(d)) {
					sb.Append("null");
				} else if (value is float) {
					sb.Append(((float)value).ToString("R", CultureInfo.InvariantCulture));
				} else {
					sb.Append(d.ToString("R", CultureInfo.InvariantCulture));
				}
			} else if (value is Enum) {
				sb.Append(Convert.ToInt64(value, CultureInfo.InvariantCulture));
			} else if (value is IConvertible && IsNumber((IConvertible)value)) {
				sb.Append(((IConvertible)value).ToString(CultureInfo.InvariantCulture));
			} else {
				WriteString(sb, value.ToString());
			}
		}

		static bool IsNumber(IConvertible value) {
			switch (value.GetTypeCode()) {
				case TypeCode.SByte:
				case TypeCode.Byte:
				case TypeCode.Int16:
				case TypeCode.UInt16:
				case TypeCode.Int32:
				case TypeCode.UInt32:
				case TypeCode.Int64:
				case TypeCode.UInt64:
				case TypeCode.Decimal:
					return true;
				default:
					return false;
			}
		}

		static void WriteString(StringBuilder sb, string s) {
			sb.Append('"');
			foreach (char c in s) {
				switch (c) {
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\b': sb.Append("\\b"); break;
					case '\f': sb.Append("\\f"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					default:
						if (c < ' ') {
							sb.Append("\\u").Append(((int)c).ToString("x4"));
						} else {
							sb.Append(c);
						}
						break;
				}
			}
			sb.Append('"');
		}
	}
}
