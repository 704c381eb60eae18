// The host's handle on the Unity stand-in (not Unity API): the player loop (one frame at a time), the
// scene's objects, the lifecycle calls, coroutines, destroy queue, input fed by the host and the screen dump.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public static class StandIn
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Behaviour> _behaviours = new List<Behaviour>();
		static readonly List<Coroutine> _coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, float>> _destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<MonoBehaviour, int> _guiDepth = new Dictionary<MonoBehaviour, int>();
		static readonly List<string[]> _messages = new List<string[]>();

		public static bool QuitRequested { get; internal set; }

		// the player the host says it is (Application.platform), LinuxPlayer unless set
		public static RuntimePlatform Platform { get; set; } = RuntimePlatform.LinuxPlayer;

		// Clears the scene and every piece of engine state, for a new scene or a new test.
		public static void Reset()
		{
			DestroyAll();
			objects.Clear();
			_behaviours.Clear();
			_coroutines.Clear();
			_destroyQueue.Clear();
			_guiDepth.Clear();
			_messages.Clear();
			GSLNative.GSLSdk.Reset();
			QuitRequested = false;
			Platform = RuntimePlatform.LinuxPlayer;
			Time.Reset();
			Input.Reset();
			GUI.Reset();
			// The screen size is set to fixed numbers on each reset rather than taken from a real
			// display, as Unity would report it.
			Screen.width = 1024;
			Screen.height = 768;
			Random.Reset(0);
			Resources.Reset();
			PlayerPrefs.Reset();
		}

		// Runs one frame of the player loop.
		public static void Frame()
		{
			Time.Advance();
			Input.BeginFrame();
			DeliverMessages();
			foreach (Behaviour b in _behaviours.ToArray())
			{
				if (!b.started && b.isActiveAndEnabled)
				{
					b.started = true;
					Messages.Call(b, "Start");
				}
			}
			CallAll("Update");
			foreach (Coroutine co in _coroutines.ToArray())
			{
				if (co.Ready)
				{
					Run(co, co.Step);
				}
			}
			foreach (GameObject go in objects.ToArray())
			{
				if (!go.destroyed && go.activeInHierarchy)
				{
					foreach (Component c in go.components.ToArray())
					{
						Run(c, c.EngineUpdate);
					}
				}
			}
			CallAll("LateUpdate");
			GUI.RunFrame(GuiBehaviours());
			foreach (Coroutine co in _coroutines.ToArray())
			{
				if (co.endOfFrame && !co.done)
				{
					Run(co, co.Step);
				}
			}
			_coroutines.RemoveAll(c => c.done);
			FlushDestroyQueue();
		}

		public static void Frames(int count)
		{
			for (int i = 0; i < count && !QuitRequested; i++)
			{
				Frame();
			}
		}

		// Runs frames for the given seconds of game time.
		public static void Seconds(float seconds)
		{
			int count = (int) Math.Ceiling(seconds / Time.frameStep - 1e-4);
			Frames(count);
		}

		// An object of the scene as Unity loads it: the prefab's copy, named as the prefab from its Awake on.
		public static GameObject Place(GameObject prefab)
		{
			return (GameObject) Cloner.Instantiate(prefab, null, false, Vector3.zero, Quaternion.identity, prefab.name);
		}

		// A native plug-in's UnitySendMessage(object, method, text): queued, delivered at the start of the next frame.
		internal static void UnitySendMessage(string gameObjectName, string methodName, string message)
		{
			_messages.Add(new[] { gameObjectName, methodName, message });
		}

		static void DeliverMessages()
		{
			string[][] due = _messages.ToArray();
			_messages.Clear();
			foreach (string[] m in due)
			{
				GameObject go = GameObject.Find(m[0]);
				if (go == null)
				{
					Debug.Log("SendMessage: object " + m[0] + " not found!");
					continue;
				}
				Run(go, () => go.SendMessage(m[1], m[2]));
			}
		}

		// Application.Quit: OnApplicationQuit for every behaviour, then the loop ends.
		public static void Quit()
		{
			if (QuitRequested)
			{
				return;
			}
			QuitRequested = true;
			foreach (Behaviour b in _behaviours.ToArray())
			{
				Messages.Call(b, "OnApplicationQuit");
			}
			PlayerPrefs.Save();
			DestroyAll();
		}

		// the end of a scene: every object destroyed, with OnDisable and OnDestroy
		static void DestroyAll()
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (go.transform.parent == null)
				{
					DestroyNow(go);
				}
			}
		}

		// input from the host, taking effect in the next frame
		public static void MouseDown(float x, float y, int button = 0) { Input.Queue(new Input.HostEvent { kind = EventType.MouseDown, position = new Vector2(x, y), button = button }); }
		public static void MouseUp(float x, float y, int button = 0) { Input.Queue(new Input.HostEvent { kind = EventType.MouseUp, position = new Vector2(x, y), button = button }); }
		public static void MouseMove(float x, float y) { Input.Queue(new Input.HostEvent { kind = EventType.MouseDrag, position = new Vector2(x, y) }); }
		public static void Key(KeyCode key, char character = '\0') { Input.Queue(new Input.HostEvent { kind = EventType.KeyDown, key = key, character = character }); }
		public static void Scroll(float delta) { Input.Queue(new Input.HostEvent { kind = EventType.ScrollWheel, scroll = delta }); }
		public static bool InputPending { get { return Input.Pending; } }

		// What is on screen: the IMGUI controls drawn in the last Repaint, then each visible object with a
		// renderer or a TextMesh, with its screen position through Camera.main.
		public static string Screenshot()
		{
			StringBuilder sb = new StringBuilder();
			foreach (GUI.Drawn d in GUI.drawn)
			{
				sb.AppendLine(d.ToString());
			}
			foreach (string line in VisibleObjects())
			{
				sb.AppendLine(line);
			}
			return sb.ToString();
		}

		public static List<GUI.Drawn> DrawnControls { get { return new List<GUI.Drawn>(GUI.drawn); } }

		public static List<string> VisibleObjects()
		{
			List<string> lines = new List<string>();
			Camera cam = Camera.main;
			foreach (GameObject go in objects)
			{
				if (go.destroyed || !go.activeInHierarchy)
				{
					continue;
				}
				Renderer r = go.GetComponent<Renderer>();
				TextMesh tm = go.GetComponent<TextMesh>();
				if ((r == null || !r.enabled) && tm == null)
				{
					continue;
				}
				string what = tm != null ? "text \"" + tm.text + "\"" : "material " + (r.sharedMaterial != null ? r.sharedMaterial.name : "none");
				string where = "";
				if (cam != null)
				{
					Vector3 s = cam.WorldToScreenPoint(go.transform.position);
					if (s.z <= 0f || s.x < 0f || s.y < 0f || s.x > Screen.width || s.y > Screen.height)
					{
						continue;
					}
					where = string.Format(" at ({0:F0}, {1:F0})", s.x, s.y);
				}
				lines.Add("object " + go.transform.Path + " " + what + where);
			}
			return lines;
		}

		internal static void Run(object target, Action action)
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				LogException(e);
			}
		}

		internal static void LogException(Exception e)
		{
			while (e is TargetInvocationException && e.InnerException != null)
			{
				e = e.InnerException;
			}
			// An exception is logged at normal level as its type name and message, with the stack
			// trace written only when UNITY_STACKTRACE is 1, whereas Unity logs an uncaught
			// exception as an error together with its trace.
			Debug.Log(e.GetType().Name + ": " + e.Message);
			if (Environment.GetEnvironmentVariable("UNITY_STACKTRACE") == "1")
			{
				Console.WriteLine(e.StackTrace);
			}
		}

		static void CallAll(string message)
		{
			foreach (Behaviour b in _behaviours.ToArray())
			{
				if (b.started && b.isActiveAndEnabled)
				{
					Messages.Call(b, message);
				}
			}
		}

		static List<MonoBehaviour> GuiBehaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (Behaviour b in _behaviours)
			{
				if (b is MonoBehaviour && b.isActiveAndEnabled && Messages.Find(b.GetType(), "OnGUI") != null)
				{
					list.Add((MonoBehaviour) b);
				}
			}
			// stable sort: higher depth is further back and drawn first
			return list.OrderByDescending(m => GuiDepth(m)).ToList();
		}

		internal static int GuiDepth(MonoBehaviour m)
		{
			int d;
			return _guiDepth.TryGetValue(m, out d) ? d : 0;
		}

		internal static void SetGuiDepth(MonoBehaviour m, int depth) { _guiDepth[m] = depth; }

		internal static void ComponentAdded(Component c)
		{
			if (c is Behaviour)
			{
				_behaviours.Add((Behaviour) c);
			}
			if (c.gameObject.activeInHierarchy)
			{
				Activate(c);
			}
		}

		// Awake (once) and OnEnable for a component whose object is active in the hierarchy
		static void Activate(Component c)
		{
			Behaviour b = c as Behaviour;
			if (b == null)
			{
				return;
			}
			if (!b.awoken)
			{
				b.awoken = true;
				Messages.Call(b, "Awake");
			}
			if (b.enabled && !b.onEnableCalled && b.isActiveAndEnabled)
			{
				b.onEnableCalled = true;
				Messages.Call(b, "OnEnable");
			}
		}

		static void Deactivate(Behaviour b)
		{
			if (b.onEnableCalled)
			{
				b.onEnableCalled = false;
				Messages.Call(b, "OnDisable");
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!b.gameObject.activeInHierarchy)
			{
				return;
			}
			if (b.enabled)
			{
				Activate(b);
			}
			else
			{
				Deactivate(b);
			}
		}

		internal static List<Behaviour> ActiveBehavioursIn(GameObject root)
		{
			List<Behaviour> list = new List<Behaviour>();
			foreach (Component c in Tree(root))
			{
				if (c is Behaviour && c.gameObject.activeInHierarchy)
				{
					list.Add((Behaviour) c);
				}
			}
			return list;
		}

		internal static IEnumerable<Component> Tree(GameObject root)
		{
			foreach (Component c in root.components.ToArray())
			{
				yield return c;
			}
			foreach (Transform child in root.transform.children.ToArray())
			{
				foreach (Component c in Tree(child.gameObject))
				{
					yield return c;
				}
			}
		}

		// after an activation change: OnDisable for what went inactive, Awake/OnEnable for what became active
		internal static void RefreshActivation(GameObject root, List<Behaviour> before)
		{
			foreach (Behaviour b in before)
			{
				if (!b.gameObject.activeInHierarchy)
				{
					Deactivate(b);
					if (b is MonoBehaviour)
					{
						StopCoroutines((MonoBehaviour) b, c => true);
					}
				}
			}
			foreach (Component c in Tree(root))
			{
				if (!c.destroyed && c.gameObject.activeInHierarchy)
				{
					Activate(c);
				}
			}
		}

		// called by Instantiate once the whole clone exists
		internal static void Activated(GameObject root)
		{
			foreach (Component c in Tree(root))
			{
				if (c is Behaviour)
				{
					_behaviours.Add((Behaviour) c);
				}
			}
			RefreshActivation(root, new List<Behaviour>());
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine(owner, routine);
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				co.done = true;
				return co;
			}
			_coroutines.Add(co);
			try
			{
				co.Step();
			}
			catch (Exception)
			{
				co.done = true;
				throw;
			}
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine co in _coroutines)
			{
				if (co.owner == (object) owner && match(co))
				{
					co.done = true;
				}
			}
		}

		internal static void QueueDestroy(Object obj, float when) { _destroyQueue.Add(new KeyValuePair<Object, float>(obj, when)); }

		static void FlushDestroyQueue()
		{
			foreach (KeyValuePair<Object, float> entry in _destroyQueue.ToArray())
			{
				if (entry.Value <= Time.time + 1e-5f)
				{
					_destroyQueue.Remove(entry);
					DestroyNow(entry.Key);
				}
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (Object.IsNull(obj))
			{
				return;
			}
			if (obj is GameObject)
			{
				GameObject go = (GameObject) obj;
				if (go.transform.parent != null)
				{
					go.transform.parent.children.Remove(go.transform);
				}
				DestroyTree(go);
			}
			else if (obj is Component)
			{
				Component c = (Component) obj;
				if (c is Transform)
				{
					DestroyNow(c.gameObject);
					return;
				}
				DestroyComponent(c);
				c.gameObject.components.Remove(c);
			}
			else
			{
				obj.destroyed = true;
				obj.OnDestroyed();
			}
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Transform child in go.transform.children.ToArray())
			{
				DestroyTree(child.gameObject);
			}
			foreach (Component c in go.components.ToArray())
			{
				DestroyComponent(c);
			}
			go.destroyed = true;
			objects.Remove(go);
		}

		static void DestroyComponent(Component c)
		{
			Behaviour b = c as Behaviour;
			if (b != null)
			{
				Deactivate(b);
				if (b is MonoBehaviour)
				{
					StopCoroutines((MonoBehaviour) b, co => true);
				}
				if (b.awoken)
				{
					Messages.Call(b, "OnDestroy");
				}
				_behaviours.Remove(b);
			}
			c.destroyed = true;
			c.OnDestroyed();
		}

		internal static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string trimmed = name.TrimStart('/');
				string first = trimmed.Split('/')[0];
				foreach (GameObject go in objects)
				{
					if (!go.destroyed && go.activeInHierarchy && go.transform.parent == null && go.name == first)
					{
						Transform t = trimmed.Length == first.Length ? go.transform : go.transform.Find(trimmed.Substring(first.Length + 1));
						if (t != null && t.gameObject.activeInHierarchy)
						{
							return t.gameObject;
						}
					}
				}
				return null;
			}
			return objects.Find(go => !go.destroyed && go.activeInHierarchy && go.name == name);
		}

		internal static List<Object> FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in objects)
			{
				if (go.destroyed || !go.activeInHierarchy)
				{
					continue;
				}
				if (type.IsInstanceOfType(go))
				{
					found.Add(go);
				}
				foreach (Component c in go.components)
				{
					if (!c.destroyed && type.IsInstanceOfType(c))
					{
						found.Add(c);
					}
				}
			}
			return found;
		}
	}

	// Unity's messages by name: a method of that name on the type or one of its bases, public or not.
	internal static class Messages
	{
		static readonly Dictionary<string, MethodInfo> _cache = new Dictionary<string, MethodInfo>();

		internal static MethodInfo Find(Type type, string name)
		{
			string key = type.FullName + "." + name;
			MethodInfo found;
			if (!_cache.TryGetValue(key, out found))
			{
				for (Type t = type; t != null && found == null; t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (m.Name == name && m.GetParameters().Length <= 1)
						{
							found = m;
							break;
						}
					}
				}
				_cache[key] = found;
			}
			return found;
		}

		// a lifecycle call: an exception is logged and the frame goes on
		internal static void Call(object target, string name, object arg = null)
		{
			MethodInfo m = Find(target.GetType(), name);
			if (m == null)
			{
				return;
			}
			try
			{
				object result = m.Invoke(target, m.GetParameters().Length == 0 ? null : new object[] { arg });
				if (result is IEnumerator && target is MonoBehaviour)
				{
					((MonoBehaviour) target).StartCoroutine((IEnumerator) result);
				}
			}
			catch (Exception e)
			{
				StandIn.LogException(e);
			}
		}

		internal static bool Send(object target, string name, object arg)
		{
			MethodInfo m = Find(target.GetType(), name);
			if (m == null)
			{
				return false;
			}
			Call(target, name, arg);
			return true;
		}
	}
}
