// Stand-in for the JsonFx.Json library (JsonReader/JsonWriter), handing on to Newtonsoft.Json.
using System;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace JsonFx.Json
{
	public static class JsonWriter
	{
		public static string Serialize(object value)
		{
			return JsonConvert.SerializeObject(value, JsonFxRules.Settings);
		}
	}

	public static class JsonReader
	{
		public static T Deserialize<T>(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return default(T);
			}
			return JsonConvert.DeserializeObject<T>(value, JsonFxRules.Settings);
		}
	}

	// JsonFx's member rules: public instance fields, and public properties that can be read and
	// written (read-only ones such as Vector3.normalized are left out), no indexers; enums by name;
	// collections read are new ones, not added to those the object's constructor made.
	internal class JsonFxRules : DefaultContractResolver
	{
		internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
		{
			ContractResolver = new JsonFxRules(),
			ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
			ObjectCreationHandling = ObjectCreationHandling.Replace,
			Converters = { new StringEnumConverter() }
		};

		protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
		{
			JsonProperty property = base.CreateProperty(member, memberSerialization);
			PropertyInfo info = member as PropertyInfo;
			if (info != null && (info.GetSetMethod() == null || info.GetIndexParameters().Length > 0))
			{
				property.Ignored = true;
			}
			return property;
		}
	}
}
