// Stand-in for Unity's built-in components and assets: renderers, colliders, camera and physics raycasts,
// materials/textures (blank placeholders), TextMesh, TextAsset, audio, legacy Animation and particles. No
// pixels or sound: data only, with time-true playing state (a clip plays for its length).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public class Texture2D : Texture
	{
		/// <summary>
		/// Unity has no parameterless Texture2D constructor; this one stays 0 by 0 until its size
		/// is set.
		/// </summary>
		public Texture2D() { }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; set; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();
		readonly Dictionary<string, Vector2> _offsets = new Dictionary<string, Vector2>();

		/// <summary>
		/// Unity's Material needs a shader or a source material; this one simply starts white with
		/// no textures or offsets.
		/// </summary>
		public Material() { color = Color.white; }
		public Material(Material source)
		{
			name = source.name;
			color = source.color;
			foreach (KeyValuePair<string, Texture> t in source._textures)
			{
				_textures[t.Key] = t.Value;
			}
			foreach (KeyValuePair<string, Vector2> o in source._offsets)
			{
				_offsets[o.Key] = o.Value;
			}
		}

		public Color color { get; set; }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		public Texture GetTexture(string property)
		{
			Texture t;
			return _textures.TryGetValue(property, out t) ? t : null;
		}
		public void SetTexture(string property, Texture texture) { _textures[property] = texture; }
		public Vector2 GetTextureOffset(string property)
		{
			Vector2 o;
			return _offsets.TryGetValue(property, out o) ? o : Vector2.zero;
		}
		public void SetTextureOffset(string property, Vector2 offset) { _offsets[property] = offset; }
	}

	public class Mesh : Object
	{
		/// <summary>
		/// Unity gives an empty mesh zero-sized bounds; here a new Mesh reports a unit box at the
		/// origin.
		/// </summary>
		public Bounds bounds { get; set; } = new Bounds(Vector3.zero, Vector3.one);
		public int[] triangles { get; set; } = new int[0];
		public int vertexCount { get; set; }
	}

	public class MeshFilter : Component
	{
		[SerializeField] Mesh m_Mesh;

		/// <summary>
		/// Unity's getter returns this filter's own copy of a shared mesh; here it is the very same
		/// Mesh, or a blank one made when none is set.
		/// </summary>
		public Mesh mesh { get { return m_Mesh ?? (m_Mesh = new Mesh()); } set { m_Mesh = value; } }
		public Mesh sharedMesh { get { return m_Mesh; } }
	}

	// A renderer's box: a unit box through the transform unless sized.
	public class Renderer : Component
	{
		[SerializeField] Material[] m_Materials = new Material[0];
		[SerializeField] bool m_Enabled = true;
		[SerializeField] Vector3 m_Size = Vector3.one;
		bool _instanced;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public Vector3 size { get { return m_Size; } set { m_Size = value; } }

		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set
			{
				if (m_Materials.Length == 0)
				{
					m_Materials = new Material[1];
				}
				m_Materials[0] = value;
			}
		}

		// as in Unity, reading material makes this renderer's own copy
		public Material material
		{
			get
			{
				Instance();
				return sharedMaterial;
			}
			set
			{
				sharedMaterial = value;
				_instanced = false;
			}
		}

		/// <summary>
		/// Read-only here; Unity's sharedMaterials can also be assigned.
		/// </summary>
		public Material[] sharedMaterials { get { return (Material[]) m_Materials.Clone(); } }

		public Material[] materials
		{
			get
			{
				Instance();
				return (Material[]) m_Materials.Clone();
			}
			set
			{
				m_Materials = (Material[]) value.Clone();
				_instanced = false;
			}
		}

		void Instance()
		{
			if (_instanced)
			{
				return;
			}
			_instanced = true;
			for (int i = 0; i < m_Materials.Length; i++)
			{
				if (m_Materials[i] != null)
				{
					m_Materials[i] = new Material(m_Materials[i]);
				}
			}
		}

		public Bounds bounds { get { return Physics.WorldBox(transform, Vector3.zero, m_Size); } }
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer { }

	public class Collider : Component
	{
		[SerializeField] bool m_Enabled = true;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		/// <summary>
		/// Unity sizes a collider's bounds to its shape; this base gives a zero-sized box at the
		/// transform's position.
		/// </summary>
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		/// <summary>
		/// Only BoxCollider overrides this, so colliders of any other type are never hit by Physics
		/// here.
		/// </summary>
		internal virtual bool Raycast(Ray ray, float maxDistance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			return false;
		}
	}

	public class BoxCollider : Collider
	{
		[SerializeField] Vector3 m_Center;
		[SerializeField] Vector3 m_Size = Vector3.one;

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public Vector3 size { get { return m_Size; } set { m_Size = value; } }

		public override Bounds bounds { get { return Physics.WorldBox(transform, m_Center, m_Size); } }

		// the ray in the box's own space against its slabs
		internal override bool Raycast(Ray ray, float maxDistance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Vector3 o = transform.InverseTransformPoint(ray.origin) - m_Center;
			Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - m_Center - o;
			float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				float half = Math.Abs(m_Size[i]) * 0.5f;
				if (Math.Abs(d[i]) < 1e-9f)
				{
					if (o[i] < -half || o[i] > half)
					{
						return false;
					}
					continue;
				}
				float t1 = (-half - o[i]) / d[i], t2 = (half - o[i]) / d[i];
				tMin = Math.Max(tMin, Math.Min(t1, t2));
				tMax = Math.Min(tMax, Math.Max(t1, t2));
			}
			if (tMax < tMin || tMax < 0f)
			{
				return false;
			}
			// A ray that starts inside the box hits it at its own origin with distance 0, whereas
			// Unity's Physics.Raycast does not detect colliders containing the ray's origin.
			float t = tMin >= 0f ? tMin : 0f;
			Vector3 point = transform.TransformPoint(o + d * t + m_Center);
			float distance = Vector3.Distance(ray.origin, point);
			if (distance > maxDistance)
			{
				return false;
			}
			hit = new RaycastHit(this, point, distance);
			return true;
		}
	}

	public struct RaycastHit
	{
		internal RaycastHit(Collider collider, Vector3 point, float distance) : this()
		{
			this.collider = collider;
			this.point = point;
			this.distance = distance;
		}

		public Collider collider { get; private set; }
		public Vector3 point { get; private set; }
		public float distance { get; private set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			RaycastHit[] hits = RaycastAll(ray, maxDistance);
			hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
			return hits.Length > 0;
		}

		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Object o in StandIn.FindObjectsOfType(typeof(Collider)))
			{
				Collider c = (Collider) o;
				RaycastHit hit;
				if (c.enabled && c.Raycast(ray, maxDistance, out hit))
				{
					hits.Add(hit);
				}
			}
			// Nearest hit first; Unity's RaycastAll returns hits in no set order.
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits.ToArray();
		}

		// the world axis-aligned box around a local box
		internal static Bounds WorldBox(Transform t, Vector3 center, Vector3 size)
		{
			Vector3 lo = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), hi = -lo;
			for (int i = 0; i < 8; i++)
			{
				Vector3 corner = center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
				Vector3 w = t.TransformPoint(corner);
				lo = Vector3.Min(lo, w);
				hi = Vector3.Max(hi, w);
			}
			return new Bounds((lo + hi) * 0.5f, hi - lo);
		}
	}

	// Looks along its transform's +z; projects orthographically or in perspective onto the Screen.
	public class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float depth;

		[Obsolete("use nearClipPlane")]
		public float near { get { return nearClipPlane; } set { nearClipPlane = value; } }

		public static Camera main
		{
			get
			{
				foreach (Object o in StandIn.FindObjectsOfType(typeof(Camera)))
				{
					Camera c = (Camera) o;
					if (c.enabled && c.gameObject.tag == "MainCamera")
					{
						return c;
					}
				}
				return null;
			}
		}

		public float aspect { get { return (float) Screen.width / Screen.height; } }

		float HalfHeight(float depth)
		{
			return orthographic ? orthographicSize : depth * (float) Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float hh = HalfHeight(local.z);
			if (Math.Abs(hh) < 1e-9f)
			{
				return new Vector3(0f, 0f, local.z);
			}
			float x = (local.x / (hh * aspect) + 1f) * 0.5f * Screen.width;
			float y = (local.y / hh + 1f) * 0.5f * Screen.height;
			return new Vector3(x, y, local.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			float hh = HalfHeight(s.z);
			Vector3 local = new Vector3((s.x / Screen.width * 2f - 1f) * hh * aspect, (s.y / Screen.height * 2f - 1f) * hh, s.z);
			return transform.position + transform.rotation * local;
		}

		public Ray ScreenPointToRay(Vector3 s)
		{
			if (orthographic)
			{
				Vector3 origin = ScreenToWorldPoint(new Vector3(s.x, s.y, nearClipPlane));
				return new Ray(origin, transform.forward);
			}
			Vector3 onNear = ScreenToWorldPoint(new Vector3(s.x, s.y, nearClipPlane));
			return new Ray(onNear, onNear - transform.position);
		}
	}

	public class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Color color { get; set; } = Color.white;
		public int fontSize { get; set; }
	}

	public class TextAsset : Object
	{
		public TextAsset() : this("") { }
		public TextAsset(string text) { this.text = text; }

		public string text { get; private set; }
		public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(text); } }
	}

	public class Font : Object { }

	public class AudioClip : Object
	{
		/// <summary>
		/// Set by hand and one second by default; in Unity a clip's length comes from its audio and
		/// is read-only.
		/// </summary>
		public float length { get; set; } = 1f;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool mute;
		public bool playOnAwake;
		float _time;
		bool _playing;
		readonly List<float> _oneShots = new List<float>();

		public float time { get { return _time; } set { _time = value; } }
		public bool isPlaying { get { return _playing || _oneShots.Count > 0; } }

		void Awake()
		{
			if (playOnAwake && clip != null)
			{
				Play();
			}
		}

		public void Play()
		{
			_time = 0f;
			_playing = clip != null;
		}
		public void Pause() { _playing = false; }
		public void Stop()
		{
			_playing = false;
			_time = 0f;
			_oneShots.Clear();
		}
		public void PlayOneShot(AudioClip oneShot) { PlayOneShot(oneShot, 1f); }
		public void PlayOneShot(AudioClip oneShot, float volumeScale)
		{
			if (oneShot != null)
			{
				_oneShots.Add(oneShot.length);
			}
		}

		internal override void EngineUpdate()
		{
			if (!enabled)
			{
				return;
			}
			float step = Time.deltaTime * Math.Abs(pitch);
			for (int i = _oneShots.Count - 1; i >= 0; i--)
			{
				_oneShots[i] -= step;
				if (_oneShots[i] <= 0f)
				{
					_oneShots.RemoveAt(i);
				}
			}
			if (_playing)
			{
				_time += step;
				if (_time >= clip.length)
				{
					if (loop && clip.length > 0f)
					{
						_time %= clip.length;
					}
					else
					{
						_playing = false;
						_time = 0f;
					}
				}
			}
		}
	}

	public enum WrapMode
	{
		Once = 1,
		Loop = 2,
		PingPong = 4,
		Default = 0,
		ClampForever = 8,
		Clamp = 1
	}

	public enum PlayMode
	{
		StopSameLayer = 0,
		StopAll = 4
	}

	public enum QueueMode
	{
		CompleteOthers = 0,
		PlayNow = 2
	}

	public class AnimationClip : Object
	{
		public float length = 1f;
		public WrapMode wrapMode;
	}

	public class AnimationState
	{
		internal readonly AnimationClip clip;
		internal bool playing;

		internal AnimationState(AnimationClip clip, WrapMode wrapMode)
		{
			this.clip = clip;
			this.wrapMode = clip.wrapMode != WrapMode.Default ? clip.wrapMode : wrapMode;
			speed = 1f;
			weight = 1f;
		}

		public string name { get { return clip.name; } }
		public float length { get { return clip.length; } }
		public float time { get; set; }
		public float speed { get; set; }
		public float weight { get; set; }
		public bool enabled { get { return playing; } set { playing = value; } }
		public WrapMode wrapMode { get; set; }
		public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }
	}

	// Legacy animation: clips by name, each state with time, speed and wrap mode, advanced each frame.
	public class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip;
		public AnimationClip[] clips = new AnimationClip[0];
		public bool playAutomatically = true;
		[SerializeField] WrapMode m_WrapMode;
		Dictionary<string, AnimationState> _states;

		// as in Unity, the component's wrap mode is handed to every state
		public WrapMode wrapMode
		{
			get { return m_WrapMode; }
			set
			{
				m_WrapMode = value;
				foreach (AnimationState s in States.Values)
				{
					s.wrapMode = value;
				}
			}
		}
		readonly List<AnimationState> _queue = new List<AnimationState>();

		Dictionary<string, AnimationState> States
		{
			get
			{
				if (_states == null)
				{
					_states = new Dictionary<string, AnimationState>();
					foreach (AnimationClip c in clips)
					{
						if (c != null)
						{
							_states[c.name] = new AnimationState(c, wrapMode);
						}
					}
					if (clip != null && !_states.ContainsKey(clip.name))
					{
						_states[clip.name] = new AnimationState(clip, wrapMode);
					}
				}
				return _states;
			}
		}

		void Awake()
		{
			if (playAutomatically && clip != null)
			{
				Play();
			}
		}

		public AnimationState this[string name]
		{
			get
			{
				AnimationState s;
				return States.TryGetValue(name, out s) ? s : null;
			}
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in States.Values)
				{
					if (s.playing)
					{
						return true;
					}
				}
				return false;
			}
		}

		public bool IsPlaying(string name)
		{
			AnimationState s = this[name];
			return s != null && s.playing;
		}

		public bool Play() { return clip != null && Play(clip.name); }
		public bool Play(string name) { return Play(name, PlayMode.StopSameLayer); }
		/// <summary>
		/// The mode is ignored: every other state is stopped and rewound, as StopAll would do in
		/// Unity.
		/// </summary>
		public bool Play(string name, PlayMode mode)
		{
			AnimationState s = this[name];
			if (s == null)
			{
				return false;
			}
			_queue.Clear();
			foreach (AnimationState other in States.Values)
			{
				if (other != s)
				{
					other.playing = false;
					other.time = 0f;
				}
			}
			s.playing = true;
			return true;
		}

		/// <summary>
		/// No blending: both overloads switch at once as Play does, ignoring fadeLength and mode.
		/// </summary>
		public void CrossFade(string name) { Play(name); }
		public void CrossFade(string name, float fadeLength, PlayMode mode) { Play(name); }

		public AnimationState PlayQueued(string name) { return PlayQueued(name, QueueMode.CompleteOthers); }
		/// <summary>
		/// Unity queues and returns a new copy of the state; here the clip's own state is queued
		/// and returned.
		/// </summary>
		public AnimationState PlayQueued(string name, QueueMode queue)
		{
			AnimationState s = this[name];
			if (s == null)
			{
				return null;
			}
			if (queue == QueueMode.PlayNow || !isPlaying)
			{
				Play(name);
			}
			else
			{
				_queue.Add(s);
			}
			return s;
		}

		public void Stop()
		{
			_queue.Clear();
			foreach (AnimationState s in States.Values)
			{
				s.playing = false;
				s.time = 0f;
			}
		}

		public void Stop(string name)
		{
			AnimationState s = this[name];
			if (s != null)
			{
				s.playing = false;
				s.time = 0f;
			}
		}

		public IEnumerator GetEnumerator() { return new List<AnimationState>(States.Values).GetEnumerator(); }

		internal override void EngineUpdate()
		{
			if (!enabled)
			{
				return;
			}
			bool ended = false;
			foreach (AnimationState s in States.Values)
			{
				if (!s.playing)
				{
					continue;
				}
				s.time += Time.deltaTime * s.speed;
				bool past = s.speed >= 0f ? s.time >= s.length : s.time <= 0f;
				// PingPong keeps playing with time running on past the length, never turning back
				// as it does in Unity.
				if (past && s.wrapMode != WrapMode.Loop && s.wrapMode != WrapMode.PingPong && s.wrapMode != WrapMode.ClampForever)
				{
					// a clip that does not loop is stopped and rewound when it ends
					s.playing = false;
					s.time = 0f;
					ended = true;
				}
				else if (past && s.wrapMode == WrapMode.Loop && s.length > 0f)
				{
					s.time = Mathf.Repeat(s.time, s.length);
				}
			}
			if (ended && !isPlaying && _queue.Count > 0)
			{
				AnimationState next = _queue[0];
				_queue.RemoveAt(0);
				List<AnimationState> rest = new List<AnimationState>(_queue);
				Play(next.name);
				_queue.AddRange(rest);
			}
		}
	}

	public class ParticleSystem : Component
	{
		public float startSize = 1f;
		public float startSpeed = 5f;
		public float duration = 1f;
		public bool loop = true;
		public bool playOnAwake = true;
		bool _playing;
		bool _awoken;
		float _time;

		public bool isPlaying { get { return _playing; } }
		public int particleCount { get; private set; }

		public void Play()
		{
			_playing = true;
			_time = 0f;
		}
		public void Stop() { _playing = false; }
		public void Clear() { particleCount = 0; }

		internal override void EngineUpdate()
		{
			// playOnAwake takes effect on the first engine update rather than at Awake.
			if (!_awoken)
			{
				_awoken = true;
				if (playOnAwake)
				{
					Play();
				}
			}
			if (!_playing)
			{
				return;
			}
			_time += Time.deltaTime;
			// One particle is added per played frame and none ever die; Unity's count follows
			// emission rate and particle lifetimes.
			particleCount++;
			if (!loop && _time >= duration)
			{
				_playing = false;
			}
		}
	}

	// legacy particle animator: with autodestruct, the object goes once its particle system has played and stopped
	public class ParticleAnimator : Component
	{
		public bool autodestruct;
		bool _played;

		internal override void EngineUpdate()
		{
			ParticleSystem ps = GetComponent<ParticleSystem>();
			_played |= ps != null && ps.isPlaying;
			if (autodestruct && _played && !ps.isPlaying)
			{
				Destroy(gameObject);
			}
		}
	}

	public class ParticleEmitter : Component
	{
		public bool emit = true;
		public int particleCount { get; private set; }

		public void Emit() { particleCount++; }

		internal override void EngineUpdate()
		{
			if (emit)
			{
				particleCount++;
			}
		}
	}

	public class AssetBundle : Object
	{
		/// <summary>
		/// Every AssetBundle member throws here; Unity's LoadFromFile loads the bundle or returns
		/// null on failure.
		/// </summary>
		public static AssetBundle LoadFromFile(string path) { throw new NotImplementedException("AssetBundle.LoadFromFile"); }
		public T LoadAsset<T>(string name) where T : Object { throw new NotImplementedException("AssetBundle.LoadAsset"); }
		public void Unload(bool unloadAllLoadedObjects) { throw new NotImplementedException("AssetBundle.Unload"); }
	}

	public class WWW : IDisposable
	{
		/// <summary>
		/// Both constructors and all properties throw here and Dispose does nothing; Unity's WWW
		/// starts a web request.
		/// </summary>
		public WWW(string url) { throw new NotImplementedException("WWW"); }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers) { throw new NotImplementedException("WWW"); }

		public bool isDone { get { throw new NotImplementedException("WWW.isDone"); } }
		public string error { get { throw new NotImplementedException("WWW.error"); } }
		public string text { get { throw new NotImplementedException("WWW.text"); } }
		public byte[] bytes { get { throw new NotImplementedException("WWW.bytes"); } }
		public void Dispose() { }
	}
}
