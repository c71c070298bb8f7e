// Replacement for MiniJSON (MiniJSON.Json), handing on to System.Text.Json: objects become Dictionary<string, object>,
// arrays List<object>, whole numbers long, other numbers double, then strings, bools and null; Serialize writes them back.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

namespace MiniJSON
{
	public static class Json
	{
		/// <summary>The parsed value, or null when the text is not JSON.</summary>
		public static object Deserialize(string json)
		{
			if (json == null) return null;
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json.TrimStart('\uFEFF')))
					return Convert(doc.RootElement);
			}
			catch (JsonException) { return null; }
		}

		static object Convert(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					Dictionary<string, object> dict = new Dictionary<string, object>();
					foreach (JsonProperty p in e.EnumerateObject()) dict[p.Name] = Convert(p.Value);
					return dict;
				case JsonValueKind.Array:
					List<object> list = new List<object>();
					foreach (JsonElement i in e.EnumerateArray()) list.Add(Convert(i));
					return list;
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number:
					long l;
					return e.TryGetInt64(out l) ? (object)l : e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}

		public static string Serialize(object obj)
		{
			MemoryStream ms = new MemoryStream();
			using (Utf8JsonWriter w = new Utf8JsonWriter(ms, new JsonWriterOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
				Write(w, obj);
			return Encoding.UTF8.GetString(ms.ToArray());
		}

		static void Write(Utf8JsonWriter w, object v)
		{
			if (v == null) w.WriteNullValue();
			else if (v is string || v is char || v is Enum) w.WriteStringValue(v.ToString());
			else if (v is bool) w.WriteBooleanValue((bool)v);
			else if (v is IDictionary)
			{
				w.WriteStartObject();
				foreach (DictionaryEntry de in (IDictionary)v) { w.WritePropertyName(de.Key.ToString()); Write(w, de.Value); }
				w.WriteEndObject();
			}
			else if (v is IEnumerable)
			{
				w.WriteStartArray();
				foreach (object i in (IEnumerable)v) Write(w, i);
				w.WriteEndArray();
			}
			else if (v is float || v is double || v is decimal) w.WriteRawValue(System.Convert.ToDouble(v).ToString("R", CultureInfo.InvariantCulture));
			else if (v is IConvertible) w.WriteRawValue(System.Convert.ToInt64(v).ToString(CultureInfo.InvariantCulture));
			else w.WriteStringValue(v.ToString());
		}
	}
}
