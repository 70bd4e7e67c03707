// The start's scene: what the engine's scene file would hold, built in the stand-in world of stubs/.
// Public fields are filled while an object is inactive, then it is activated, as a loaded scene does.
// GUIStyles, Texture2Ds and AudioClips are blank placeholders named after their field.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Scene
{
	/// <summary>
	/// Seven names, one result object made from each in this order, so a name's index here is its
	/// index in game.itsResultPlane.
	/// </summary>
	static readonly string[] itsResultNames = { "完成", "残1", "残2", "残3", "残4", "残5", "失敗" };

	/// <summary>
	/// Builds the objects in a fixed order. Prefabs and overlays stay inactive. The rest is
	/// activated once filled, and the board goes live only after its two jets hang under it.
	/// </summary>
	public static void Build()
	{
		// The program's own folder, where the help files and TitleText.txt are read from.
		// File.ReadAllText throws if TitleText.txt is absent, while finding no help file only
		// leaves itsHelpTexts empty.
		string data = AppContext.BaseDirectory;

		// Prefabs: inactive objects that Instantiate copies.
		GameObject[] spectrum = Enumerable.Range(0, 5).Select(i => Make("CubeSpectrum" + i, null, typeof(CubeSpectrumAction))).ToArray();
		// The falling cube's prefab, handed the five spectrum prefabs and a fall speed of 10.
		GameObject cube = Make("GameCube", null, typeof(CubeAction), typeof(CubeMotor), typeof(AudioSource));
		cube.GetComponent<CubeAction>().itsCubeSpectrum = spectrum;
		cube.GetComponent<CubeMotor>().itsFallSpeed = 10;
		// A child made by Make is already set active, so it wakes along with each activated copy
		// of the cube. Its mesh is a unit square centred on the cube in the z = 0 plane, and no uv
		// is set here.
		GameObject face = Make("CubeColorPlane", cube.transform, typeof(BoxCollider), typeof(CubeActionSub), typeof(MeshFilter), typeof(UnitPlaneUtil));
		// ReadBoard finds faces by this tag, and Host.Copy carries the tag over to every clone.
		face.tag = "GameCube";
		face.GetComponent<MeshFilter>().mesh = new Mesh { vertices = new[] {
			new Vector3(-0.5f, 0.5f, 0), new Vector3(0.5f, 0.5f, 0), new Vector3(-0.5f, -0.5f, 0), new Vector3(0.5f, -0.5f, 0) } };

		// The Renderer makes Program.Print list each result object while it is live; each one is
		// given a lifetime of 2.
		GameObject[] results = itsResultNames.Select(name => Make(name, null, typeof(Renderer), typeof(GameResultAction), typeof(PlaneRemover))).ToArray();
		foreach (GameObject result in results) result.GetComponent<PlaneRemover>().itsLifetime = 2;

		GameObject setting = Overlay("SettingPlane", typeof(SettingPlaneAction));
		SettingPlaneAction settingAction = setting.GetComponent<SettingPlaneAction>();
		// The arrays get their length here because Fill only fills entries of an array that
		// exists; a null array field stays null.
		settingAction.itsCubeTypeBtnStyle = new GUIStyle[4];
		settingAction.itsCubeTypeTexture = new Texture2D[4];
		// Fills the four null entries of each array, so that itsCubeTypeTexture[2], for example,
		// becomes a 1×1 Texture2D named "itsCubeTypeTexture2".
		Fill(settingAction);

		GameObject help = Overlay("HelpPlane", typeof(HelpAction));
		// Sorted by full path as plain strings, so ww_Help_10 comes before ww_Help_2; each asset
		// is named after its file without the extension.
		help.GetComponent<HelpAction>().itsHelpTexts = Directory.GetFiles(data, "ww_Help_*.txt").OrderBy(path => path)
			.Select(path => new TextAsset(File.ReadAllText(path)) { name = Path.GetFileNameWithoutExtension(path) }).ToArray();
		Fill(help.GetComponent<HelpAction>());

		GameObject notice = Overlay("NoticePlane", typeof(NoticePlaneAction));
		Fill(notice.GetComponent<NoticePlaneAction>());

		// The scene's objects.
		GameObject eye = Make("Main Camera", null, typeof(Camera), typeof(ScreenManagerCamera));
		// Host.MouseHit finds the camera by this tag. At 640×480 the view spans x −8..8 and y
		// −6..6, so the centre of cell (0, 0) at (−4.5, −4.5) is reached with "click 140 420".
		eye.tag = "MainCamera";
		eye.transform.position = new Vector3(0, 0, -10);
		eye.GetComponent<Camera>().orthographicSize = 6;
		eye.SetActive(true);

		GameObject bars = Make("Bars Camera", null, typeof(Camera), typeof(ScreenManager));
		bars.GetComponent<ScreenManager>().itsStandardWidth = 640;
		bars.GetComponent<ScreenManager>().itsStandardHeight = 480;
		bars.SetActive(true);

		GameObject board = Make("Board", null, typeof(GameController), typeof(BaseMotor), typeof(GameScoreManager), typeof(DeadendTester)
			, typeof(AudioVolumeManager), typeof(AudioSource), typeof(ScreenManagerGui));
		GameController game = board.GetComponent<GameController>();
		game.itsGameCube = cube;
		game.itsResultPlane = results;
		game.itsSettingPlane = setting;
		game.itsHelpPlane = help;
		game.itsNoticePlane = notice;
		game.itsStartSoundVolume = 1;
		// Runs after the prefab fields are set, so only fields still null get placeholders.
		Fill(game);
		Fill(board.GetComponent<GameScoreManager>());
		Fill(board.GetComponent<DeadendTester>());
		board.GetComponent<AudioVolumeManager>().itsPrefsKey = "AudioVolume";
		board.GetComponent<AudioVolumeManager>().itsDefaultPosition = 800;
		// The jets sit at x ±5.5, half a cell outside the board's edges at ±5, and at y −5.5,
		// level with the floor.
		Jet("JetLeft", board.transform, -5.5f);
		Jet("JetRight", board.transform, 5.5f);
		// Activated last, after the jets are attached, so waking runs down the complete tree.
		board.SetActive(true);

		// Just under row 0 and not under the board, so the cubes land on it at any angle.
		GameObject floor = Make("Floor", null, typeof(BoxCollider));
		// Spans x −5..5 and y −6..−5, so its top lies half a cell below the centres of row 0 at y
		// −4.5. Its z range, −1.5..−0.5, covers the faces' z of about −1 that ReadBoard expects.
		floor.transform.position = new Vector3(0, -5.5f, -1);
		floor.GetComponent<BoxCollider>().size = new Vector3(10, 1, 1);
		floor.SetActive(true);

		GameObject guard = Make("GuardPlane", null, typeof(BoxCollider));
		// Sits at z −5, between the camera at −10 and the faces near −1, and is 10 × 10 wide like
		// the board. While it is active, a camera ray over the board meets it first, and it
		// carries no scripts to receive the press.
		guard.transform.position = new Vector3(0, 0, -5);
		guard.GetComponent<BoxCollider>().size = new Vector3(10, 10, 0.1f);
		guard.SetActive(true);

		// The TextMesh and Renderer together make Program.Print show the title's text.
		GameObject title = Make("Title", null, typeof(TextMesh), typeof(Renderer), typeof(TitleTextSetup));
		title.GetComponent<TitleTextSetup>().itsTextAsset = new TextAsset(File.ReadAllText(Path.Combine(data, "TitleText.txt")));
		title.SetActive(true);
	}

	// An inactive object with these components; a child is active under its inactive parent.
	static GameObject Make(string name, Transform parent, params Type[] components)
	{
		GameObject go = new GameObject(name);
		// Made inactive before its components are added, so Host.Awaken does nothing for them yet;
		// Awake runs once the object, or its root, is activated.
		go.SetActive(false);
		go.transform.parent = parent;
		foreach (Type type in components) go.AddComponent(type);
		// A root stays inactive so the caller can fill it. A child is set active but stays
		// inactive in the hierarchy until its root is activated.
		if (parent != null) go.SetActive(true);
		return go;
	}

	static GameObject Overlay(string name, Type action)
	{
		// Every overlay carries ScreenManagerGui beside its own script and is tagged OverlayPlane.
		GameObject go = Make(name, null, action, typeof(ScreenManagerGui));
		go.tag = "OverlayPlane";
		return go;
	}

	static void Jet(string name, Transform board, float x)
	{
		GameObject jet = Make(name, board, typeof(JetController));
		// Placed by world position after being parented to the board.
		jet.transform.position = new Vector3(x, -5.5f, 0);
		Make("JetEmitter", jet.transform, typeof(ParticleEmitter));
		Make("FireSound", jet.transform, typeof(AudioSource));
		// The two sounds under JetSound differ only in volume: 0.8 and 0.5.
		GameObject sound = Make("JetSound", jet.transform, typeof(ConcurrentAudio));
		Make("JetSound1", sound.transform, typeof(AudioSource)).GetComponent<AudioSource>().volume = 0.8f;
		Make("JetSound2", sound.transform, typeof(AudioSource)).GetComponent<AudioSource>().volume = 0.5f;
	}

	// Blank placeholders for the pictures, styles and clips that the artists would give.
	static void Fill(Component script)
	{
		// Reads every public field; a non-null value that is not an array is left alone.
		foreach (FieldInfo field in script.GetType().GetFields())
		{
			if (field.GetValue(script) is Array array)
			{
				// Only null entries are replaced, each named after the field plus its index.
				for (int i = 0; i < array.Length; i++) array.SetValue(array.GetValue(i) ?? Blank(field.FieldType.GetElementType(), field.Name + i), i);
			}
			else if (field.GetValue(script) == null)
			{
				// A null field of a type that Blank does not know stays null.
				field.SetValue(script, Blank(field.FieldType, field.Name));
			}
		}
	}

	/// <summary>
	/// Only these three types get a placeholder; any other type gives null.
	/// </summary>
	static object Blank(Type type, string name) =>
		type == typeof(GUIStyle) ? new GUIStyle { name = name }
		: type == typeof(Texture2D) ? new Texture2D(1, 1) { name = name }
		: type == typeof(AudioClip) ? new AudioClip { name = name }
		: (object)null;

	// Each cell's face tile, colour * 10 + atlas row (design * 2 + pressed), or -1 where no cube stands; row 0 at the bottom.
	public static int[] ReadBoard()
	{
		// All 100 cells hold −1 until a face is found in them.
		int[] cells = Enumerable.Repeat(-1, 100).ToArray();
		foreach (GameObject plane in Host.Objects.Where(go => go.tag == "GameCube"))
		{
			Vector3 p = plane.transform.position;
			// An x of −4.5 gives column 0 and an x of 4.5 gives column 9; rows work the same from
			// y, with row 0 at y −4.5.
			int c = Mathf.RoundToInt(p.x + 4.5f), r = Mathf.RoundToInt(p.y + 4.5f);
			// Faces off the 10×10 board, or more than 0.5 away from z −1, are skipped.
			if (c < 0 || 9 < c || r < 0 || 9 < r || 0.5f < Mathf.Abs(p.z + 1)) continue;
			Vector2[] uv = plane.GetComponent<MeshFilter>().mesh.uv;
			// Reads the uv in eighths of the texture. For example, a left edge at u 0.25 and a top
			// at v 0.75 give colour 2 and row 2, so the cell holds 22. Where two faces round to
			// one cell, the later one in Host.Objects wins.
			cells[r * 10 + c] = Mathf.RoundToInt(uv.Min(t => t.x) * 8) * 10 + Mathf.RoundToInt((1 - uv.Max(t => t.y)) * 8);
		}
		return cells;
	}
}
