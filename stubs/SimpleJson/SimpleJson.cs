// Stand-in for the simple-json library: JSON text to and from plain objects, handing the work on to System.Text.Json.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace SimpleJson
{
	public static class SimpleJson
	{
		/// <summary>
		/// Writes dictionaries as objects, lists and arrays as arrays, and strings, int/long/float/double numbers, booleans and null;
		/// any other value is written as its text. Null when the value cannot be written.
		/// </summary>
		public static string SerializeObject(object json)
		{
			try
			{
				using (MemoryStream stream = new MemoryStream())
				{
					using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
					{
						WriteValue(writer, json);
					}
					return Encoding.UTF8.GetString(stream.ToArray());
				}
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Parses JSON text: objects become JsonObject, arrays JsonArray, integers long, other numbers double.
		/// False (and a null result) when the text is not valid JSON.
		/// </summary>
		public static bool TryDeserializeObject(string json, out object obj)
		{
			obj = null;
			if (json == null)
			{
				return false;
			}
			try
			{
				using (JsonDocument document = JsonDocument.Parse(json))
				{
					obj = ReadValue(document.RootElement);
				}
				return true;
			}
			catch (JsonException)
			{
				return false;
			}
		}

		private static object ReadValue(JsonElement element)
		{
			switch (element.ValueKind)
			{
				case JsonValueKind.Object:
					JsonObject obj = new JsonObject();
					foreach (JsonProperty property in element.EnumerateObject())
					{
						obj[property.Name] = ReadValue(property.Value);
					}
					return obj;
				case JsonValueKind.Array:
					JsonArray array = new JsonArray(element.GetArrayLength());
					foreach (JsonElement item in element.EnumerateArray())
					{
						array.Add(ReadValue(item));
					}
					return array;
				case JsonValueKind.String:
					return element.GetString();
				case JsonValueKind.Number:
					long integer;
					if (element.TryGetInt64(out integer))
					{
						return integer;
					}
					return element.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}

		private static void WriteValue(Utf8JsonWriter writer, object value)
		{
			if (value == null)
			{
				writer.WriteNullValue();
			}
			else if (value is string)
			{
				writer.WriteStringValue((string)value);
			}
			else if (value is bool)
			{
				writer.WriteBooleanValue((bool)value);
			}
			else if (value is float)
			{
				writer.WriteNumberValue((float)value);
			}
			else if (value is double)
			{
				writer.WriteNumberValue((double)value);
			}
			else if (value is int || value is long)
			{
				writer.WriteNumberValue(Convert.ToInt64(value, CultureInfo.InvariantCulture));
			}
			else if (value is IDictionary)
			{
				writer.WriteStartObject();
				foreach (DictionaryEntry entry in (IDictionary)value)
				{
					writer.WritePropertyName(Convert.ToString(entry.Key, CultureInfo.InvariantCulture));
					WriteValue(writer, entry.Value);
				}
				writer.WriteEndObject();
			}
			else if (value is JsonObject)
			{
				writer.WriteStartObject();
				foreach (var entry in (JsonObject)value)
				{
					writer.WritePropertyName(entry.Key);
					WriteValue(writer, entry.Value);
				}
				writer.WriteEndObject();
			}
			else if (value is IEnumerable)
			{
				writer.WriteStartArray();
				foreach (object item in (IEnumerable)value)
				{
					WriteValue(writer, item);
				}
				writer.WriteEndArray();
			}
			else
			{
				writer.WriteStringValue(Convert.ToString(value, CultureInfo.InvariantCulture));
			}
		}
	}
}
