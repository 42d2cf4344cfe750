// Stand-in for Unity's JsonUtility, on its rules: public and [SerializeField] fields of
// [Serializable] classes and structs, arrays and List<T>; field initializers run; properties,
// dictionaries and static fields are left out.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public static class JsonUtility
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		public static string ToJson(object obj) { return ToJson(obj, false); }
		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null) return "";
			using (MemoryStream ms = new MemoryStream())
			{
				using (Utf8JsonWriter w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = prettyPrint, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
					WriteObject(w, obj);
				return Encoding.UTF8.GetString(ms.ToArray());
			}
		}

		public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
		public static object FromJson(string json, Type type)
		{
			// Unity's FromJson throws ArgumentException for MonoBehaviour and ScriptableObject
			// types. This stub makes no such check and simply builds the instance with
			// Activator.CreateInstance.
			object target = Activator.CreateInstance(type, true);
			FromJsonOverwrite(json, target);
			return target;
		}
		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			if (string.IsNullOrEmpty(json)) return;
			JsonDocument doc;
			try { doc = JsonDocument.Parse(json); }
			catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message); }
			using (doc) ReadInto(doc.RootElement, objectToOverwrite);
		}

		static IEnumerable<FieldInfo> SerializedFields(Type t)
		{
			List<Type> chain = new List<Type>();
			for (Type b = t; b != null && b != typeof(object) && b != typeof(Object) && b != typeof(ValueType); b = b.BaseType) chain.Insert(0, b);
			// Fields whose type derives from UnityEventBase are dropped from both writing and
			// reading here. Unity's JsonUtility writes a UnityEvent like any other serializable
			// class.
			foreach (Type b in chain)
				foreach (FieldInfo f in b.GetFields(Fields | BindingFlags.DeclaredOnly))
					if (Serializer.IsSerialized(f) && !typeof(Events.UnityEventBase).IsAssignableFrom(f.FieldType)) yield return f;
		}

		static void WriteObject(Utf8JsonWriter w, object obj)
		{
			w.WriteStartObject();
			foreach (FieldInfo f in SerializedFields(obj.GetType()))
			{
				w.WritePropertyName(f.Name);
				WriteValue(w, f.GetValue(obj), f.FieldType, 0);
			}
			w.WriteEndObject();
		}

		static void WriteValue(Utf8JsonWriter w, object v, Type t, int depth)
		{
			if (t == typeof(string)) { w.WriteStringValue((string)v ?? ""); return; }
			if (t == typeof(bool)) { w.WriteBooleanValue((bool)v); return; }
			if (t.IsEnum) { w.WriteNumberValue(Convert.ToInt64(v)); return; }
			if (t == typeof(float)) { w.WriteRawValue(((float)v).ToString("R", CultureInfo.InvariantCulture)); return; }
			if (t == typeof(double)) { w.WriteRawValue(((double)v).ToString("R", CultureInfo.InvariantCulture)); return; }
			if (t.IsPrimitive) { w.WriteRawValue(Convert.ToString(v, CultureInfo.InvariantCulture)); return; }
			if (typeof(Object).IsAssignableFrom(t)) { w.WriteStartObject(); w.WriteNumber("instanceID", v is Object o && o ? o.GetInstanceID() : 0); w.WriteEndObject(); return; }
			if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
			{
				Type e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
				w.WriteStartArray();
				if (v != null && depth < 10) foreach (object item in (IEnumerable)v) WriteValue(w, item, e, depth + 1);
				w.WriteEndArray();
				return;
			}
			if (v == null) v = Activator.CreateInstance(t, true);
			if (depth > 10) { w.WriteStartObject(); w.WriteEndObject(); return; }
			w.WriteStartObject();
			foreach (FieldInfo f in SerializedFields(t)) { w.WritePropertyName(f.Name); WriteValue(w, f.GetValue(v), f.FieldType, depth + 1); }
			w.WriteEndObject();
		}

		static void ReadInto(JsonElement e, object target)
		{
			if (e.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON parse error: the root is not an object.");
			foreach (FieldInfo f in SerializedFields(target.GetType()))
				if (e.TryGetProperty(f.Name, out JsonElement v)) f.SetValue(target, ReadValue(v, f.FieldType, f.GetValue(target)));
		}

		static object ReadValue(JsonElement e, Type t, object existing)
		{
			if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : existing;
			if (t == typeof(bool)) return e.ValueKind == JsonValueKind.True || (e.ValueKind == JsonValueKind.Number && e.GetDouble() != 0);
			if (t.IsEnum) return Enum.ToObject(t, e.GetInt64());
			if (t.IsPrimitive) return Convert.ChangeType(e.GetDouble(), t, CultureInfo.InvariantCulture);
			if (typeof(Object).IsAssignableFrom(t)) return existing;
			if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
			{
				Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
				List<object> items = new List<object>();
				if (e.ValueKind == JsonValueKind.Array) foreach (JsonElement item in e.EnumerateArray()) items.Add(ReadValue(item, et, null));
				if (t.IsArray) { Array a = Array.CreateInstance(et, items.Count); for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i); return a; }
				IList list = (IList)Activator.CreateInstance(t);
				foreach (object item in items) list.Add(item);
				return list;
			}
			object obj = existing ?? Activator.CreateInstance(t, true);
			if (e.ValueKind == JsonValueKind.Object)
				foreach (FieldInfo f in SerializedFields(t))
					if (e.TryGetProperty(f.Name, out JsonElement v)) f.SetValue(obj, ReadValue(v, f.FieldType, f.GetValue(obj)));
			return obj;
		}
	}
}
