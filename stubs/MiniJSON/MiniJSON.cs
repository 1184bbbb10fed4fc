// Stand-in for the MiniJSON helper (MiniJSON.jsonEncode and the MiniJsonExtensions string/Hashtable
// extensions). JSON objects become Hashtable, arrays ArrayList, numbers double, and strings, true,
// false and null themselves; writing takes dictionaries, lists and arrays, strings, numbers, enums (as
// their number) and bools. Text that is not JSON reads as null, and a value that can't be written
// makes the whole result null, as MiniJSON does. The parsing and writing are System.Text.Json's.
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

public class MiniJSON
{
	static readonly JsonWriterOptions writerOptions = new JsonWriterOptions
	{
		Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
	};

	static readonly JsonDocumentOptions documentOptions = new JsonDocumentOptions
	{
		AllowTrailingCommas = true,
	};

	/// <summary>
	/// The value of the JSON text (Hashtable, ArrayList, double, string, bool or null), or null when
	/// the text is not JSON.
	/// </summary>
	internal static object jsonDecode(string json)
	{
		if (json == null)
		{
			return null;
		}
		try
		{
			using (JsonDocument doc = JsonDocument.Parse(json, documentOptions))
			{
				return toValue(doc.RootElement);
			}
		}
		catch (JsonException)
		{
			return null;
		}
	}

	static object toValue(JsonElement element)
	{
		switch (element.ValueKind)
		{
			case JsonValueKind.Object:
				Hashtable table = new Hashtable();
				foreach (JsonProperty property in element.EnumerateObject())
				{
					table[property.Name] = toValue(property.Value);
				}
				return table;
			case JsonValueKind.Array:
				ArrayList list = new ArrayList();
				foreach (JsonElement item in element.EnumerateArray())
				{
					list.Add(toValue(item));
				}
				return list;
			case JsonValueKind.String:
				return element.GetString();
			case JsonValueKind.Number:
				return element.GetDouble();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
		}
	}

	/// <summary>
	/// The JSON text of the value, or null when part of it can't be written.
	/// </summary>
	public static string jsonEncode(object json)
	{
		using (MemoryStream stream = new MemoryStream())
		{
			using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, writerOptions))
			{
				try
				{
					if (!writeValue(writer, json))
					{
						return null;
					}
				}
				catch (ArgumentException)
				{
					// NaN and infinities have no JSON form.
					return null;
				}
			}
			return Encoding.UTF8.GetString(stream.ToArray());
		}
	}

	static bool writeValue(Utf8JsonWriter writer, object value)
	{
		if (value == null)
		{
			writer.WriteNullValue();
		}
		else if (value is string)
		{
			writer.WriteStringValue((string)value);
		}
		else if (value is char)
		{
			writer.WriteStringValue(value.ToString());
		}
		else if (value is bool)
		{
			writer.WriteBooleanValue((bool)value);
		}
		else if (value is Enum)
		{
			writer.WriteNumberValue(Convert.ToInt64(value));
		}
		else if (value is float)
		{
			writer.WriteNumberValue((float)value);
		}
		else if (value is double)
		{
			writer.WriteNumberValue((double)value);
		}
		else if (value is decimal)
		{
			writer.WriteNumberValue((decimal)value);
		}
		else if (value is ulong)
		{
			writer.WriteNumberValue((ulong)value);
		}
		else if (value is int || value is long || value is short || value is sbyte || value is byte || value is uint || value is ushort)
		{
			writer.WriteNumberValue(Convert.ToInt64(value));
		}
		else if (value is IDictionary)
		{
			writer.WriteStartObject();
			foreach (DictionaryEntry entry in (IDictionary)value)
			{
				writer.WritePropertyName(entry.Key.ToString());
				if (!writeValue(writer, entry.Value))
				{
					return false;
				}
			}
			writer.WriteEndObject();
		}
		else if (value is IEnumerable)
		{
			writer.WriteStartArray();
			foreach (object item in (IEnumerable)value)
			{
				if (!writeValue(writer, item))
				{
					return false;
				}
			}
			writer.WriteEndArray();
		}
		else
		{
			return false;
		}
		return true;
	}
}

public static class MiniJsonExtensions
{
	public static string toJson(this Hashtable obj)
	{
		return MiniJSON.jsonEncode(obj);
	}

	/// <summary>
	/// The JSON object of the text, or null when the text is not a JSON object.
	/// </summary>
	public static Hashtable hashtableFromJson(this string json)
	{
		return MiniJSON.jsonDecode(json) as Hashtable;
	}
}
