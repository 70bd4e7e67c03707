using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The stand-in engine is one world: the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test launches the game as the start does, with a known board and a PlayerPrefs file of its own.
public abstract class GameTest : IDisposable
{
	readonly string itsPrefs = Path.GetTempFileName();

	protected GameTest()
	{
		Launch();
	}

	public void Dispose() => File.Delete(itsPrefs);

	protected void Launch()
	{
		Host.Clear();
		Host.PrefsPath = itsPrefs;
		UnityEngine.Random.InitState(7);
		Scene.Build();
		Host.RunSeconds(5);
	}

	protected static void Run(string command) => Program.Run(command);

	protected static void Click(int cell) => Run($"click {X(cell)} {Y(cell)}");
	protected static int X(int cell) => 140 + 40 * (cell % 10);
	protected static int Y(int cell) => 420 - 40 * (cell / 10);

	protected static int[] Board => Scene.ReadBoard();

	protected static bool Drawn(string text) => Host.Gui.Any(entry => entry.text == text);

	// What the frame drew right after the entry with this text: the value beside a title.
	protected static string Beside(string title, int n = 1) =>
		Host.Gui.SkipWhile(entry => entry.text != title).ElementAt(n).text;

	protected static int Pref(string key) => PlayerPrefs.GetInt(key, -1);

	protected static GameController Game => GameObject.Find("Board").GetComponent<GameController>();

	// The cubes on the board, with their cells.
	protected static Dictionary<int, CubeAction> Cubes() => UnityEngine.Object.FindObjectsOfType<CubeAction>().Where(cube => cube.GetCubeActive())
		.ToDictionary(cube => Mathf.RoundToInt(cube.transform.position.y + 4.5f) * 10 + Mathf.RoundToInt(cube.transform.position.x + 4.5f));

	// Clears every cube but these through the scripts' own calls, as a run of deletions would.
	protected static void KeepOnly(params int[] cells)
	{
		Game.DeleteStart();
		foreach (KeyValuePair<int, CubeAction> cube in Cubes().Where(cube => !cells.Contains(cube.Key)))
		{
			cube.Value.RemoveCube();
			Game.DeleteCount();
		}
		Game.DeleteEnd();
		Host.RunSeconds(0.5f);
	}

	// The cells of the same colour joined to this one.
	protected static List<int> Group(int[] board, int cell)
	{
		List<int> group = new List<int> { cell };
		for (int i = 0; i < group.Count; i++)
			foreach (int next in new[] { group[i] - 10, group[i] + 10, group[i] % 10 > 0 ? group[i] - 1 : -1, group[i] % 10 < 9 ? group[i] + 1 : -1 })
				if (0 <= next && next < 100 && 0 <= board[next] && board[next] / 10 == board[cell] / 10 && !group.Contains(next)) group.Add(next);
		return group;
	}
}
