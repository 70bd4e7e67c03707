// Stand-in for the Unity engine: immediate-mode GUI that keeps what a frame draws and answers the mouse through GUI.matrix and the open groups.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	// One thing a frame drew: its kind, its rect on the screen, and its text or picture name.
	public sealed class GuiEntry
	{
		public string kind;
		public Rect rect;
		public string text;

		public override string ToString() => kind + " " + rect + " " + text;
	}

	public static class GUI
	{
		public static Matrix4x4 matrix = Matrix4x4.identity;
		/// <summary>
		/// Kept but never read here, so it does not order drawing and mouse handling the way
		/// Unity's GUI.depth does.
		/// </summary>
		public static int depth;

		static Vector2 itsOffset;
		static readonly Stack<Vector2> itsGroups = new Stack<Vector2>();
		static List<GuiEntry> itsEntries = new List<GuiEntry>();
		internal static List<GuiEntry> itsLastFrame = new List<GuiEntry>();

		// Each script's OnGUI starts from the plain matrix, outside any group.
		internal static void Frame(IEnumerable<MonoBehaviour> scripts)
		{
			itsEntries = new List<GuiEntry>();
			foreach (MonoBehaviour script in scripts)
			{
				matrix = Matrix4x4.identity;
				depth = 0;
				itsOffset = Vector2.zero;
				itsGroups.Clear();
				Host.Call(script, "OnGUI");
			}
			itsLastFrame = itsEntries;
		}

		static void Draw(string kind, Rect position, string text)
		{
			Vector3 a = matrix.MultiplyPoint3x4(new Vector3(position.x + itsOffset.x, position.y + itsOffset.y, 0));
			Vector3 b = matrix.MultiplyPoint3x4(new Vector3(position.xMax + itsOffset.x, position.yMax + itsOffset.y, 0));
			itsEntries.Add(new GuiEntry { kind = kind, rect = new Rect(a.x, a.y, b.x - a.x, b.y - a.y), text = text });
		}

		// The mouse in the coordinates of the current group.
		static Vector2 Mouse()
		{
			Vector3 p = matrix.inverse.MultiplyPoint3x4(Host.itsMouse);
			return new Vector2(p.x - itsOffset.x, p.y - itsOffset.y);
		}

		static string Caption(string text, GUIStyle style) => text != "" || style == null ? text : style.name;

		/// <summary>
		/// The style is ignored here, while Unity's Label draws the text with it.
		/// </summary>
		public static void Label(Rect position, string text, GUIStyle style) => Draw("Label", position, text);
		public static void Label(Rect position, Texture image) => Draw("Label", position, image.name);
		public static void DrawTexture(Rect position, Texture image) => Draw("Texture", position, image.name);

		public static bool Button(Rect position, string text, GUIStyle style)
		{
			Draw("Button", position, Caption(text, style));
			return Host.isMouseUp && position.Contains(Mouse());
		}

		public static bool RepeatButton(Rect position, string text, GUIStyle style)
		{
			Draw("RepeatButton", position, Caption(text, style));
			return Host.isMouseHeld && position.Contains(Mouse());
		}

		public static bool Toggle(Rect position, bool value, string text, GUIStyle style)
		{
			if (Host.isMouseUp && position.Contains(Mouse())) value = !value;
			Draw("Toggle", position, (value ? "on " : "off ") + Caption(text, style));
			return value;
		}

		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
		{
			if (Host.isMouseHeld && position.Contains(Mouse()))
				value = leftValue + (rightValue - leftValue) * Mathf.Clamp01((Mouse().x - position.x) / position.width);
			Draw("Slider", position, value.ToString("0.000"));
			return value;
		}

		public static void BeginGroup(Rect position) => BeginGroup(position, "");

		/// <summary>
		/// The text is ignored and nothing is clipped to the rect, unlike Unity, where a group
		/// clips what is drawn inside it.
		/// </summary>
		public static void BeginGroup(Rect position, string text)
		{
			itsGroups.Push(itsOffset);
			itsOffset = new Vector2(itsOffset.x + position.x, itsOffset.y + position.y);
		}

		public static void EndGroup() => itsOffset = itsGroups.Pop();
	}
}
