// Stand-in for the Unity engine: input that the host sets for a frame, the screen, the application and PlayerPrefs in a text file.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Input
	{
		static HashSet<string> itsHeld = new HashSet<string>(), itsLastHeld = new HashSet<string>();
		static Dictionary<string, float> itsAxes = new Dictionary<string, float>();

		/// <summary>
		/// An unknown name gives false or 0 here, while Unity throws for a button or axis that is
		/// not set up in its input settings.
		/// </summary>
		public static bool GetButton(string buttonName) => itsHeld.Contains(buttonName);
		public static bool GetButtonDown(string buttonName) => itsHeld.Contains(buttonName) && !itsLastHeld.Contains(buttonName);
		public static float GetAxis(string axisName) => itsAxes.TryGetValue(axisName, out float value) ? value : 0;

		public static void ResetInputAxes()
		{
			itsHeld.Clear();
			itsAxes.Clear();
		}

		internal static void Set(IEnumerable<string> buttons, IDictionary<string, float> axes)
		{
			itsHeld = new HashSet<string>(buttons);
			itsAxes = new Dictionary<string, float>(axes);
		}

		internal static void EndFrame()
		{
			itsLastHeld = itsHeld;
			Set(new string[0], new Dictionary<string, float>());
		}
	}

	public static class Screen
	{
		public static int width { get; private set; } = 640;
		public static int height { get; private set; } = 480;

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			// The new size takes effect at once; Unity applies a new resolution at the end of the
			// frame.
			Screen.width = width;
			Screen.height = height;
		}
	}

	public static class Application
	{
		public static bool isEditor => Host.isEditor;

		public static void Quit() => Host.hasQuit = true;
	}

	// Kept as "key<TAB>value" lines in the file at Host.PrefsPath.
	public static class PlayerPrefs
	{
		internal static Dictionary<string, int> itsValues;

		static Dictionary<string, int> Values => itsValues ??= File.Exists(Host.PrefsPath)
			? File.ReadAllLines(Host.PrefsPath).Select(line => line.Split('\t')).ToDictionary(pair => pair[0], pair => int.Parse(pair[1]))
			: new Dictionary<string, int>();

		public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out int value) ? value : defaultValue;
		public static void SetInt(string key, int value) => Values[key] = value;
		public static bool HasKey(string key) => Values.ContainsKey(key);
		public static void Save() => File.WriteAllLines(Host.PrefsPath, Values.Select(pair => pair.Key + "\t" + pair.Value));
	}
}
