// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout, GUIUtility, Event, GUIStyle, GUISkin, GUIContent):
// OnGUI runs once for Layout, once for each input event of the frame and once for Repaint; controls hit-test
// the mouse in their rect (groups and windows offset and clip their contents) and each control drawn in Repaint
// is recorded for the host's screen dump. No pixels are drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum EventType
	{
		MouseDown = 0,
		MouseUp = 1,
		MouseMove = 2,
		MouseDrag = 3,
		KeyDown = 4,
		KeyUp = 5,
		ScrollWheel = 6,
		Repaint = 7,
		Layout = 8,
		Used = 12,
		Ignore = 11
	}

	public enum ScaleMode
	{
		StretchToFill,
		ScaleAndCrop,
		ScaleToFit
	}

	public class Event
	{
		public static Event current { get; internal set; }

		internal Vector2 rawMousePosition;

		public EventType type { get; set; }
		public int button { get; internal set; }
		public KeyCode keyCode { get; internal set; }
		public char character { get; internal set; }
		public Vector2 delta { get; internal set; }
		public Vector2 mousePosition { get { return GUI.ToLocal(rawMousePosition); } set { rawMousePosition = GUI.ToScreen(value); } }

		public void Use() { type = EventType.Used; }
	}

	[Serializable]
	public class GUIStyle
	{
		public string name = "";
		public int fontSize;

		public GUIStyle() { }
		public GUIStyle(string name) { this.name = name; }

		public static GUIStyle none { get { return new GUIStyle(""); } }

		public static implicit operator GUIStyle(string name)
		{
			GUIStyle found = GUI.skin != null ? GUI.skin.FindStyle(name) : null;
			// A name the skin lacks gives a new style of that name in this stub. Unity logs an
			// error and hands back its error style.
			return found ?? new GUIStyle(name);
		}

		public override string ToString() { return name; }
	}

	public class GUISkin : ScriptableObject
	{
		public GUIStyle box = new GUIStyle("box");
		public GUIStyle button = new GUIStyle("button");
		public GUIStyle label = new GUIStyle("label");
		public GUIStyle textField = new GUIStyle("textfield");
		public GUIStyle window = new GUIStyle("window");
		public GUIStyle[] customStyles = new GUIStyle[0];

		public GUIStyle FindStyle(string styleName)
		{
			foreach (GUIStyle s in new[] { box, button, label, textField, window })
			{
				if (s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase))
				{
					return s;
				}
			}
			// Custom styles are matched with exact case here, unlike the built-in ones above,
			// while Unity's skin matches every style name without regard to case.
			return Array.Find(customStyles, s => s != null && s.name == styleName);
		}

	}

	public class GUIContent
	{
		public string text = "";
		public Texture image;
		public string tooltip = "";

		public GUIContent(string text) { this.text = text; }
		public GUIContent(Texture image) { this.image = image; }

		public static GUIContent none { get { return new GUIContent(""); } }
	}

	public static class GUIUtility
	{
		public static int hotControl { get; set; }
		public static int keyboardControl { get; set; }

		public static void ScaleAroundPivot(Vector2 scale, Vector2 pivot)
		{
			GUI.scale = Vector2.Scale(GUI.scale, scale);
			GUI.pivot = pivot;
		}
	}

	public static class GUI
	{
		// a control drawn in the last Repaint, in screen pixels from the top left
		public class Drawn
		{
			public string kind;
			public Rect rect;
			public string text;
			public string texture;
			public string style;
			public bool enabled;

			// the point a host clicks: the rect's centre, with (0,0) at the bottom left as Input has it
			public Vector2 ClickPoint { get { return new Vector2(rect.x + rect.width / 2f, Screen.height - (rect.y + rect.height / 2f)); } }

			public override string ToString()
			{
				string what = texture != null ? (kind == "texture" ? "" : "texture ") + texture : "\"" + text + "\"";
				return string.Format("{0} {1}{2}{3} at ({4:F0}, {5:F0}) rect ({6:F0}, {7:F0}, {8:F0}, {9:F0})", kind, what,
					string.IsNullOrEmpty(style) ? "" : " [" + style + "]", enabled ? "" : " disabled",
					ClickPoint.x, ClickPoint.y, rect.x, rect.y, rect.width, rect.height);
			}
		}

		internal static readonly List<Drawn> drawn = new List<Drawn>();
		static readonly List<Drawn> _drawing = new List<Drawn>();
		static readonly Stack<Rect> _groups = new Stack<Rect>();
		static int _owner;
		static int _ordinal;
		static bool _inModal;
		static bool _modalShown;
		static bool _modalThisFrame;
		internal static Vector2 scale = Vector2.one;
		internal static Vector2 pivot;

		public static GUISkin skin { get; set; }
		public static bool enabled { get; set; } = true;
		public static Color color { get; set; } = Color.white;
		public static Color backgroundColor { get; set; } = Color.white;
		public static Color contentColor { get; set; } = Color.white;
		public static int depth { get; set; }
		public static bool changed { get; set; }

		internal static void Reset()
		{
			drawn.Clear();
			_groups.Clear();
			_modalShown = false;
			GUIUtility.hotControl = 0;
			GUIUtility.keyboardControl = 0;
			GUILayout.Reset();
		}

		internal static int NextId() { return _owner * 1000 + (++_ordinal); }

		// runs OnGUI of each behaviour (back to front) for Layout, each input event (front to back), Repaint
		internal static void RunFrame(List<MonoBehaviour> backToFront)
		{
			List<MonoBehaviour> frontToBack = new List<MonoBehaviour>(backToFront);
			frontToBack.Reverse();
			_modalThisFrame = false;
			// Layout runs once a frame here, before all the input events. Unity sends a Layout
			// pass ahead of each event it delivers.
			Pass(new Event { type = EventType.Layout, rawMousePosition = MouseGui() }, backToFront);
			_modalShown = _modalThisFrame;
			foreach (Input.HostEvent he in Input.frameEvents)
			{
				// as in Unity, a wheel event's delta runs opposite to the "Mouse ScrollWheel" axis
				Event e = new Event { type = he.kind, button = he.button, keyCode = he.key, character = he.character, delta = new Vector2(0f, -he.scroll), rawMousePosition = MouseGui() };
				Pass(e, frontToBack);
				if (he.kind == EventType.MouseUp)
				{
					GUIUtility.hotControl = 0;
				}
			}
			_drawing.Clear();
			Pass(new Event { type = EventType.Repaint, rawMousePosition = MouseGui() }, backToFront);
			drawn.Clear();
			drawn.AddRange(_drawing);
		}

		static Vector2 MouseGui() { return new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y); }

		static void Pass(Event e, List<MonoBehaviour> order)
		{
			Event.current = e;
			foreach (MonoBehaviour m in order)
			{
				if (m.destroyed || !m.isActiveAndEnabled)
				{
					continue;
				}
				_owner = m.GetInstanceID();
				_ordinal = 0;
				skin = null;
				enabled = true;
				color = Color.white;
				backgroundColor = Color.white;
				contentColor = Color.white;
				depth = StandIn.GuiDepth(m);
				scale = Vector2.one;
				_groups.Clear();
				_inModal = false;
				GUILayout.Begin();
				Messages.Call(m, "OnGUI");
				StandIn.SetGuiDepth(m, depth);
			}
			Event.current = null;
		}

		internal static Vector2 Offset
		{
			get { return _groups.Count > 0 ? _groups.Peek().position : Vector2.zero; }
		}

		internal static Vector2 ToScreen(Vector2 local)
		{
			Vector2 p = local + Offset;
			return pivot + Vector2.Scale(p - pivot, scale);
		}

		internal static Vector2 ToLocal(Vector2 screen)
		{
			Vector2 p = pivot + new Vector2((screen.x - pivot.x) / scale.x, (screen.y - pivot.y) / scale.y);
			return p - Offset;
		}

		static Rect ScreenRect(Rect r)
		{
			Vector2 a = ToScreen(r.position), b = ToScreen(new Vector2(r.xMax, r.yMax));
			return new Rect(a.x, a.y, b.x - a.x, b.y - a.y);
		}

		// whether the mouse is over the rect, inside the current group and not shut out by a modal window
		static bool Hit(Rect r)
		{
			Event e = Event.current;
			if (!enabled || (_modalShown && !_inModal))
			{
				return false;
			}
			Vector2 m = e.mousePosition;
			if (_groups.Count > 0)
			{
				Rect g = _groups.Peek();
				if (!new Rect(0f, 0f, g.width, g.height).Contains(m))
				{
					return false;
				}
			}
			return r.Contains(m);
		}

		static void Record(string kind, Rect r, string text, Texture image, GUIStyle style)
		{
			// a group clips what lies wholly outside it
			bool shown = _groups.Count == 0 || new Rect(Vector2.zero, _groups.Peek().size).Overlaps(r);
			if (Event.current != null && Event.current.type == EventType.Repaint && shown)
			{
				_drawing.Add(new Drawn
				{
					kind = kind,
					rect = ScreenRect(r),
					text = text ?? "",
					texture = image != null ? (image.name ?? "") : null,
					style = style != null ? style.name : null,
					enabled = enabled && (!_modalShown || _inModal)
				});
			}
		}

		public static void Label(Rect r, string text) { Label(r, new GUIContent(text), skin != null ? skin.label : null); }
		public static void Label(Rect r, string text, GUIStyle style) { Label(r, new GUIContent(text), style); }
		public static void Label(Rect r, Texture image) { Label(r, new GUIContent(image), null); }
		public static void Label(Rect r, GUIContent content, GUIStyle style) { Record("label", r, content.text, content.image, style); }

		public static void Box(Rect r, string text, GUIStyle style) { Box(r, new GUIContent(text), style); }
		public static void Box(Rect r, Texture image, GUIStyle style) { Box(r, new GUIContent(image), style); }
		public static void Box(Rect r, GUIContent content, GUIStyle style) { Record("box", r, content.text, content.image, style); }

		public static void DrawTexture(Rect r, Texture image) { DrawTexture(r, image, ScaleMode.StretchToFill); }
		public static void DrawTexture(Rect r, Texture image, ScaleMode mode) { DrawTexture(r, image, mode, true); }
		public static void DrawTexture(Rect r, Texture image, ScaleMode mode, bool alphaBlend)
		{
			if (image != null)
			{
				Record("texture", r, "", image, null);
			}
		}

		public static bool Button(Rect r, string text) { return Button(r, new GUIContent(text), skin != null ? skin.button : null); }
		public static bool Button(Rect r, string text, GUIStyle style) { return Button(r, new GUIContent(text), style); }
		public static bool Button(Rect r, Texture image) { return Button(r, new GUIContent(image), null); }
		public static bool Button(Rect r, Texture image, GUIStyle style) { return Button(r, new GUIContent(image), style); }
		public static bool Button(Rect r, GUIContent content) { return Button(r, content, null); }
		public static bool Button(Rect r, GUIContent content, GUIStyle style)
		{
			int id = NextId();
			Record("button", r, content.text, content.image, style);
			return Press(id, r);
		}

		// a button's press: MouseDown inside takes the hot control, the MouseUp that releases it clicks when inside
		static bool Press(int id, Rect r)
		{
			Event e = Event.current;
			if (e.type == EventType.MouseDown && e.button == 0 && Hit(r))
			{
				GUIUtility.hotControl = id;
				e.Use();
			}
			else if (e.type == EventType.MouseUp && GUIUtility.hotControl == id)
			{
				GUIUtility.hotControl = 0;
				e.Use();
				return Hit(r);
			}
			return false;
		}

		public static int SelectionGrid(Rect r, int selected, string[] texts, int xCount)
		{
			int rows = Math.Max(1, (texts.Length + xCount - 1) / xCount);
			float w = r.width / xCount, h = r.height / rows;
			for (int i = 0; i < texts.Length; i++)
			{
				Rect cell = new Rect(r.x + (i % xCount) * w, r.y + (i / xCount) * h, w, h);
				int id = NextId();
				Record(i == selected ? "selected" : "button", cell, texts[i], null, null);
				if (Press(id, cell))
				{
					changed = true;
					selected = i;
				}
			}
			return selected;
		}

		public static void BeginGroup(Rect r) { BeginGroup(r, GUIContent.none, null); }
		public static void BeginGroup(Rect r, string text, GUIStyle style) { BeginGroup(r, new GUIContent(text), style); }
		public static void BeginGroup(Rect r, GUIContent content, GUIStyle style)
		{
			if (style != null && !string.IsNullOrEmpty(style.name))
			{
				Record("box", r, content.text, content.image, style);
			}
			_groups.Push(new Rect(r.position + Offset, r.size));
		}
		public static void EndGroup() { _groups.Pop(); }

		public delegate void WindowFunction(int id);

		// a modal window takes all input while it is shown; its function draws inside the window rect
		public static Rect ModalWindow(int id, Rect r, WindowFunction func, string text)
		{
			if (Event.current.type == EventType.Layout)
			{
				_modalThisFrame = true;
			}
			bool wasInModal = _inModal;
			_inModal = true;
			Record("window", r, text, null, null);
			BeginGroup(r);
			func(id);
			EndGroup();
			_inModal = wasInModal;
			return r;
		}

		public static string TextField(Rect r, string text)
		{
			int id = NextId();
			Event e = Event.current;
			Record("textfield", r, text, null, null);
			if (e.type == EventType.MouseDown && Hit(r))
			{
				GUIUtility.hotControl = id;
				GUIUtility.keyboardControl = id;
				e.Use();
			}
			else if (e.type == EventType.KeyDown && GUIUtility.keyboardControl == id && enabled)
			{
				// Editing here only deletes the last character or appends at the end. There is no
				// caret, selection or arrow-key movement as Unity's text field has.
				if (e.keyCode == KeyCode.Backspace)
				{
					text = text.Length > 0 ? text.Substring(0, text.Length - 1) : text;
				}
				else if (e.character != '\0' && !char.IsControl(e.character))
				{
					text += e.character;
				}
				changed = true;
				e.Use();
			}
			return text;
		}
	}

	public class GUILayoutOption { }

	// Lays controls out as Unity's GUILayout does in its plainest form: top to bottom in a column, left to
	// right in a row, each control as large as its text.
	public static class GUILayout
	{
		const float LineHeight = 22f;
		const float Spacing = 4f;

		class Area
		{
			public bool horizontal;
			public Vector2 start;
			public Vector2 cursor;
			public float extent;
		}

		static readonly Stack<Area> _areas = new Stack<Area>();

		internal static void Reset() { _areas.Clear(); }

		internal static void Begin()
		{
			_areas.Clear();
			_areas.Push(new Area { start = new Vector2(Spacing, Spacing), cursor = new Vector2(Spacing, Spacing) });
		}

		static Rect Next(float width, float height)
		{
			Area a = _areas.Peek();
			Rect r = new Rect(a.cursor.x, a.cursor.y, width, height);
			if (a.horizontal)
			{
				a.cursor.x += width + Spacing;
				a.extent = Math.Max(a.extent, height);
			}
			else
			{
				a.cursor.y += height + Spacing;
				a.extent = Math.Max(a.extent, width);
			}
			return r;
		}

		/// <summary>
		/// The width is estimated at 8 pixels a character plus 12, and at least 40; for example, 10
		/// characters give 92. Unity measures the text with the style's font.
		/// </summary>
		static float Width(string text) { return Math.Max(40f, text.Length * 8f + 12f); }

		/// <summary>
		/// This stub ignores every GUILayoutOption, so width, height and expand options have no
		/// effect, unlike in Unity.
		/// </summary>
		public static void Label(string text, params GUILayoutOption[] options) { GUI.Label(Next(Width(text), LineHeight), text); }
		public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Button(Next(Width(text), LineHeight), text); }
		public static string TextField(string text, params GUILayoutOption[] options)
		{
			return GUI.TextField(Next(Math.Max(80f, Width(text)), LineHeight), text);
		}

		public static void BeginHorizontal(params GUILayoutOption[] options) { Open(true); }
		public static void EndHorizontal() { Close(); }
		public static void BeginVertical(params GUILayoutOption[] options) { Open(false); }
		public static void EndVertical() { Close(); }

		// the view fills the rest of the screen and clips its contents; the wheel over it scrolls them
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options)
		{
			Vector2 at = _areas.Peek().cursor;
			Rect view = new Rect(at.x, at.y, Screen.width - at.x, Screen.height - at.y);
			Event e = Event.current;
			if (e.type == EventType.ScrollWheel && view.Contains(e.mousePosition))
			{
				// Each wheel unit moves the view 20 pixels, and y never drops below 0 but has no
				// upper limit. Unity clamps scrolling to the content's size and also draws
				// scrollbars that can be dragged.
				scrollPosition.y = Math.Max(0f, scrollPosition.y + e.delta.y * 20f);
				e.Use();
			}
			GUI.BeginGroup(view);
			_areas.Push(new Area { start = -scrollPosition, cursor = -scrollPosition });
			return scrollPosition;
		}

		public static void EndScrollView()
		{
			_areas.Pop();
			GUI.EndGroup();
			Vector2 at = _areas.Peek().cursor;
			Next(Screen.width - at.x, Screen.height - at.y);
		}

		static void Open(bool horizontal)
		{
			Vector2 at = _areas.Peek().cursor;
			_areas.Push(new Area { horizontal = horizontal, start = at, cursor = at });
		}

		static void Close()
		{
			Area a = _areas.Pop();
			Vector2 size = a.horizontal ? new Vector2(a.cursor.x - a.start.x - Spacing, a.extent) : new Vector2(a.extent, a.cursor.y - a.start.y - Spacing);
			Next(Math.Max(0f, size.x), Math.Max(0f, size.y));
		}
	}
}
