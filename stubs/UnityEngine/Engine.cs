// Stand-in for Unity's engine services: Time (fixed 1/60 s frames), Screen, Input (fed by the host),
// Application, PlayerPrefs (a JSON file under persistentDataPath), Debug (one line each to standard output).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
	public static class Time
	{
		internal const float frameStep = 1f / 60f;
		static float _timeScale = 1f;

		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }
		public static float timeScale { get { return _timeScale; } set { _timeScale = value; } }

		internal static void Reset()
		{
			time = 0f;
			deltaTime = 0f;
			realtimeSinceStartup = 0f;
			frameCount = 0;
			_timeScale = 1f;
		}

		internal static void Advance()
		{
			frameCount++;
			// Every frame adds a fixed 1/60 s times timeScale in this stub, so deltaTime does not
			// follow the wall clock as Unity's does: with timeScale 0.5 it is 1/120 s each frame,
			// and realtimeSinceStartup likewise gains 1/60 s a frame.
			deltaTime = frameStep * _timeScale;
			time += deltaTime;
			realtimeSinceStartup += frameStep;
		}
	}

	public static class Screen
	{
		public static int width { get; set; } = 1024;
		public static int height { get; set; } = 768;
	}

	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		F1 = 282,
		Mouse0 = 323, Mouse1, Mouse2
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		internal struct HostEvent
		{
			public EventType kind;
			public Vector2 position;
			public int button;
			public KeyCode key;
			public char character;
			public float scroll;
		}

		static readonly Queue<HostEvent> _queue = new Queue<HostEvent>();
		static readonly bool[] _held = new bool[3];
		static readonly bool[] _down = new bool[3];
		static readonly bool[] _up = new bool[3];
		static readonly HashSet<KeyCode> _keysDown = new HashSet<KeyCode>();
		static float _scroll;

		// the events of the current frame, handed to IMGUI
		internal static readonly List<HostEvent> frameEvents = new List<HostEvent>();

		public static Vector3 mousePosition { get; private set; }
		public static bool multiTouchEnabled { get; set; }
		public static string inputString { get; private set; } = "";
		/// <summary>
		/// This stub never reports a touch: touchCount is 0 and GetTouch fails for any index. Unity
		/// reports the touches on a touch device.
		/// </summary>
		public static int touchCount { get { return 0; } }
		public static Touch[] touches { get { return new Touch[0]; } }
		public static Touch GetTouch(int index) { return touches[index]; }

		public static bool GetMouseButton(int button) { return _held[button]; }
		public static bool GetMouseButtonDown(int button) { return _down[button]; }
		public static bool GetMouseButtonUp(int button) { return _up[button]; }
		public static bool GetKeyDown(KeyCode key) { return _keysDown.Contains(key); }

		/// <summary>
		/// Only the scroll wheel axis gives a value here, and any other name reads 0. Unity reads
		/// the axes set up in its Input Manager.
		/// </summary>
		public static float GetAxis(string axis)
		{
			if (axis == "Mouse ScrollWheel")
			{
				return _scroll;
			}
			return 0f;
		}

		internal static bool Pending { get { return _queue.Count > 0; } }

		internal static void Queue(HostEvent e) { _queue.Enqueue(e); }

		internal static void Reset()
		{
			_queue.Clear();
			frameEvents.Clear();
			Array.Clear(_held, 0, 3);
			Array.Clear(_down, 0, 3);
			Array.Clear(_up, 0, 3);
			_keysDown.Clear();
			_scroll = 0f;
			inputString = "";
			mousePosition = Vector3.zero;
		}

		// one press or release a frame, so that Update sees each of them
		internal static void BeginFrame()
		{
			Array.Clear(_down, 0, 3);
			Array.Clear(_up, 0, 3);
			_keysDown.Clear();
			_scroll = 0f;
			inputString = "";
			frameEvents.Clear();
			while (_queue.Count > 0)
			{
				HostEvent e = _queue.Dequeue();
				frameEvents.Add(e);
				switch (e.kind)
				{
					case EventType.MouseDown:
						mousePosition = e.position;
						_down[e.button] = true;
						_held[e.button] = true;
						return;
					case EventType.MouseUp:
						mousePosition = e.position;
						_up[e.button] = true;
						_held[e.button] = false;
						return;
					case EventType.MouseDrag:
						mousePosition = e.position;
						return;
					case EventType.KeyDown:
						_keysDown.Add(e.key);
						if (e.character != '\0')
						{
							inputString += e.character;
						}
						break;
					case EventType.ScrollWheel:
						_scroll += e.scroll;
						return;
				}
			}
		}
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
		WebGLPlayer = 17
	}

	public static class Application
	{
		public static RuntimePlatform platform { get { return StandIn.Platform; } }
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static int targetFrameRate { get; set; }
		public static string version { get { return "1.0"; } }
		public static string identifier { get { return "com.nortatra.photonlink"; } }
		public static string loadedLevelName { get { return "Main"; } }

		public static string dataPath
		{
			get { return Path.GetFullPath(Environment.GetEnvironmentVariable("UNITY_DATA_PATH") ?? "Assets"); }
		}

		public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }

		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path))
				{
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "unity3d", "Nortatra", "PhotonLink");
				}
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static void Quit() { StandIn.Quit(); }

		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, object> _values;

		static string File { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		static Dictionary<string, object> Values
		{
			get
			{
				if (_values == null)
				{
					_values = System.IO.File.Exists(File)
						? JsonConvert.DeserializeObject<Dictionary<string, object>>(System.IO.File.ReadAllText(File))
						: new Dictionary<string, object>();
				}
				return _values;
			}
		}

		internal static void Reset() { _values = null; }

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return HasKey(key) ? System.Convert.ToSingle(Values[key]) : defaultValue; }
		public static void SetFloat(string key, float value) { Set(key, value); }

		static void Set(string key, object value)
		{
			Values[key] = value;
			// Each set writes the whole file at once in this stub, while Unity keeps changes in
			// memory until Save or a normal quit.
			Save();
		}

		public static void Save()
		{
			if (_values != null)
			{
				System.IO.File.WriteAllText(File, JsonConvert.SerializeObject(_values));
			}
		}
	}

	public static class Debug
	{
		public static bool isDebugBuild { get { return true; } }

		public static void Log(object message) { Console.WriteLine(message); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		public static void LogException(Exception e) { StandIn.LogException(e); }
	}
}
