// Stand-in for Unity's immediate-mode GUI (UnityEngine): nothing is drawn; a button is pressed when the driver clicks it.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum EventType { MouseDown = 0, MouseUp = 1, MouseDrag = 3, KeyDown = 4, KeyUp = 5, Repaint = 7, Layout = 8 }

	public class Event
	{
		/// <summary>
		/// A single shared event whose type stays Repaint unless set, unlike Unity, where the
		/// current event changes as each GUI event is handled.
		/// </summary>
		public static Event current { get; } = new Event();
		public EventType type { get; set; } = EventType.Repaint;
	}

	public class GUIStyle { }

	public class GUISkin : Object { }

	public static class GUIUtility
	{
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
		{
			GUI.matrix = Matrix4x4.TRS(pivotPoint, Quaternion.Euler(0f, 0f, angle), Vector3.one) * Matrix4x4.TRS(-pivotPoint, Quaternion.identity, Vector3.one) * GUI.matrix;
		}
	}

	public static class GUI
	{
		static readonly HashSet<string> clicked = new HashSet<string>();
		static int clickFrame = -1;

		public static Color color = Color.white;
		public static GUISkin skin;
		public static Matrix4x4 matrix = Matrix4x4.identity;

		// The driver's click: a button whose text or style name matches returns true in the next frame the loop runs.
		public static void Click(string textOrStyle)
		{
			if (clickFrame != DriverFrame.Next) clicked.Clear();
			clicked.Add(textOrStyle);
			clickFrame = DriverFrame.Next;
		}

		static bool Pressed(string text, string style)
		{
			if (clicked.Count == 0 || clickFrame != Time.frameCount) return false;
			return clicked.Contains(text ?? "") || (style != null && clicked.Contains(style));
		}

		public static bool Button(Rect position, string text) { return Pressed(text, null); }
		public static bool Button(Rect position, string text, string style) { return Pressed(text, style); }
		public static bool RepeatButton(Rect position, string text, string style) { return Pressed(text, style); }
		public static void Label(Rect position, string text) { }
		public static void Label(Rect position, string text, string style) { }
		public static void Box(Rect position, string text) { }
		public static void DrawTexture(Rect position, Texture image) { }
		public static string TextField(Rect position, string text) { return text; }
	}
}
