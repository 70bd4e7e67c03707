// Stand-in for the Unity engine: the world and its frames, driven by the host (example/) and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		// Simulated seconds a frame; the same every run.
		public const float FrameTime = 0.02f;

		internal static readonly List<GameObject> itsObjects = new List<GameObject>();
		static readonly List<Coroutine> itsCoroutines = new List<Coroutine>();
		static readonly List<(GameObject, float)> itsDoomed = new List<(GameObject, float)>();
		static readonly Dictionary<(Type, string), MethodInfo> itsMethods = new Dictionary<(Type, string), MethodInfo>();
		internal static int itsFrame;

		// The mouse at a screen pixel, top-left origin, as GUI sees it.
		internal static Vector2 itsMouse;
		internal static bool isMouseHeld, isMouseDown, isMouseUp;
		static GameObject itsMouseTarget;
		static string itsPrefsPath = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");

		public static bool isEditor;
		public static bool hasQuit;

		public static string PrefsPath
		{
			get => itsPrefsPath;
			set { itsPrefsPath = value; PlayerPrefs.itsValues = null; }
		}

		// What the last frame's OnGUI calls drew.
		public static IReadOnlyList<GuiEntry> Gui => GUI.itsLastFrame;

		public static IEnumerable<GameObject> Objects => Live();

		public static void Press(float x, float y)
		{
			itsMouse = new Vector2(x, y);
			isMouseHeld = isMouseDown = true;
		}

		public static void Release(float x, float y)
		{
			itsMouse = new Vector2(x, y);
			isMouseHeld = false;
			isMouseUp = true;
		}

		// Buttons held and axes set for the next frame.
		public static void SetInput(IEnumerable<string> buttons, IDictionary<string, float> axes) => Input.Set(buttons, axes);

		public static void RunSeconds(float seconds)
		{
			for (int n = (int)Math.Round(seconds / FrameTime); 0 < n; n--) RunFrame();
		}

		public static void RunFrame()
		{
			itsFrame++;
			foreach (MonoBehaviour script in Scripts().Where(s => !s.isStarted))
			{
				script.isStarted = true;
				if (Call(script, "Start") is IEnumerator routine) StartCoroutine(script, routine);
			}
			Mouse();
			foreach (MonoBehaviour script in Scripts().Where(s => s.isStarted)) Call(script, "Update");
			foreach (Coroutine c in itsCoroutines.ToArray())
			{
				bool isDue = itsFrame >= c.itsFrame && Time.time >= c.itsTime - 1e-4f;
				if (!c.itsOwner || (isDue && !Step(c))) itsCoroutines.Remove(c);
			}
			GUI.Frame(Scripts().Where(s => s.isStarted));
			foreach ((GameObject go, float due) in itsDoomed.ToArray())
			{
				if (Time.time < due - 1e-4f) continue;
				itsDoomed.Remove((go, due));
				Kill(go);
			}
			Input.EndFrame();
			isMouseDown = isMouseUp = false;
		}

		// Everything goes: objects, coroutines, time, input, screen, prefs read from the file.
		public static void Clear()
		{
			foreach (GameObject go in itsObjects.ToArray()) Kill(go);
			itsCoroutines.Clear();
			itsDoomed.Clear();
			itsFrame = 0;
			isMouseHeld = isMouseDown = isMouseUp = false;
			itsMouseTarget = null;
			Input.EndFrame();
			GUI.itsLastFrame.Clear();
			Screen.SetResolution(640, 480, false);
			AudioListener.volume = 1;
			isEditor = hasQuit = false;
			PlayerPrefs.itsValues = null;
		}

		internal static IEnumerable<GameObject> Live() => itsObjects.Where(go => go.activeInHierarchy);

		internal static IEnumerable<GameObject> Tree(GameObject root) =>
			root.transform.itsChildren.SelectMany(child => Tree(child.gameObject)).Prepend(root);

		static MonoBehaviour[] Scripts() =>
			Object.FindObjectsOfType<MonoBehaviour>().Where(s => s.enabled && s.isAwake).ToArray();

		internal static void Awaken(GameObject go)
		{
			if (!go.activeInHierarchy) return;
			foreach (MonoBehaviour script in go.GetComponents<MonoBehaviour>().Where(s => !s.isAwake).ToArray())
			{
				script.isAwake = true;
				Call(script, "Awake");
			}
			foreach (Transform child in go.transform.itsChildren.ToArray()) Awaken(child.gameObject);
		}

		// Calls a script's method of that name, if it has one, with the engine's exceptions unwrapped.
		internal static object Call(MonoBehaviour script, string name, params object[] args)
		{
			(Type, string) key = (script.GetType(), name);
			if (!itsMethods.TryGetValue(key, out MethodInfo method))
				itsMethods[key] = method = key.Item1.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic
					, null, args.Select(a => a.GetType()).ToArray(), null);
			return method?.Invoke(script, BindingFlags.DoNotWrapExceptions, null, args, null);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine { itsOwner = owner, itsRoutine = routine };
			if (Step(c)) itsCoroutines.Add(c);
			return c;
		}

		// Runs to the next yield; null waits a frame, WaitForSeconds that much simulated time.
		static bool Step(Coroutine c)
		{
			if (!c.itsRoutine.MoveNext()) return false;
			c.itsFrame = itsFrame + 1;
			// Any other yielded value, including a started Coroutine, waits just one frame here,
			// whereas Unity waits until a yielded coroutine has finished.
			c.itsTime = c.itsRoutine.Current is WaitForSeconds wait ? Time.time + wait.itsSeconds : 0;
			return true;
		}

		internal static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
		{
			GameObject copy = Copy(original, null);
			copy.name = original.name + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			// The clone is always activated, even when the original is inactive; Unity gives an
			// inactive original an inactive clone.
			copy.SetActive(true);
			return copy;
		}

		static GameObject Copy(GameObject original, Transform parent)
		{
			GameObject copy = new GameObject(original.name) { tag = original.tag, isActiveSelf = parent != null && original.activeSelf };
			copy.transform.SetParentLocal(parent);
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.localRotation = original.transform.localRotation;
			foreach (Component component in original.itsComponents.Skip(1)) copy.itsComponents.Add(component.CopyTo(copy));
			foreach (Transform child in original.transform.itsChildren.ToArray()) Copy(child.gameObject, copy.transform);
			return copy;
		}

		internal static void Destroy(GameObject go, float delay) => itsDoomed.Add((go, Time.time + delay));

		static void Kill(GameObject go)
		{
			foreach (GameObject part in Tree(go).ToArray())
			{
				part.isDestroyed = true;
				itsObjects.Remove(part);
			}
			go.transform.SetParentLocal(null);
		}

		// The press and release go to the scripts of the nearest collider under the mouse, seen by the MainCamera.
		static void Mouse()
		{
			if (isMouseDown)
			{
				itsMouseTarget = MouseHit();
				Send(itsMouseTarget, "OnMouseDown");
			}
			if (isMouseUp && itsMouseTarget)
			{
				GameObject target = itsMouseTarget;
				itsMouseTarget = null;
				Send(target, "OnMouseUp");
				if (MouseHit() == target) Send(target, "OnMouseUpAsButton");
			}
		}

		static void Send(GameObject target, string message)
		{
			if (target) foreach (MonoBehaviour script in target.GetComponents<MonoBehaviour>().ToArray()) Call(script, message);
		}

		/// <summary>
		/// Casts one ray along the camera's forward axis from a point scaled by orthographicSize,
		/// so every camera is treated as orthographic; Unity casts diverging rays for a perspective
		/// camera.
		/// </summary>
		static GameObject MouseHit()
		{
			GameObject eye = GameObject.FindWithTag("MainCamera");
			Camera camera = eye ? eye.GetComponent<Camera>() : null;
			if (!camera) return null;
			Rect view = camera.rect;
			float left = view.x * Screen.width, bottom = view.y * Screen.height;
			float width = view.width * Screen.width, height = view.height * Screen.height;
			float u = (itsMouse.x - left) / width, v = (Screen.height - itsMouse.y - bottom) / height;
			if (u < 0 || 1 < u || v < 0 || 1 < v) return null;
			float size = camera.orthographicSize;
			Vector3 origin = eye.transform.position + eye.transform.rotation * new Vector3((u * 2 - 1) * size * width / height, (v * 2 - 1) * size, 0);
			return Physics.Raycast(origin, eye.transform.rotation * Vector3.forward, out RaycastHit hit, float.PositiveInfinity)
				? hit.transform.gameObject : null;
		}
	}
}
