// Stand-in for UnityEngine.JsonUtility (the engine's JSON serializer): real JSON over System.Text.Json, with Unity's
// field rules: public or [SerializeField] instance fields (base class first; not readonly, static or [NonSerialized]),
// of numbers, bool, string, enum (as a number), [Serializable] classes and structs, and arrays and List<T> of these.
// Properties, dictionaries, engine objects and other types are skipped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
	public static class JsonUtility
	{
		/// <summary>Nested objects deeper than this are written empty, as Unity stops at its depth limit.</summary>
		const int MaxDepth = 10;

		static readonly Dictionary<Type, List<FieldInfo>> _fields = new Dictionary<Type, List<FieldInfo>>();

		/// <summary>Null strings are written "", null objects as their defaults, null arrays and lists as []. Null gives "".</summary>
		public static string ToJson(object obj)
		{
			if (obj == null)
				return string.Empty;
			using (MemoryStream stream = new MemoryStream())
			{
				JsonWriterOptions options = new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
				using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, options))
					WriteObject(writer, obj, obj.GetType(), 0);
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		/// <summary>
		/// Makes a T with its parameterless constructor and sets the fields whose keys are present, so missing keys keep
		/// the field initialisers. Unknown keys and values of the wrong kind are ignored. Null or "" gives default(T).
		/// </summary>
		public static T FromJson<T>(string json)
		{
			if (string.IsNullOrEmpty(json))
				return default(T);
			using (JsonDocument document = JsonDocument.Parse(json))
			{
				if (document.RootElement.ValueKind != JsonValueKind.Object)
					throw new ArgumentException("JSON must represent an object type.");
				return (T)ReadObject(document.RootElement, New(typeof(T)));
			}
		}

		static void WriteObject(Utf8JsonWriter writer, object obj, Type type, int depth)
		{
			writer.WriteStartObject();
			if (depth < MaxDepth)
			{
				foreach (FieldInfo field in Fields(type))
				{
					writer.WritePropertyName(field.Name);
					WriteValue(writer, field.FieldType, field.GetValue(obj), depth);
				}
			}
			writer.WriteEndObject();
		}

		static void WriteValue(Utf8JsonWriter writer, Type type, object value, int depth)
		{
			if (type == typeof(string))
				writer.WriteStringValue((string)value ?? string.Empty);
			else if (type == typeof(bool))
				writer.WriteBooleanValue((bool)value);
			else if (type == typeof(float))
				writer.WriteNumberValue((float)value);
			else if (type == typeof(double))
				writer.WriteNumberValue((double)value);
			else if (type.IsPrimitive || type.IsEnum)
				writer.WriteNumberValue(Convert.ToInt64(value));
			else if (IsCollection(type))
			{
				writer.WriteStartArray();
				if (value != null)
				{
					foreach (object item in (IList)value)
						WriteValue(writer, ElementType(type), item, depth + 1);
				}
				writer.WriteEndArray();
			}
			else
				WriteObject(writer, value ?? New(type), type, depth + 1);
		}

		static object ReadObject(JsonElement json, object target)
		{
			foreach (FieldInfo field in Fields(target.GetType()))
			{
				JsonElement value;
				if (json.TryGetProperty(field.Name, out value) == false || value.ValueKind == JsonValueKind.Null)
					continue;
				try
				{
					field.SetValue(target, ReadValue(value, field.FieldType, field.GetValue(target)));
				}
				catch (InvalidOperationException) { }	// a value of the wrong kind keeps the field
				catch (FormatException) { }
				catch (OverflowException) { }
			}
			return target;
		}

		static object ReadValue(JsonElement json, Type type, object existing)
		{
			if (type == typeof(string))
				return json.GetString();
			if (type == typeof(bool))
				return json.GetBoolean();
			if (type == typeof(float))
				return json.GetSingle();
			if (type == typeof(double))
				return json.GetDouble();
			if (type.IsPrimitive || type.IsEnum)
			{
				long number;
				if (json.TryGetInt64(out number) == false)
					number = (long)json.GetDouble();
				return type.IsEnum ? Enum.ToObject(type, number) : Convert.ChangeType(number, type);
			}
			if (IsCollection(type))
			{
				Type element = ElementType(type);
				IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
				foreach (JsonElement item in json.EnumerateArray())
					list.Add(ReadValue(item, element, null));
				if (type.IsArray == false)
					return list;
				Array array = Array.CreateInstance(element, list.Count);
				list.CopyTo(array, 0);
				return array;
			}
			object target = existing ?? New(type);
			return json.ValueKind == JsonValueKind.Object ? ReadObject(json, target) : target;
		}

		static List<FieldInfo> Fields(Type type)
		{
			lock (_fields)
			{
				List<FieldInfo> list;
				if (_fields.TryGetValue(type, out list))
					return list;
				list = new List<FieldInfo>();
				if (type.BaseType != null)
					list.AddRange(Fields(type.BaseType));
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if ((field.IsPublic || field.IsDefined(typeof(SerializeField), false)) && field.IsInitOnly == false
						&& field.IsDefined(typeof(NonSerializedAttribute), false) == false && IsSerializable(field.FieldType))
						list.Add(field);
				}
				_fields[type] = list;
				return list;
			}
		}

		static bool IsSerializable(Type type)
		{
			if (type.IsPrimitive || type.IsEnum || type == typeof(string))
				return true;
			if (IsCollection(type))
			{
				Type element = ElementType(type);
				return (type.IsArray == false || type.GetArrayRank() == 1) && IsCollection(element) == false && IsSerializable(element);
			}
			// Own [Serializable] classes and structs; .NET's own types (Dictionary, DateTime, ...) and delegates are not serialized.
			return type.IsDefined(typeof(SerializableAttribute), false) && type.IsAbstract == false && type.Assembly != typeof(object).Assembly
				&& typeof(Delegate).IsAssignableFrom(type) == false;
		}

		static bool IsCollection(Type type)
		{
			return type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>));
		}

		static Type ElementType(Type type)
		{
			return type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
		}

		static object New(Type type)
		{
			if (type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				return Activator.CreateInstance(type, true);
			return RuntimeHelpers.GetUninitializedObject(type);
		}
	}
}
