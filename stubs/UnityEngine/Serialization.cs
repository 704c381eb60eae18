// Stand-in for Unity's serialization: which fields Unity keeps (public or [SerializeField], of a serializable
// type), Instantiate's deep clone with in-hierarchy references remapped, and Resources.Load of the JSON assets
// under Assets/Resources (ScriptableObjects, prefabs, TextAssets, blank art placeholders).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	internal static class Fields
	{
		static readonly Dictionary<Type, List<FieldInfo>> _cache = new Dictionary<Type, List<FieldInfo>>();

		// the fields Unity serializes, base classes first
		internal static List<FieldInfo> Of(Type type)
		{
			List<FieldInfo> list;
			if (_cache.TryGetValue(type, out list))
			{
				return list;
			}
			list = new List<FieldInfo>();
			if (type.BaseType != null && !IsEngineBase(type.BaseType))
			{
				list.AddRange(Of(type.BaseType));
			}
			if (!IsEngineBase(type))
			{
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) || !Serializable(f.FieldType))
					{
						continue;
					}
					list.Add(f);
				}
			}
			_cache[type] = list;
			return list;
		}

		static bool IsEngineBase(Type t)
		{
			return t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject) || t == typeof(ValueType);
		}

		internal static bool Serializable(Type t)
		{
			// A jagged array or a list of lists passes this check, because the element test
			// recurses into arrays and lists, whereas Unity does not serialize nested collections.
			if (t.IsArray)
			{
				return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			}
			if (t.IsGenericType)
			{
				return t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]);
			}
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
				|| (t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t));
		}

		// as Unity's serializer leaves them: no serialized string, array, list or plain class field is null
		internal static void Fill(object target, int depth = 0)
		{
			foreach (FieldInfo f in Of(target.GetType()))
			{
				Type t = f.FieldType;
				if (f.GetValue(target) != null || typeof(Object).IsAssignableFrom(t) || t.IsValueType)
				{
					continue;
				}
				if (t == typeof(string))
				{
					f.SetValue(target, "");
				}
				else if (t.IsArray)
				{
					f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
				}
				else if (depth < 7)
				{
					object value = Activator.CreateInstance(t, true);
					Fill(value, depth + 1);
					f.SetValue(target, value);
				}
			}
		}

		internal static FieldInfo Named(Type type, string name)
		{
			return Of(type).Find(f => f.Name == name);
		}
	}

	internal static class Cloner
	{
		internal static Object Instantiate(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation, string name = null)
		{
			if (Object.IsNull(original))
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject source = original is Component ? ((Component) original).gameObject : original as GameObject;
			if (source == null)
			{
				Object copy = (Object) Activator.CreateInstance(original.GetType(), true);
				Dictionary<object, object> none = new Dictionary<object, object>();
				CopyFields(original, copy, none);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>();
			GameObject clone = CloneTree(source, map);
			clone.name = name ?? source.name + "(Clone)";
			foreach (KeyValuePair<object, object> pair in map)
			{
				if (pair.Key is Component && !(pair.Key is Transform))
				{
					CopyFields(pair.Key, pair.Value, map);
				}
			}
			if (parent != null)
			{
				clone.transform.SetParentRaw(parent);
			}
			if (placed)
			{
				clone.transform.position = position;
				clone.transform.rotation = rotation;
			}
			StandIn.Activated(clone);
			return original is Component ? (Object) map[original] : clone;
		}

		static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(source.name, false);
			go.tag = source.tag;
			go.layer = source.layer;
			go.SetActiveRaw(source.activeSelf);
			map[source] = go;
			Transform st = source.transform, t = go.transform;
			t.localPosition = st.localPosition;
			t.localRotation = st.localRotation;
			t.localScale = st.localScale;
			map[st] = t;
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed)
				{
					continue;
				}
				Component copy = (Component) Activator.CreateInstance(c.GetType(), true);
				copy.gameObject = go;
				copy.name = go.name;
				go.components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in st.children)
			{
				if (!child.destroyed)
				{
					CloneTree(child.gameObject, map).transform.SetParentRaw(t);
				}
			}
			return go;
		}

		static void CopyFields(object source, object target, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in Fields.Of(source.GetType()))
			{
				f.SetValue(target, CloneValue(f.GetValue(source), map));
			}
		}

		internal static object CloneValue(object v, Dictionary<object, object> map)
		{
			if (v == null)
			{
				return null;
			}
			if (v is Object)
			{
				object mapped;
				return map.TryGetValue(v, out mapped) ? mapped : v;
			}
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string)
			{
				return v;
			}
			if (v is Array)
			{
				Array a = (Array) v;
				Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
				{
					copy.SetValue(CloneValue(a.GetValue(i), map), i);
				}
				return copy;
			}
			if (v is IList)
			{
				IList copy = (IList) Activator.CreateInstance(t);
				foreach (object item in (IList) v)
				{
					copy.Add(CloneValue(item, map));
				}
				return copy;
			}
			if (t.IsValueType)
			{
				return v;
			}
			object obj = Activator.CreateInstance(t, true);
			CopyFields(v, obj, map);
			return obj;
		}
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> _loaded = new Dictionary<string, Object>();

		internal static void Reset() { _loaded.Clear(); }

		internal static string Root { get { return Path.Combine(Application.dataPath, "Resources"); } }

		public static Object Load(string path)
		{
			Object found;
			// a text file is read afresh, as the Unity editor reimports a file changed on disk
			if (_loaded.TryGetValue(path, out found) && !(found is TextAsset))
			{
				return found;
			}
			string file = Path.Combine(Root, path);
			// Only a .json or a .txt file under the Resources folder is read, so any other asset
			// at the path gives null here, whereas Unity loads every importable asset type it
			// finds there.
			if (File.Exists(file + ".json"))
			{
				found = AssetReader.Read(path, JObject.Parse(File.ReadAllText(file + ".json")));
			}
			else if (File.Exists(file + ".txt"))
			{
				TextAsset ta = new TextAsset(File.ReadAllText(file + ".txt"));
				ta.name = Path.GetFileName(path);
				found = ta;
			}
			_loaded[path] = found;
			return found;
		}

		public static Object Load(string path, Type type)
		{
			Object o = Load(path);
			if (o is GameObject && typeof(Component).IsAssignableFrom(type))
			{
				return ((GameObject) o).GetComponent(type);
			}
			return type.IsInstanceOfType(o) ? o : null;
		}

		public static T Load<T>(string path) where T : Object { return (T) Load(path, typeof(T)); }

		internal static bool Exists(string path)
		{
			string file = Path.Combine(Root, path);
			return _loaded.ContainsKey(path) || File.Exists(file + ".json") || File.Exists(file + ".txt");
		}
	}

	// Reads the JSON asset forms described in DESIGN.md into ScriptableObjects and prefab templates.
	internal class AssetReader
	{
		readonly string _path;
		GameObject _root;
		readonly List<KeyValuePair<object, JObject>> _pending = new List<KeyValuePair<object, JObject>>();

		AssetReader(string path) { _path = path; }

		internal static Object Read(string path, JObject json)
		{
			return new AssetReader(path).ReadAsset(json, null);
		}

		Object ReadAsset(JObject json, Type expected)
		{
			if (json["$prefab"] != null)
			{
				_root = Build(json, null);
				foreach (KeyValuePair<object, JObject> p in _pending)
				{
					Populate(p.Key, p.Value);
					Fields.Fill(p.Key);
				}
				return _root;
			}
			if (json["$type"] != null || (expected != null && typeof(ScriptableObject).IsAssignableFrom(expected)))
			{
				Type t = json["$type"] != null ? FindType((string) json["$type"]) : expected;
				ScriptableObject so = (ScriptableObject) Activator.CreateInstance(t, true);
				so.name = Path.GetFileName(_path);
				Populate(so, json);
				Fields.Fill(so);
				Messages.Call(so, "OnEnable");
				return so;
			}
			throw new InvalidDataException("Asset " + _path + " has neither $prefab nor $type");
		}

		GameObject Build(JObject json, Transform parent)
		{
			GameObject go = new GameObject((string) (json["$prefab"] ?? json["name"]) ?? "GameObject", true);
			if (json["tag"] != null)
			{
				go.tag = (string) json["tag"];
			}
			if (json["active"] != null)
			{
				go.SetActiveRaw((bool) json["active"]);
			}
			if (json["position"] != null)
			{
				go.transform.localPosition = (Vector3) Convert(json["position"], typeof(Vector3));
			}
			if (json["eulerAngles"] != null)
			{
				go.transform.localEulerAngles = (Vector3) Convert(json["eulerAngles"], typeof(Vector3));
			}
			if (json["scale"] != null)
			{
				go.transform.localScale = (Vector3) Convert(json["scale"], typeof(Vector3));
			}
			if (parent != null)
			{
				go.transform.SetParentRaw(parent);
			}
			if (json["components"] != null)
			{
				foreach (JObject cj in json["components"])
				{
					Type t = FindType((string) cj["$type"]);
					Component c = (Component) Activator.CreateInstance(t, true);
					c.gameObject = go;
					c.name = go.name;
					go.components.Add(c);
					_pending.Add(new KeyValuePair<object, JObject>(c, cj));
				}
			}
			if (json["children"] != null)
			{
				foreach (JObject child in json["children"])
				{
					Build(child, go.transform);
				}
			}
			return go;
		}

		void Populate(object target, JObject json)
		{
			Type type = target.GetType();
			foreach (JProperty p in json.Properties())
			{
				if (p.Name.StartsWith("$"))
				{
					continue;
				}
				FieldInfo f = Fields.Named(type, p.Name);
				if (f != null)
				{
					f.SetValue(target, Convert(p.Value, f.FieldType));
					continue;
				}
				PropertyInfo prop = type.GetProperty(p.Name, BindingFlags.Instance | BindingFlags.Public);
				if (prop != null && prop.CanWrite)
				{
					prop.SetValue(target, Convert(p.Value, prop.PropertyType));
					continue;
				}
				throw new InvalidDataException(_path + ": " + type.Name + " has no serialized field '" + p.Name + "'");
			}
		}

		object Convert(JToken tok, Type t)
		{
			if (tok == null || tok.Type == JTokenType.Null)
			{
				return t.IsValueType ? Activator.CreateInstance(t) : null;
			}
			if (t == typeof(string))
			{
				return (string) tok;
			}
			if (t.IsEnum)
			{
				return tok.Type == JTokenType.String ? Enum.Parse(t, (string) tok, true) : Enum.ToObject(t, (int) tok);
			}
			if (t.IsPrimitive)
			{
				return tok.ToObject(t);
			}
			if (t == typeof(Vector2))
			{
				return new Vector2((float) tok[0], (float) tok[1]);
			}
			if (t == typeof(Vector3))
			{
				return new Vector3((float) tok[0], (float) tok[1], tok.Count() > 2 ? (float) tok[2] : 0f);
			}
			if (t == typeof(Color))
			{
				return new Color((float) tok[0], (float) tok[1], (float) tok[2], tok.Count() > 3 ? (float) tok[3] : 1f);
			}
			if (t == typeof(Rect))
			{
				return new Rect((float) tok[0], (float) tok[1], (float) tok[2], (float) tok[3]);
			}
			if (t == typeof(Quaternion))
			{
				return Quaternion.Euler((float) tok[0], (float) tok[1], (float) tok[2]);
			}
			if (t == typeof(Keyframe))
			{
				return new Keyframe((float) tok[0], (float) tok[1], tok.Count() > 2 ? (float) tok[2] : 0f, tok.Count() > 3 ? (float) tok[3] : 0f);
			}
			if (t.IsArray)
			{
				Type et = t.GetElementType();
				JArray ja = (JArray) tok;
				Array a = Array.CreateInstance(et, ja.Count);
				for (int i = 0; i < ja.Count; i++)
				{
					a.SetValue(Convert(ja[i], et), i);
				}
				return a;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type et = t.GetGenericArguments()[0];
				IList list = (IList) Activator.CreateInstance(t);
				foreach (JToken item in (JArray) tok)
				{
					list.Add(Convert(item, et));
				}
				return list;
			}
			if (typeof(Object).IsAssignableFrom(t))
			{
				return Reference(tok, t);
			}
			if (t == typeof(GUIStyle) && tok.Type == JTokenType.String)
			{
				return new GUIStyle((string) tok);
			}
			object obj = Activator.CreateInstance(t, true);
			Populate(obj, (JObject) tok);
			Fields.Fill(obj);
			return obj;
		}

		object Reference(JToken tok, Type t)
		{
			if (tok.Type == JTokenType.Object)
			{
				JObject jo = (JObject) tok;
				if (jo["$prefab"] != null || jo["$type"] != null)
				{
					Object inline = new AssetReader(_path + "/" + (jo["$prefab"] ?? jo["$type"])).ReadAsset(jo, t);
					return inline is GameObject && typeof(Component).IsAssignableFrom(t) ? ((GameObject) inline).GetComponent(t) : inline;
				}
				Object art = (Object) Activator.CreateInstance(t, true);
				art.name = "";
				Populate(art, jo);
				return art;
			}
			string s = (string) tok;
			if (s.StartsWith("#"))
			{
				return Local(s, t);
			}
			if (Resources.Exists(s))
			{
				Object o = Resources.Load(s);
				if (o is GameObject && typeof(Component).IsAssignableFrom(t))
				{
					return ((GameObject) o).GetComponent(t);
				}
				return o;
			}
			if (typeof(GameObject).IsAssignableFrom(t) || typeof(Component).IsAssignableFrom(t) || typeof(ScriptableObject).IsAssignableFrom(t))
			{
				throw new InvalidDataException(_path + ": no asset at Resources path '" + s + "'");
			}
			Object placeholder = (Object) Activator.CreateInstance(t, true);
			placeholder.name = s;
			return placeholder;
		}

		// "#child/grandchild" or "#child:TypeName"; "#" is the prefab root
		object Local(string s, Type t)
		{
			string path = s.Substring(1);
			string typeName = null;
			int colon = path.IndexOf(':');
			if (colon >= 0)
			{
				typeName = path.Substring(colon + 1);
				path = path.Substring(0, colon);
			}
			Transform tr = path.Length == 0 ? _root.transform : _root.transform.Find(path);
			if (tr == null)
			{
				throw new InvalidDataException(_path + ": no child '" + path + "'");
			}
			if (t == typeof(GameObject))
			{
				return tr.gameObject;
			}
			if (typeName != null)
			{
				return tr.gameObject.components.Find(c => c.GetType().Name == typeName || c.GetType().FullName == typeName);
			}
			return tr.gameObject.GetComponent(t);
		}

		static readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();

		internal static Type FindType(string name)
		{
			Type found;
			if (_types.TryGetValue(name, out found))
			{
				return found;
			}
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				found = a.GetType(name) ?? a.GetType("UnityEngine." + name);
				if (found != null)
				{
					break;
				}
			}
			if (found == null)
			{
				foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
				{
					try
					{
						found = Array.Find(a.GetTypes(), x => x.Name == name && typeof(Object).IsAssignableFrom(x));
					}
					catch (ReflectionTypeLoadException)
					{
					}
					if (found != null)
					{
						break;
					}
				}
			}
			if (found == null)
			{
				throw new TypeLoadException("No type named " + name);
			}
			_types[name] = found;
			return found;
		}
	}

	internal static class JTokenExtensions
	{
		internal static int Count(this JToken tok) { return tok is JArray ? ((JArray) tok).Count : 0; }
	}
}
