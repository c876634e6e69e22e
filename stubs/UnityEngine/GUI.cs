// A stand-in for the game engine: the immediate-mode GUI. Nothing is drawn; every control is recorded
// (kind, screen rect, text, tooltip, depth) and the controls answer the input the host hands them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace UnityEngine
{
	public class GUI
	{
		public delegate void WindowFunction(int id);

		// One control drawn in a frame. Rect is in screen pixels (top-left origin), after groups and
		// GUI.matrix; Visible is the part inside the enclosing groups.
		internal class Drawn
		{
			public string Kind;
			public Rect Rect;
			public Rect Visible;
			public bool Shown;
			public string Text = "";
			public string Tip = "";
			public string Image = "";
			public string[] Items;
			public int Selected = -1;
			public int Columns;
			public string State;
			public int Depth;
			public int Field;
			public bool Interactive;
			public string Ident;
			public int Ordinal;
			public bool Hit;
		}

		// A click the host hands to the GUI: the control with this identity answers in this frame.
		internal class Target
		{
			public string Ident;
			public int Ordinal;
			public int Item = -1;
			public Vector2 Point;
		}

		internal static List<Drawn> frame = new List<Drawn>();
		internal static List<Drawn> last = new List<Drawn>();
		internal static Target click;
		internal static Target press;
		internal static int typeField;
		internal static string typeText;
		static Dictionary<string, int> counts = new Dictionary<string, int>();
		static int fieldCount;
		static Vector2 offset;
		static Rect clip;
		static readonly Stack<KeyValuePair<Vector2, Rect>> groups = new Stack<KeyValuePair<Vector2, Rect>>();
		static GUISkin currentSkin;
		static GUISkin defaultSkin;

		public static bool changed;
		public static int depth;
		public static string tooltip = "";
		public static Matrix4x4 matrix = Matrix4x4.identity;

		public static GUISkin skin
		{
			get
			{
				if (currentSkin == null)
				{
					if (defaultSkin == null)
					{
						defaultSkin = new GUISkin();
					}
					return defaultSkin;
				}
				return currentSkin;
			}
			set { currentSkin = value; }
		}

		internal static void BeginFrame()
		{
			frame = new List<Drawn>();
			counts.Clear();
			fieldCount = 0;
		}

		internal static void EndFrame()
		{
			last = frame;
			click = null;
			press = null;
			typeField = 0;
			if (Event.frameEvent.type == EventType.MouseUp)
			{
				GUIUtility.hotControl = 0;
			}
		}

		// What the engine resets before each behaviour's OnGUI.
		internal static void BeginBehaviour(int behaviourDepth)
		{
			currentSkin = null;
			matrix = Matrix4x4.identity;
			changed = false;
			tooltip = "";
			depth = behaviourDepth;
			offset = Vector2.zero;
			clip = new Rect(0f, 0f, Screen.width, Screen.height);
			groups.Clear();
		}

		internal static Vector2 MouseScreen()
		{
			Vector3 m = Input.mousePosition;
			return new Vector2(m.x, Screen.height - m.y);
		}

		// Screen point (top-left origin) to the coordinates of the current group and matrix.
		internal static Vector2 ToLocal(Vector2 screen)
		{
			Vector2 p = matrix.InversePoint(screen);
			return new Vector2(p.x - offset.x, p.y - offset.y);
		}

		static Rect Screenwise(Rect r)
		{
			Vector3 a = matrix.MultiplyPoint3x4(new Vector3(r.x + offset.x, r.y + offset.y, 0f));
			Vector3 b = matrix.MultiplyPoint3x4(new Vector3(r.x + r.width + offset.x, r.y + r.height + offset.y, 0f));
			return new Rect(a.x, a.y, b.x - a.x, b.y - a.y);
		}

		static Rect Intersect(Rect a, Rect b)
		{
			float x = Math.Max(a.xMin, b.xMin), y = Math.Max(a.yMin, b.yMin);
			return new Rect(x, y, Math.Max(0f, Math.Min(a.xMax, b.xMax) - x), Math.Max(0f, Math.Min(a.yMax, b.yMax) - y));
		}

		static Drawn Record(string kind, Rect r, GUIContent content, bool interactive)
		{
			Drawn d = new Drawn();
			d.Kind = kind;
			d.Rect = Screenwise(r);
			d.Visible = Intersect(d.Rect, clip);
			d.Shown = d.Rect.xMin <= clip.xMax && d.Rect.xMax >= clip.xMin && d.Rect.yMin <= clip.yMax && d.Rect.yMax >= clip.yMin;
			if (content != null)
			{
				d.Text = content.text ?? "";
				d.Tip = content.tooltip ?? "";
				d.Image = content.image == null ? "" : (content.image.name ?? "");
			}
			d.Depth = depth;
			d.Interactive = interactive;
			frame.Add(d);
			if (d.Tip.Length > 0 && d.Shown && d.Visible.Contains(MouseScreen()))
			{
				tooltip = d.Tip;
			}
			return d;
		}

		// Identity of an answering control: kind and texts, counted among equal ones in the frame.
		static void Identify(Drawn d)
		{
			StringBuilder sb = new StringBuilder(d.Kind).Append('\u0001').Append(d.Text).Append('\u0001').Append(d.Tip).Append('\u0001').Append(d.Image);
			if (d.Items != null)
			{
				sb.Append('\u0001').Append(string.Join("\u0002", d.Items));
			}
			d.Ident = sb.ToString();
			int n;
			counts.TryGetValue(d.Ident, out n);
			d.Ordinal = n;
			counts[d.Ident] = n + 1;
			if (press != null && press.Ident == d.Ident && press.Ordinal == d.Ordinal)
			{
				// Here hotControl becomes the pressed control's 1-based place in this frame's
				// record, which Record has already added it to (the third recorded control gives
				// 3), not an ID from GUIUtility.GetControlID as in Unity.
				GUIUtility.hotControl = frame.Count;
				press = null;
			}
			// A click is matched by kind, texts and ordinal alone, so a control answers even when
			// it lies outside the clip of its groups, while Unity tests the mouse against the
			// visible area.
			if (click != null && click.Ident == d.Ident && click.Ordinal == d.Ordinal)
			{
				GUIUtility.hotControl = 0;
				d.Hit = true;
				click = null;
				changed = true;
			}
		}

		static Drawn Control(string kind, Rect r, GUIContent content)
		{
			Drawn d = Record(kind, r, content, true);
			Identify(d);
			return d;
		}

		internal static string Plain(string s)
		{
			return Regex.Replace(s ?? "", "<[^<>]+>", "");
		}

		static GUIContent Content(string text)
		{
			return new GUIContent(text, "");
		}

		static GUIContent Content(Texture image)
		{
			return new GUIContent(image, "");
		}

		public static void Label(Rect position, string text) { Record("Label", position, Content(text), false); }
		public static void Label(Rect position, string text, GUIStyle style) { Record("Label", position, Content(text), false); }
		public static void Label(Rect position, GUIContent content) { Record("Label", position, content, false); }

		public static void Box(Rect position, string text) { Record("Box", position, Content(text), false); }
		public static void Box(Rect position, string text, GUIStyle style) { Record("Box", position, Content(text), false); }
		public static void Box(Rect position, GUIContent content) { Record("Box", position, content, false); }
		public static void Box(Rect position, GUIContent content, GUIStyle style) { Record("Box", position, content, false); }

		public static void DrawTexture(Rect position, Texture image) { Record("Texture", position, Content(image), false); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { Record("Texture", position, Content(image), false); }
		public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords) { Record("Texture", position, Content(image), false); }

		public static bool Button(Rect position, string text) { return Control("Button", position, Content(text)).Hit; }
		public static bool Button(Rect position, string text, GUIStyle style) { return Control("Button", position, Content(text)).Hit; }
		public static bool Button(Rect position, GUIContent content) { return Control("Button", position, content).Hit; }
		public static bool Button(Rect position, GUIContent content, GUIStyle style) { return Control("Button", position, content).Hit; }
		public static bool Button(Rect position, Texture image) { return Control("Button", position, Content(image)).Hit; }

		public static bool Toggle(Rect position, bool value, string text) { return Toggle(position, value, Content(text)); }
		public static bool Toggle(Rect position, bool value, string text, GUIStyle style) { return Toggle(position, value, Content(text)); }
		public static bool Toggle(Rect position, bool value, Texture image, GUIStyle style) { return Toggle(position, value, Content(image)); }
		public static bool Toggle(Rect position, bool value, GUIContent content, GUIStyle style) { return Toggle(position, value, content); }

		public static bool Toggle(Rect position, bool value, GUIContent content)
		{
			Drawn d = Record("Toggle", position, content, true);
			d.State = value ? "on" : "off";
			Identify(d);
			return d.Hit ? !value : value;
		}

		public static int Toolbar(Rect position, int selected, string[] texts) { return Grid("Toolbar", position, selected, Contents(texts), texts.Length); }
		public static int Toolbar(Rect position, int selected, string[] texts, GUIStyle style) { return Grid("Toolbar", position, selected, Contents(texts), texts.Length); }
		public static int Toolbar(Rect position, int selected, GUIContent[] contents) { return Grid("Toolbar", position, selected, contents, contents.Length); }
		public static int Toolbar(Rect position, int selected, GUIContent[] contents, GUIStyle style) { return Grid("Toolbar", position, selected, contents, contents.Length); }

		public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount) { return Grid("SelectionGrid", position, selected, Contents(texts), xCount); }
		public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount, GUIStyle style) { return Grid("SelectionGrid", position, selected, Contents(texts), xCount); }
		public static int SelectionGrid(Rect position, int selected, GUIContent[] contents, int xCount, GUIStyle style) { return Grid("SelectionGrid", position, selected, contents, xCount); }

		static GUIContent[] Contents(string[] texts)
		{
			GUIContent[] c = new GUIContent[texts.Length];
			for (int i = 0; i < texts.Length; i++)
			{
				c[i] = Content(texts[i]);
			}
			return c;
		}

		static int Grid(string kind, Rect position, int selected, GUIContent[] contents, int xCount)
		{
			Drawn d = Record(kind, position, null, true);
			d.Items = new string[contents.Length];
			string tip = null;
			int hover = Cell(d, MouseScreen(), contents.Length, xCount);
			for (int i = 0; i < contents.Length; i++)
			{
				GUIContent c = contents[i] ?? GUIContent.none;
				d.Items[i] = c.text != null && c.text.Length > 0 ? c.text : (c.tooltip != null && c.tooltip.Length > 0 ? c.tooltip : (c.image != null ? c.image.name : ""));
				if (i == hover && !string.IsNullOrEmpty(c.tooltip))
				{
					tip = c.tooltip;
				}
			}
			if (tip != null)
			{
				tooltip = tip;
			}
			d.Selected = selected;
			d.Columns = Math.Max(1, xCount);
			Target t = click;
			Identify(d);
			if (d.Hit)
			{
				int item = t.Item >= 0 ? t.Item : Cell(d, t.Point, contents.Length, xCount);
				if (item >= 0 && item < contents.Length)
				{
					return item;
				}
			}
			return selected;
		}

		// The item of a toolbar or grid that holds a screen point, or -1.
		internal static int Cell(Drawn d, Vector2 p, int count, int xCount)
		{
			if (count == 0 || !d.Visible.Contains(p))
			{
				return -1;
			}
			int cols = Math.Max(1, Math.Min(xCount, count));
			int rows = (count + cols - 1) / cols;
			int col = (int)((p.x - d.Rect.x) / (d.Rect.width / cols));
			int row = (int)((p.y - d.Rect.y) / (d.Rect.height / rows));
			int i = row * cols + col;
			return i < count ? i : -1;
		}

		public static string TextField(Rect position, string text, GUIStyle style) { return Field("TextField", position, text, -1); }
		public static string TextField(Rect position, string text, int maxLength) { return Field("TextField", position, text, maxLength); }
		public static string TextField(Rect position, string text, int maxLength, GUIStyle style) { return Field("TextField", position, text, maxLength); }
		public static string TextArea(Rect position, string text, int maxLength) { return Field("TextArea", position, text, maxLength); }
		public static string TextArea(Rect position, string text, int maxLength, GUIStyle style) { return Field("TextArea", position, text, maxLength); }
		public static string PasswordField(Rect position, string password, char maskChar, GUIStyle style) { return Field("PasswordField", position, password, -1, maskChar); }

		/// <summary>
		/// Text the host types replaces the whole field at once, with no keyboard focus or cursor,
		/// whereas in Unity keys arrive one by one into the focused field.
		/// </summary>
		static string Field(string kind, Rect position, string text, int maxLength, char mask = '\0')
		{
			text = text ?? "";
			Drawn d = Record(kind, position, null, false);
			d.Field = ++fieldCount;
			if (typeField == d.Field)
			{
				text = typeText ?? "";
				if (maxLength > 0 && text.Length > maxLength)
				{
					text = text.Substring(0, maxLength);
				}
				typeField = 0;
				changed = true;
			}
			d.Text = mask == '\0' ? text : new string(mask, text.Length);
			return text;
		}

		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
		{
			return Slide("HorizontalSlider", position, value, 0f, leftValue, rightValue, true);
		}

		public static float HorizontalScrollbar(Rect position, float value, float size, float leftValue, float rightValue)
		{
			return Slide("HorizontalScrollbar", position, value, size, leftValue, rightValue, true);
		}

		public static float VerticalScrollbar(Rect position, float value, float size, float topValue, float bottomValue)
		{
			return Slide("VerticalScrollbar", position, value, size, topValue, bottomValue, false);
		}

		static float Slide(string kind, Rect position, float value, float size, float start, float end, bool horizontal)
		{
			Drawn d = Record(kind, position, null, true);
			float lo = Math.Min(start, end), hi = Math.Max(start, end) - size;
			value = hi < lo ? lo : Mathf.Clamp(value, lo, hi);
			Target t = click;
			Identify(d);
			if (d.Hit)
			{
				float f = horizontal ? (t.Point.x - d.Rect.x) / Math.Max(1f, d.Rect.width) : (t.Point.y - d.Rect.y) / Math.Max(1f, d.Rect.height);
				value = Mathf.Clamp(start + Mathf.Clamp(f, 0f, 1f) * (end - start - size), lo, Math.Max(lo, hi));
			}
			d.State = value.ToString("0.###", CultureInfo.InvariantCulture) + " of " + start.ToString("0.###", CultureInfo.InvariantCulture) + ".." + end.ToString("0.###", CultureInfo.InvariantCulture);
			return value;
		}

		public static void BeginGroup(Rect position)
		{
			groups.Push(new KeyValuePair<Vector2, Rect>(offset, clip));
			clip = Intersect(clip, Screenwise(position));
			offset = new Vector2(offset.x + position.x, offset.y + position.y);
		}

		public static void EndGroup()
		{
			if (groups.Count > 0)
			{
				KeyValuePair<Vector2, Rect> g = groups.Pop();
				offset = g.Key;
				clip = g.Value;
			}
		}

		/// <summary>
		/// The rect comes back unchanged because DragWindow does nothing here, while in Unity a
		/// window dragged through DragWindow returns its moved rect.
		/// </summary>
		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
		{
			Record("Window", clientRect, Content(text), false);
			BeginGroup(clientRect);
			try
			{
				func(id);
			}
			finally
			{
				EndGroup();
			}
			return clientRect;
		}

		public static void DragWindow()
		{
		}

		// One line of the screen print.
		internal static string Describe(Drawn d)
		{
			StringBuilder sb = new StringBuilder(d.Kind);
			if (d.Field > 0)
			{
				sb.Append('#').Append(d.Field);
			}
			sb.Append(" (").Append(N(d.Rect.x)).Append(',').Append(N(d.Rect.y)).Append(',').Append(N(d.Rect.width)).Append(',').Append(N(d.Rect.height)).Append(')');
			if (d.Items != null)
			{
				for (int i = 0; i < d.Items.Length; i++)
				{
					sb.Append(i == d.Selected ? " *" : " ").Append(Quote(d.Items[i]));
				}
			}
			else if (d.Text.Length > 0 || (d.Image.Length == 0 && d.State == null))
			{
				sb.Append(' ').Append(Quote(d.Text));
			}
			if (d.Image.Length > 0)
			{
				sb.Append(" image ").Append(Quote(d.Image));
			}
			if (d.State != null)
			{
				sb.Append(' ').Append(d.State);
			}
			if (d.Tip.Length > 0)
			{
				sb.Append(" tooltip ").Append(Quote(d.Tip));
			}
			if (d.Depth != 0)
			{
				sb.Append(" depth ").Append(d.Depth);
			}
			return sb.ToString();
		}

		static string N(float f)
		{
			return f.ToString("0.#", CultureInfo.InvariantCulture);
		}

		static string Quote(string s)
		{
			return "\"" + Printed(s) + "\"";
		}

		// A text as the screen print shows it between its quotes.
		internal static string Printed(string s)
		{
			return (s ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\r", "").Replace("\n", "\\n");
		}
	}

	public class GUIUtility
	{
		// The control that holds the mouse: set when a press lands on a control, back to 0 at the
		// release in OnGUI (after the frame's Update, as in the engine).
		public static int hotControl;
	}

	public enum ScaleMode
	{
		StretchToFill
	}

	public enum TextAnchor
	{
		UpperLeft,
		UpperCenter,
		UpperRight,
		MiddleLeft,
		MiddleCenter,
		MiddleRight
	}

	public enum FontStyle
	{
		Normal
	}

	public class GUIContent
	{
		public string text = "";
		public Texture image;
		public string tooltip = "";

		public static GUIContent none { get { return new GUIContent(); } }

		public GUIContent()
		{
		}

		public GUIContent(string text, string tooltip)
		{
			this.text = text;
			this.tooltip = tooltip;
		}

		public GUIContent(Texture image, string tooltip)
		{
			this.image = image;
			this.tooltip = tooltip;
		}
	}

	[Serializable]
	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor = Color.black;
	}

	[Serializable]
	public class GUIStyle
	{
		public string name = "";
		public GUIStyleState normal = new GUIStyleState();
		public GUIStyleState hover = new GUIStyleState();
		public GUIStyleState active = new GUIStyleState();
		public GUIStyleState onNormal = new GUIStyleState();
		public GUIStyleState onHover = new GUIStyleState();
		public GUIStyleState onActive = new GUIStyleState();
		public RectOffset padding = new RectOffset();
		public TextAnchor alignment;
		public Font font;
		public int fontSize;
		public bool richText = true;
		public bool wordWrap;
		public float fixedWidth;
		public float fixedHeight;

		internal static GUIStyle none { get { return new GUIStyle(); } }

		public GUIStyle()
		{
		}

		public GUIStyle(GUIStyle other)
		{
			if (other == null)
			{
				return;
			}
			name = other.name;
			normal = Copy(other.normal);
			hover = Copy(other.hover);
			active = Copy(other.active);
			onNormal = Copy(other.onNormal);
			onHover = Copy(other.onHover);
			onActive = Copy(other.onActive);
			padding = new RectOffset(other.padding.left, other.padding.right, other.padding.top, other.padding.bottom);
			alignment = other.alignment;
			font = other.font;
			fontSize = other.fontSize;
			richText = other.richText;
			wordWrap = other.wordWrap;
			fixedWidth = other.fixedWidth;
			fixedHeight = other.fixedHeight;
		}

		static GUIStyleState Copy(GUIStyleState s)
		{
			GUIStyleState c = new GUIStyleState();
			c.background = s.background;
			c.textColor = s.textColor;
			return c;
		}

		// Looks the style up by name in the current skin.
		public static implicit operator GUIStyle(string str)
		{
			return GUI.skin.Find(str);
		}

		internal float LineHeight { get { return (fontSize > 0 ? fontSize : 13) * 1.25f; } }
		internal float CharWidth { get { return (fontSize > 0 ? fontSize : 13) * 0.55f; } }

		// Approximate: an average glyph width and a fixed line height for the font size.
		public Vector2 CalcSize(GUIContent content)
		{
			string[] lines = GUI.Plain(content == null ? "" : content.text).Split('\n');
			int longest = 0;
			foreach (string l in lines)
			{
				longest = Math.Max(longest, l.Length);
			}
			float w = longest * CharWidth + padding.horizontal;
			float h = (longest == 0 && lines.Length == 1 ? 0f : lines.Length * LineHeight) + padding.vertical;
			if (content != null && content.image != null)
			{
				w += content.image.width;
				h = Math.Max(h, content.image.height + padding.vertical);
			}
			return new Vector2(fixedWidth > 0f ? fixedWidth : w, fixedHeight > 0f ? fixedHeight : h);
		}

		public float CalcHeight(GUIContent content, float width)
		{
			if (fixedHeight > 0f)
			{
				return fixedHeight;
			}
			int perLine = Math.Max(1, (int)((width - padding.horizontal) / CharWidth));
			int count = 0;
			foreach (string l in GUI.Plain(content == null ? "" : content.text).Split('\n'))
			{
				count += wordWrap ? Math.Max(1, (l.Length + perLine - 1) / perLine) : 1;
			}
			return count * LineHeight + padding.vertical;
		}
	}

	public class GUISkin : Object
	{
		public Font font;
		public GUIStyle box = Named("box");
		public GUIStyle label = Named("label");
		public GUIStyle horizontalScrollbar = Named("horizontalscrollbar");
		public GUIStyle verticalScrollbar = Named("verticalscrollbar");

		public GUISkin()
		{
			horizontalScrollbar.fixedHeight = 15f;
			verticalScrollbar.fixedWidth = 15f;
		}

		static GUIStyle Named(string name)
		{
			GUIStyle s = new GUIStyle();
			s.name = name;
			s.padding = new RectOffset(4, 4, 3, 3);
			return s;
		}

		/// <summary>
		/// Only the four styles above are searched, so names such as "button", "toggle" or
		/// "textfield" reach the warning and give GUIStyle.none here, while Unity's skin also holds
		/// those styles and its custom styles.
		/// </summary>
		internal GUIStyle Find(string styleName)
		{
			foreach (GUIStyle s in new[] { box, label, horizontalScrollbar, verticalScrollbar })
			{
				if (s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase))
				{
					return s;
				}
			}
			Debug.LogWarning("Unable to find style '" + styleName + "' in skin '" + name + "'");
			return GUIStyle.none;
		}
	}

	public struct TextGenerationSettings
	{
		public Font font;
		public Color color;
		public int fontSize;
		public FontStyle fontStyle;
		public TextAnchor textAnchor;
	}

	// Approximate sizes, as GUIStyle.CalcSize.
	public class TextGenerator
	{
		/// <summary>
		/// Ignores settings.font and fontStyle: the width is the longest line's character count
		/// times 0.55 of the font size (13 when unset), so 10 characters at size 20 give 110.
		/// </summary>
		public float GetPreferredWidth(string str, TextGenerationSettings settings)
		{
			int longest = 0;
			foreach (string l in GUI.Plain(str).Split('\n'))
			{
				longest = Math.Max(longest, l.Length);
			}
			return longest * (settings.fontSize > 0 ? settings.fontSize : 13) * 0.55f;
		}

		public float GetPreferredHeight(string str, TextGenerationSettings settings)
		{
			return GUI.Plain(str).Split('\n').Length * (settings.fontSize > 0 ? settings.fontSize : 13) * 1.25f;
		}
	}

	public enum EventType
	{
		MouseDown = 0,
		MouseUp = 1,
		MouseMove = 2,
		MouseDrag = 3,
		KeyDown = 4,
		KeyUp = 5,
		Repaint = 7
	}

	// The frame's pending input as the GUI sees it.
	public class Event
	{
		internal static Event frameEvent = new Event();

		public EventType type = EventType.Repaint;
		public KeyCode keyCode;
		public int button;

		/// <summary>
		/// Gives the same object everywhere, also outside OnGUI, where Unity's Event.current is
		/// null.
		/// </summary>
		public static Event current { get { return frameEvent; } }

		public bool isMouse
		{
			get { return type == EventType.MouseDown || type == EventType.MouseUp || type == EventType.MouseMove || type == EventType.MouseDrag; }
		}

		// In the coordinates of the current GUI group and matrix (top-left origin).
		public Vector2 mousePosition
		{
			get { return GUI.ToLocal(GUI.MouseScreen()); }
		}
	}
}
