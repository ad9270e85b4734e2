// Stand-in for Prime31's JSON helpers (Prime31.Json, MiniJsonExtensions, Prime31.Utils.logObject,
// Prime31.Extensions.ToStringFull): parsing and writing through System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace Prime31
{
	/// <summary>Shared JSON reading and writing for the plug-in stand-ins.</summary>
	internal static class JsonText
	{
		/// <summary>Objects become Hashtable/ArrayList (mini) or Dictionary/List; numbers are doubles; invalid text gives null.</summary>
		internal static object Parse(string json, bool mini)
		{
			if (json == null) return null;
			try { using (JsonDocument doc = JsonDocument.Parse(json)) return Convert(doc.RootElement, mini); }
			catch (JsonException) { return null; }
		}

		static object Convert(JsonElement e, bool mini)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					IDictionary d = mini ? (IDictionary)new Hashtable() : new Dictionary<string, object>();
					foreach (JsonProperty p in e.EnumerateObject()) d[p.Name] = Convert(p.Value, mini);
					return d;
				case JsonValueKind.Array:
					IList l = mini ? (IList)new ArrayList() : new List<object>();
					foreach (JsonElement x in e.EnumerateArray()) l.Add(Convert(x, mini));
					return l;
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number: return e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}

		internal static string Write(object value)
		{
			MemoryStream ms = new MemoryStream();
			using (Utf8JsonWriter w = new Utf8JsonWriter(ms, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
				Write(w, value);
			return Encoding.UTF8.GetString(ms.ToArray());
		}

		static void Write(Utf8JsonWriter w, object v)
		{
			if (v == null) w.WriteNullValue();
			else if (v is string) w.WriteStringValue((string)v);
			else if (v is bool) w.WriteBooleanValue((bool)v);
			else if (v is IDictionary)
			{
				w.WriteStartObject();
				foreach (DictionaryEntry e in (IDictionary)v) { w.WritePropertyName(e.Key.ToString()); Write(w, e.Value); }
				w.WriteEndObject();
			}
			else if (v is IEnumerable)
			{
				w.WriteStartArray();
				foreach (object x in (IEnumerable)v) Write(w, x);
				w.WriteEndArray();
			}
			else if (v is int || v is long || v is short || v is byte) w.WriteNumberValue(System.Convert.ToInt64(v));
			else if (v is double || v is float || v is decimal) w.WriteNumberValue(System.Convert.ToDouble(v));
			else w.WriteStringValue(v.ToString());
		}
	}

	public static class Json
	{
		/// <summary>Dictionary&lt;string, object&gt; / List&lt;object&gt; / string / double / bool, or null for invalid JSON.</summary>
		public static object decode(string json) { return JsonText.Parse(json, false); }
		public static object jsonDecode(string json) { return JsonText.Parse(json, false); }
	}

	public static class Utils
	{
		public static void logObject(object obj) { UnityEngine.Debug.Log(JsonText.Write(obj)); }
	}

	public static class Extensions
	{
		public static string ToStringFull(this IDictionary source) { return source == null ? "null" : JsonText.Write(source); }
	}
}

/// <summary>MiniJSON's string and collection extensions (global namespace, as the plug-in has them).</summary>
public static class MiniJsonExtensions
{
	public static Hashtable hashtableFromJson(this string json) { return Prime31.JsonText.Parse(json, true) as Hashtable; }
	public static ArrayList arrayListFromJson(this string json) { return Prime31.JsonText.Parse(json, true) as ArrayList; }
	public static string toJson(this IDictionary obj) { return Prime31.JsonText.Write(obj); }
	public static string toJson(this IList obj) { return Prime31.JsonText.Write(obj); }
}
