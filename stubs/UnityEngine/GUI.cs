// Stands in for the Unity engine: immediate-mode GUI that records what it draws and takes clicks.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class Font : Object { }

	[Serializable]
	public class GUIStyleState
	{
		public Color textColor = Color.black;
		public Texture2D background;

		public GUIStyleState() { }
		internal GUIStyleState(GUIStyleState other) { textColor = other.textColor; background = other.background; }
	}

	[Serializable]
	public class GUIStyle
	{
		public string name = "";
		public Font font;
		public int fontSize;
		public TextAnchor alignment;
		public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState();

		public GUIStyle() { }
		public GUIStyle(GUIStyle other)
		{
			name = other.name;
			font = other.font;
			fontSize = other.fontSize;
			alignment = other.alignment;
			normal = new GUIStyleState(other.normal);
			hover = new GUIStyleState(other.hover);
		}
	}

	public class GUISkin : Object
	{
		GUIStyle m_Label = new GUIStyle { name = "label" };

		public GUIStyle label { get { return m_Label; } }
	}

	public sealed class Event
	{
		static readonly Event instance = new Event();

		public static Event current { get { return instance; } }

		// The mouse in GUI coordinates: origin top left.
		public Vector2 mousePosition { get { return new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y); } }
	}

	public class GUI
	{
		// One thing drawn in a frame; text is the text drawn, or the style's or texture's name.
		public class Drawn
		{
			public string kind;
			public Rect rect;
			public string text;
			public Color color;

			public override string ToString() { return kind + " " + rect + " " + text; }
		}

		static GUISkin defaultSkin = new GUISkin();
		internal static List<Drawn> frameDraws = new List<Drawn>();
		internal static MonoBehaviour current;
		// The control the left button was pressed on, and whether this frame's press or release was taken.
		static object pressed;
		static bool used;

		public static Color color { get; set; } = Color.white;
		public static int depth { get; set; }
		public static GUISkin skin { get { return defaultSkin; } }

		internal static void reset()
		{
			defaultSkin = new GUISkin();
			frameDraws = new List<Drawn>();
			current = null;
			pressed = null;
			color = Color.white;
			depth = 0;
		}

		internal static void beginFrame()
		{
			frameDraws = new List<Drawn>();
			used = false;
		}

		internal static void endFrame()
		{
			if (Input.GetMouseButtonUp(0)) pressed = null;
		}

		// Before each behaviour's OnGUI, as Unity resets the colour and keeps each script's depth.
		internal static void begin(MonoBehaviour b)
		{
			current = b;
			color = Color.white;
			depth = b.guiDepth;
		}

		// As in Unity, GUI functions work only inside OnGUI.
		static void draw(string kind, Rect rect, string text)
		{
			if (current == null) throw new ArgumentException("You can only call GUI functions from inside OnGUI.");
			frameDraws.Add(new Drawn { kind = kind, rect = rect, text = text, color = color });
		}

		static string nameOf(Object o) { return ReferenceEquals(o, null) ? null : o.name; }

		// The front-most control under the point takes a press or a release; a button is clicked when
		// released over it having been pressed over it.
		static bool click(object key, Rect rect)
		{
			if (used || !rect.Contains(Event.current.mousePosition)) return false;
			if (Input.GetMouseButtonDown(0)) {
				used = true;
				pressed = key;
			} else if (Input.GetMouseButtonUp(0)) {
				used = true;
				bool hit = Equals(pressed, key);
				pressed = null;
				return hit;
			}
			return false;
		}

		public static bool Button(Rect position, string text, GUIStyle style)
		{
			draw("button", position, string.IsNullOrEmpty(text) && style != null ? style.name : text);
			return click((current, position, text), position);
		}
		public static bool Button(Rect position, Texture image, GUIStyle style)
		{
			draw("button", position, nameOf(image));
			return click((current, position, image), position);
		}
		public static bool Button(Rect position, Texture image)
		{
			draw("button", position, nameOf(image));
			return click((current, position, image), position);
		}

		public static void Label(Rect position, string text, GUIStyle style) { draw("label", position, text); }
		public static void Label(Rect position, string text) { draw("label", position, text); }

		public static void Box(Rect position, Texture image, GUIStyle style) { draw("box", position, nameOf(image)); }

		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { draw("texture", position, nameOf(image)); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { draw("texture", position, nameOf(image)); }
		public static void DrawTexture(Rect position, Texture image) { draw("texture", position, nameOf(image)); }

		// A press on the track, or a drag that began there, sets the value at the point.
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue, GUIStyle slider, GUIStyle thumb)
		{
			draw("slider", position, slider == null ? null : slider.name);
			object key = (current, position, "slider");
			Vector2 p = Event.current.mousePosition;
			bool take = false;
			if (Input.GetMouseButtonDown(0) && !used && position.Contains(p)) {
				used = true;
				pressed = key;
				take = true;
			} else if (Input.GetMouseButton(0) && Equals(pressed, key))
				take = true;
			if (take) value = leftValue + (rightValue - leftValue) * Mathf.Clamp01((p.x - position.x) / position.width);
			return value;
		}
	}
}
