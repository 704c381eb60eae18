// Stand-in for Unity's object model (UnityEngine.Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform, ScriptableObject) with Unity's lifecycle: Awake/OnEnable on add or activation, Start before the
// first Update, OnDisable/OnDestroy, Destroy at the end of the frame, Instantiate as a deep clone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Models Unity's object model for a host that drives the frame loop. Every object gets a
	/// positive, increasing instance id, and a destroyed flag makes it compare equal to null, as
	/// Unity's overloaded == does. A GameObject keeps its components in a list whose first entry is
	/// the Transform added by its constructor. Template GameObjects are never registered in
	/// StandIn.objects. Changing activation or parenting records the active behaviours before the
	/// change and hands them to StandIn afterwards; adding a component or changing enabled also
	/// reports to StandIn. Destroy only queues the object with a due time. A coroutine is a stack
	/// of nested enumerators that the host steps while Ready holds, so it resumes on the next frame
	/// at the earliest.
	/// </summary>
	public class Object
	{
		static int _nextId = 1;
		readonly int _id = _nextId++;
		internal bool destroyed;

		public string name { get; set; }

		public int GetInstanceID() { return _id; }

		internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		public static implicit operator bool(Object o) { return !IsNull(o); }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			return (an && bn) || (!an && !bn && ReferenceEquals(a, b));
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object ? this == (Object) o : (o == null && IsNull(this)); }
		public override int GetHashCode() { return _id; }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static Object Instantiate(Object original) { return Cloner.Instantiate(original, null, false, Vector3.zero, Quaternion.identity); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Cloner.Instantiate(original, null, true, position, rotation);
		}
		public static T Instantiate<T>(T original) where T : Object { return (T) Instantiate((Object) original); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T) Instantiate((Object) original, position, rotation);
		}

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (!IsNull(obj))
			{
				StandIn.QueueDestroy(obj, Time.time + t);
			}
		}
		/// <summary>
		/// This does nothing in this stub, whereas Unity keeps the object alive across scene loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object obj) { }

		// as in Unity, the array's element type is the type asked for
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = StandIn.FindObjectsOfType(type);
			Object[] array = (Object[]) Array.CreateInstance(type, found.Count);
			found.CopyTo(array);
			return array;
		}
		public static T[] FindObjectsOfType<T>() where T : Object { return StandIn.FindObjectsOfType(typeof(T)).ConvertAll(o => (T) o).ToArray(); }
		public static Object FindObjectOfType(Type type)
		{
			List<Object> found = StandIn.FindObjectsOfType(type);
			return found.Count > 0 ? found[0] : null;
		}
		public static T FindObjectOfType<T>() where T : Object { return (T) FindObjectOfType(typeof(T)); }

		internal virtual void OnDestroyed() { }
	}

	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = (ScriptableObject) Activator.CreateInstance(type, true);
			so.name = "";
			Fields.Fill(so);
			Messages.Call(so, "Awake");
			Messages.Call(so, "OnEnable");
			return so;
		}
	}

	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool isTemplate;
		bool _activeSelf = true;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }

		internal GameObject(string name, bool template)
		{
			this.name = name;
			tag = "Untagged";
			isTemplate = template;
			Transform tr = new Transform();
			tr.gameObject = this;
			components.Add(tr);
			if (!template)
			{
				StandIn.objects.Add(this);
			}
		}

		public Transform transform { get { return (Transform) components[0]; } }
		public GameObject gameObject { get { return this; } }
		public string tag { get; set; }
		public int layer { get; set; }
		public bool activeSelf { get { return _activeSelf; } }
		public bool activeInHierarchy
		{
			get { return !isTemplate && !destroyed && _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}
		[Obsolete("use activeSelf / SetActive")]
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive(bool value)
		{
			if (_activeSelf == value)
			{
				return;
			}
			List<Behaviour> before = StandIn.ActiveBehavioursIn(this);
			_activeSelf = value;
			StandIn.RefreshActivation(this, before);
		}

		[Obsolete("use SetActive")]
		public void SetActiveRecursively(bool value)
		{
			List<Behaviour> before = StandIn.ActiveBehavioursIn(this);
			SetActiveTree(transform, value);
			StandIn.RefreshActivation(this, before);
		}

		static void SetActiveTree(Transform t, bool value)
		{
			t.gameObject._activeSelf = value;
			foreach (Transform c in t.children)
			{
				SetActiveTree(c, value);
			}
		}

		internal void SetActiveRaw(bool value) { _activeSelf = value; }

		public Component AddComponent(Type type)
		{
			Component c = (Component) Activator.CreateInstance(type, true);
			c.gameObject = this;
			c.name = name;
			Fields.Fill(c);
			components.Add(c);
			StandIn.ComponentAdded(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T) AddComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (!c.destroyed && type.IsInstanceOfType(c))
				{
					return c;
				}
			}
			return null;
		}
		public T GetComponent<T>() { return (T) (object) GetComponent(typeof(T)); }

		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			List<Component> found = new List<Component>();
			Collect(transform, type, includeInactive, found, true);
			return found.Count > 0 ? found[0] : null;
		}
		public T GetComponentInChildren<T>() { return (T) (object) GetComponentInChildren(typeof(T), false); }

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> found = new List<Component>();
			Collect(transform, type, includeInactive, found, false);
			return found.ToArray();
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return Array.ConvertAll(GetComponentsInChildren(typeof(T), includeInactive), c => (T) (object) c);
		}

		static bool Collect(Transform t, Type type, bool includeInactive, List<Component> found, bool firstOnly)
		{
			GameObject go = t.gameObject;
			if (!includeInactive && !go.isTemplate && !go.activeInHierarchy)
			{
				return false;
			}
			foreach (Component c in go.components)
			{
				if (!c.destroyed && type.IsInstanceOfType(c))
				{
					found.Add(c);
					if (firstOnly)
					{
						return true;
					}
				}
			}
			foreach (Transform child in t.children)
			{
				if (Collect(child, type, includeInactive, found, firstOnly) && firstOnly)
				{
					return true;
				}
			}
			return false;
		}

		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in components.ToArray())
			{
				if (c is MonoBehaviour && !c.destroyed)
				{
					received |= Messages.Send(c, methodName, value);
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		public static GameObject Find(string name) { return StandIn.Find(name); }
		public static GameObject FindGameObjectWithTag(string tag)
		{
			GameObject[] all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}
		/// <summary>
		/// A tag that was never defined gives an empty array here, unlike Unity, which throws for
		/// an undefined tag.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return StandIn.objects.FindAll(g => !g.destroyed && g.activeInHierarchy && g.tag == tag).ToArray();
		}

		/// <summary>
		/// Every primitive gets a BoxCollider in this stub, whereas Unity matches the collider to
		/// the shape: a SphereCollider for a sphere, a CapsuleCollider for a capsule or cylinder,
		/// and a MeshCollider for a plane or quad.
		/// </summary>
		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			GameObject go = new GameObject(type.ToString());
			go.AddComponent<MeshFilter>();
			go.AddComponent<MeshRenderer>();
			go.AddComponent<BoxCollider>();
			return go;
		}
	}

	public enum PrimitiveType
	{
		Sphere,
		Capsule,
		Cylinder,
		Cube,
		Plane,
		Quad
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

		// the host's per-frame step for engine components (animation, audio, particles)
		internal virtual void EngineUpdate() { }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }

		public void SendMessage(string methodName, object value) { gameObject.SendMessage(methodName, value); }
	}

	public class Behaviour : Component
	{
		[SerializeField] bool m_Enabled = true;
		internal bool awoken;
		internal bool started;
		internal bool onEnableCalled;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled != value)
				{
					m_Enabled = value;
					StandIn.EnabledChanged(this);
				}
			}
		}

		public bool isActiveAndEnabled { get { return m_Enabled && !destroyed && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		public bool useGUILayout { get; set; }

		public Coroutine StartCoroutine(IEnumerator routine) { return StandIn.StartCoroutine(this, routine); }
		public void StopCoroutine(Coroutine routine) { StandIn.StopCoroutines(this, c => c == routine); }
		public void StopAllCoroutines() { StandIn.StopCoroutines(this, c => true); }

		public void Invoke(string methodName, float time) { StartCoroutine(InvokeLater(methodName, time)); }
		IEnumerator InvokeLater(string methodName, float time)
		{
			yield return new WaitForSeconds(time);
			Messages.Send(this, methodName, null);
		}

	}

	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform _parent;

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Transform parent
		{
			get { return _parent; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			List<Behaviour> before = StandIn.ActiveBehavioursIn(gameObject);
			if (_parent != null)
			{
				_parent.children.Remove(this);
			}
			_parent = p;
			if (p != null)
			{
				p.children.Add(this);
			}
			if (worldPositionStays)
			{
				rotation = rot;
				position = pos;
				Vector3 ps = p != null ? p.lossyScale : Vector3.one;
				localScale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
			}
			StandIn.RefreshActivation(gameObject, before);
		}

		internal void SetParentRaw(Transform p)
		{
			_parent = p;
			p.children.Add(this);
		}

		public Vector3 position
		{
			get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
			set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
			set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

		public Vector3 lossyScale { get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); } }

		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 right { get { return rotation * Vector3.right; } }

		public Transform root { get { return _parent == null ? this : _parent.root; } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 local = localPosition + localRotation * Vector3.Scale(localScale, p);
			return _parent == null ? local : _parent.TransformPoint(local);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 inParent = _parent == null ? p : _parent.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(localRotation) * (inParent - localPosition);
			return new Vector3(v.x / localScale.x, v.y / localScale.y, v.z / localScale.z);
		}

		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				t = t.children.Find(c => !c.destroyed && c.gameObject.name == part);
				if (t == null)
				{
					return null;
				}
			}
			return t;
		}

		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		internal string Path { get { return _parent == null ? gameObject.name : _parent.Path + "/" + gameObject.name; } }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public class HeaderAttribute : Attribute
	{
		public readonly string header;
		public HeaderAttribute(string header) { this.header = header; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class TooltipAttribute : Attribute
	{
		public readonly string tooltip;
		public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class RangeAttribute : Attribute
	{
		public readonly float min;
		public readonly float max;
		public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
	}

	public class YieldInstruction { }

	public class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal float waitUntil;
		internal int resumeFrame;
		internal bool endOfFrame;
		internal Coroutine waitingFor;
		internal WWW waitingForWWW;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			stack.Push(routine);
		}

		internal bool Ready
		{
			get
			{
				return !done && !endOfFrame && Time.frameCount >= resumeFrame && Time.time >= waitUntil
					&& (waitingFor == null || waitingFor.done) && (waitingForWWW == null || waitingForWWW.isDone);
			}
		}

		// runs the routine to its next yield
		internal void Step()
		{
			endOfFrame = false;
			waitingFor = null;
			waitingForWWW = null;
			while (stack.Count > 0)
			{
				IEnumerator top = stack.Peek();
				if (!top.MoveNext())
				{
					stack.Pop();
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator)
				{
					stack.Push((IEnumerator) current);
					continue;
				}
				if (current is Coroutine)
				{
					if (((Coroutine) current).done)
					{
						continue;
					}
					waitingFor = (Coroutine) current;
				}
				else if (current is WaitForSeconds)
				{
					waitUntil = Time.time + ((WaitForSeconds) current).seconds;
				}
				else if (current is WaitForEndOfFrame)
				{
					endOfFrame = true;
				}
				else if (current is WWW)
				{
					waitingForWWW = (WWW) current;
				}
				resumeFrame = Time.frameCount + 1;
				return;
			}
			done = true;
		}
	}
}
