// The start: plays the engine host's part for the game's scripts — builds the scene, reads typed commands,
// runs frames and prints the screen after each command.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		string line;
		Host.isEditor = args.Contains("--editor");
		Scene.Build();
		Console.WriteLine("commands: click X Y | input NAME... NAME=VALUE... | wait S | size W H");
		while (!Host.hasQuit && (line = Console.ReadLine()) != null)
		{
			Run(line);
			Print();
		}
		// The engine writes PlayerPrefs when the player ends.
		PlayerPrefs.Save();
	}

	public static void Run(string line)
	{
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
		switch (words.FirstOrDefault())
		{
			case "click":
				Host.Press(Number(1), Number(2));
				Host.RunFrame();
				Host.Release(Number(1), Number(2));
				Host.RunFrame();
				// A frame more, so that the screen shows what the release did.
				Host.RunFrame();
				break;
			case "input":
				Host.SetInput(words.Skip(1).Where(w => !w.Contains('='))
					, words.Skip(1).Where(w => w.Contains('=')).ToDictionary(w => w.Split('=')[0], w => float.Parse(w.Split('=')[1], CultureInfo.InvariantCulture)));
				Host.RunFrame();
				break;
			case "wait":
				Host.RunSeconds(Number(1));
				break;
			case "size":
				Screen.SetResolution((int)Number(1), (int)Number(2), false);
				Host.RunFrame();
				break;
			default:
				Console.WriteLine("unknown command: " + line);
				break;
		}
	}

	static void Print()
	{
		Console.WriteLine($"== {Time.time:0.00} s, {Screen.width}x{Screen.height}");
		foreach (GuiEntry entry in Host.Gui) Console.WriteLine("  " + entry);
		foreach (GameObject go in Host.Objects.Where(go => go.GetComponent<Renderer>()))
			Console.WriteLine("  [" + go.name + "] " + go.GetComponent<TextMesh>()?.text);
		int[] cells = Scene.ReadBoard();
		for (int r = 9; 0 <= r; r--)
			Console.WriteLine("  " + string.Join(" ", Enumerable.Range(0, 10).Select(c => cells[r * 10 + c] < 0 ? ".." : cells[r * 10 + c].ToString("00"))));
	}
}
