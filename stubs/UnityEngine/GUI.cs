// Stand-in for the Unity engine's immediate-mode GUI, as text (Unity is not on these machines):
// each frame records the controls that OnGUI draws, and a click or typed text from the Player
// reaches the control it falls in.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class GUIStyle {
		public string name;
		public int fontSize;
		public float fixedWidth;
		public RectOffset overflow = new RectOffset();

		public GUIStyle(string name) {
			this.name = name;
		}

		// A string names a style of the current skin.
		public static implicit operator GUIStyle(string name) {
			if (GUI.skin != null) {
				foreach (GUIStyle style in GUI.skin.customStyles) {
					if (style.name == name) {
						return style;
					}
				}
			}
			return new GUIStyle(name);
		}
	}

	public class GUISkin : Object {
		public GUIStyle button = new GUIStyle("button");
		public GUIStyle label = new GUIStyle("label");
		public GUIStyle box = new GUIStyle("box");
		public GUIStyle textField = new GUIStyle("textfield");
		public GUIStyle window = new GUIStyle("window");
		public GUIStyle verticalScrollbar = new GUIStyle("verticalscrollbar");
		public GUIStyle verticalScrollbarThumb = new GUIStyle("verticalscrollbarthumb");
		public GUIStyle[] customStyles = new GUIStyle[0];
	}

	public class GUILayoutOption {
	}

	// One control drawn in a frame, at its place on the screen.
	public class Control {
		public string kind, text, style;
		public Rect rect;

		public override string ToString() {
			return kind + " " + rect + " \"" + text.Replace("\n", "\\n") + "\" " + style;
		}
	}

	public static class GUI {
		public delegate void WindowFunction(int id);

		public static GUISkin skin;
		public static List<Control> drawn = new List<Control>();
		static List<Control> drawing = new List<Control>();
		static Vector2? click, pendingClick;
		static string typed, pendingTyped;
		static Rect? focus;
		static bool windowClick, inWindow;
		static readonly Stack<Vector2> offsets = new Stack<Vector2>();
		internal static readonly Stack<Rect> layout = new Stack<Rect>();

		// A click at pixel x, y from the top left reaches the controls of the next frame.
		public static void Click(float x, float y) {
			pendingClick = new Vector2 { x = x, y = y };
			Input.mousePosition = new Vector3(x, Screen.height - y, 0);
		}

		// Typed into the text field that has focus, in the next frame.
		public static void Type(string text) {
			pendingTyped = text;
		}

		internal static void Begin() {
			drawing = new List<Control>();
			click = pendingClick;
			pendingClick = null;
			windowClick = click.HasValue && drawn.Exists(c => c.kind == "Window" && c.rect.Contains(click.Value.x, click.Value.y));
			typed = pendingTyped;
			pendingTyped = null;
			offsets.Clear();
			offsets.Push(new Vector2());
			layout.Clear();
		}

		internal static void End() {
			drawn = drawing;
		}

		internal static Rect Draw(string kind, Rect rect, string text, GUIStyle style, bool onScreen) {
			if (!onScreen) {
				rect.x += offsets.Peek().x;
				rect.y += offsets.Peek().y;
			}
			Control c = new Control();
			c.kind = kind;
			c.rect = rect;
			c.text = text;
			c.style = style == null ? string.Empty : style.name;
			drawing.Add(c);
			return rect;
		}

		// The first control that a click falls in takes it; windows lie on top of the rest.
		internal static bool Hit(Rect rect) {
			if (click.HasValue && windowClick == inWindow && rect.Contains(click.Value.x, click.Value.y)) {
				click = null;
				return true;
			}
			return false;
		}

		public static bool Button(Rect position, string text) {
			return Button(position, text, skin.button);
		}

		public static bool Button(Rect position, string text, GUIStyle style) {
			return Hit(Draw("Button", position, text, style, false));
		}

		public static void Label(Rect position, string text) {
			Label(position, text, skin.label);
		}

		public static void Label(Rect position, string text, GUIStyle style) {
			Draw("Label", position, text, style, false);
		}

		public static void Box(Rect position, string text) {
			Box(position, text, skin.box);
		}

		public static void Box(Rect position, string text, GUIStyle style) {
			Draw("Box", position, text, style, false);
		}

		public static string TextField(Rect position, string text, int maxLength) {
			Rect rect = Draw("TextField", position, text, skin.textField, false);
			if (Hit(rect)) {
				focus = rect;
			}
			if (typed != null && focus.Equals(rect)) {
				text += typed;
				typed = null;
				if (text.Length > maxLength) {
					text = text.Substring(0, maxLength);
				}
				drawing[drawing.Count - 1].text = text;
			}
			return text;
		}

		// Children are offset by the view's position less the scroll.
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) {
			Rect rect = Draw("ScrollView", position, string.Empty, null, false);
			offsets.Push(new Vector2 { x = rect.x - scrollPosition.x, y = rect.y - scrollPosition.y });
			return scrollPosition;
		}

		public static void EndScrollView() {
			offsets.Pop();
		}

		// Calls its function inside its rect; GUILayout cells start below the title.
		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text) {
			Rect rect = Draw("Window", clientRect, text, skin.window, false);
			offsets.Push(new Vector2 { x = rect.x, y = rect.y });
			layout.Push(new Rect(rect.x + 6, rect.y + 20, 0, 0));
			inWindow = true;
			func(id);
			inWindow = false;
			layout.Pop();
			offsets.Pop();
			return clientRect;
		}
	}

	// Cells laid out one after another: across in a horizontal group, down in a vertical one.
	public static class GUILayout {
		const float cellWidth = 110, cellHeight = 30;
		static readonly Stack<bool> horizontal = new Stack<bool>();

		static Rect Next(float width, float height) {
			Rect group = GUI.layout.Pop();
			Rect cell = new Rect(group.x, group.y + group.height, width, height);
			if (horizontal.Count > 0 && horizontal.Peek()) {
				cell = new Rect(group.x + group.width, group.y, width, height);
				group.width += width;
				group.height = Math.Max(group.height, height);
			} else {
				group.height += height;
				group.width = Math.Max(group.width, width);
			}
			GUI.layout.Push(group);
			return cell;
		}

		static void Begin(bool across) {
			Rect parent = GUI.layout.Peek();
			Rect start = parent;
			if (horizontal.Count > 0 && horizontal.Peek()) {
				start = new Rect(parent.x + parent.width, parent.y, 0, 0);
			} else {
				start = new Rect(parent.x, parent.y + parent.height, 0, 0);
			}
			GUI.layout.Push(start);
			horizontal.Push(across);
		}

		static void End() {
			Rect group = GUI.layout.Pop();
			horizontal.Pop();
			Next(group.width, group.height);
		}

		public static void BeginVertical(params GUILayoutOption[] options) {
			Begin(false);
		}

		public static void BeginHorizontal(params GUILayoutOption[] options) {
			Begin(true);
		}

		public static void EndVertical() {
			End();
		}

		public static void EndHorizontal() {
			End();
		}

		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) {
			return GUI.Hit(GUI.Draw("Button", Next(cellWidth, cellHeight), text, style, true));
		}
	}
}
