// Stand-in for MiniJSON, the small JSON library that the game ships with; written for this project.
// It hands the work on to System.Text.Json and gives the boxed types that the game's code unboxes:
// objects as Dictionary<string, object>, arrays as List<object>, whole numbers as Int32 (Int64 when
// too large), other numbers as Single, strings, bools and null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace MiniJSON
{
	public static class Json
	{
		#region Deserialize

		// Returns null when the text is not valid JSON.
		public static object Deserialize(string json)
		{
			if (string.IsNullOrEmpty(json)) return null;

			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json.TrimStart('\uFEFF')))
				{
					return ToObject(doc.RootElement);
				}
			}
			catch (JsonException)
			{
				return null;
			}
		}

		static object ToObject(JsonElement e)
		{
			switch (e.ValueKind)
			{
			case JsonValueKind.Object:
				var dic = new Dictionary<string, object>();
				foreach (JsonProperty p in e.EnumerateObject())
					dic[p.Name] = ToObject(p.Value);
				return dic;
			case JsonValueKind.Array:
				var list = new List<object>();
				foreach (JsonElement item in e.EnumerateArray())
					list.Add(ToObject(item));
				return list;
			case JsonValueKind.String:
				return e.GetString();
			case JsonValueKind.Number:
				return ToNumber(e.GetRawText());
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
			}
		}

		// "10" is a whole number (Int32, or Int64 when too large); "10.0", "0.1" and "1e3" are Single.
		static object ToNumber(string raw)
		{
			if (raw.IndexOfAny(new char[] { '.', 'e', 'E' }) < 0)
			{
				int i;
				if (int.TryParse(raw, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out i)) return i;
				long l;
				if (long.TryParse(raw, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out l)) return l;
			}
			return float.Parse(raw, NumberStyles.Float, CultureInfo.InvariantCulture);
		}

		#endregion

		#region Serialize

		public static string Serialize(object obj)
		{
			var options = new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
			using (var stream = new MemoryStream())
			{
				using (var writer = new Utf8JsonWriter(stream, options))
				{
					WriteValue(writer, obj);
				}
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		static void WriteValue(Utf8JsonWriter w, object obj)
		{
			if (obj == null) { w.WriteNullValue(); return; }
			if (obj is string) { w.WriteStringValue((string)obj); return; }
			if (obj is bool) { w.WriteBooleanValue((bool)obj); return; }
			if (obj is char) { w.WriteStringValue(obj.ToString()); return; }
			if (obj is Enum)
			{
				WriteValue(w, Convert.ChangeType(obj, Enum.GetUnderlyingType(obj.GetType())));
				return;
			}

			IDictionary dic = obj as IDictionary;
			if (dic != null)
			{
				w.WriteStartObject();
				foreach (DictionaryEntry entry in dic)
				{
					w.WritePropertyName(entry.Key.ToString());
					WriteValue(w, entry.Value);
				}
				w.WriteEndObject();
				return;
			}

			IList list = obj as IList;
			if (list != null)
			{
				w.WriteStartArray();
				foreach (object item in list)
					WriteValue(w, item);
				w.WriteEndArray();
				return;
			}

			switch (Type.GetTypeCode(obj.GetType()))
			{
			case TypeCode.SByte:
			case TypeCode.Int16:
			case TypeCode.Int32:
			case TypeCode.Int64:
				w.WriteNumberValue(Convert.ToInt64(obj)); return;
			case TypeCode.Byte:
			case TypeCode.UInt16:
			case TypeCode.UInt32:
			case TypeCode.UInt64:
				w.WriteNumberValue(Convert.ToUInt64(obj)); return;
			case TypeCode.Single:
				float f = (float)obj;
				if (float.IsNaN(f) || float.IsInfinity(f)) w.WriteNullValue();
				else w.WriteNumberValue(f);
				return;
			case TypeCode.Double:
				double d = (double)obj;
				if (double.IsNaN(d) || double.IsInfinity(d)) w.WriteNullValue();
				else w.WriteNumberValue(d);
				return;
			case TypeCode.Decimal:
				w.WriteNumberValue((decimal)obj); return;
			}

			w.WriteStringValue(obj.ToString());
		}

		#endregion
	}
}
