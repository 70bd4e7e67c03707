/*
 * Each test drives the launched game from outside and then checks the board, the drawn GUI entries
 * and PlayerPrefs. Commands go through Program.Run, presses and releases through Host, and waits
 * through Host.RunSeconds. A board cell holds its colour in the tens and a state in the units, and
 * a negative value is an empty cell. Counts and Turned compute the values the tests expect.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// One test a job of ../shared/JOBS.md, played through the start's scene with clicks, input and time.
public class JobTests : GameTest
{
	/// <summary>
	/// Beside steps n entries past the title; the first test shows that the first five numbers are
	/// counts per colour and the sixth is their total.
	/// </summary>
	static int[] Counts() => Enumerable.Range(1, 6).Select(n => int.Parse(Beside("個数", n))).ToArray();

	static int[] Turned(int[] board, bool right)
	{
		int[] turned = new int[100], fallen = Enumerable.Repeat(-1, 100).ToArray();
		for (int i = 0; i < 100; i++)
		{
			// Cell i is row i / 10, counted from the bottom, and column i % 10. For cell 0, to is
			// 90, and for cell 9 it is 0, so a right turn sends the bottom row up the left column.
			// A left turn reads the same mapping backwards.
			int to = (9 - i % 10) * 10 + i / 10;
			if (right) turned[to] = board[i]; else turned[i] = board[to];
		}
		for (int c = 0; c < 10; c++)
		{
			int r = 0;
			// r counts the cubes kept so far in column c, so cubes at rows 2 and 5 fall to rows 0
			// and 1, and -1 stays above them.
			for (int i = c; i < 100; i += 10) if (0 <= turned[i]) fallen[r++ * 10 + c] = turned[i];
		}
		return fallen;
	}

	/// <summary>
	/// The click at 385 25 turns the board, which costs a point, so the restart click at 285 455
	/// stores the square less one under GameRecord6 and sets TopStatus1 to 6.
	/// </summary>
	[Fact]
	public void StartPlacesAFullBoardAndARestartRecordsAFailure()
	{
		int[] counts = Counts();
		Assert.Equal(100, Board.Count(cell => 0 <= cell));
		Assert.Equal(100, counts.Take(5).Sum());
		Assert.Equal(100, counts[5]);
		Assert.Equal(Enumerable.Range(0, 5).Select(c => Board.Count(cell => cell / 10 == c)), counts.Take(5));
		Assert.Equal("0", Beside("得点"));

		int group = Enumerable.Range(0, 100).First(cell => 1 < Group(Board, cell).Count);
		int score = (int)System.Math.Pow(Group(Board, group).Count, 2);
		Click(group);
		Host.RunSeconds(2);
		Run("click 385 25");
		Host.RunSeconds(3);
		Run("click 285 455");
		Assert.Equal(score - 1, Pref("GameRecord6"));
		Assert.Equal(6, Pref("TopStatus1"));
		Host.RunSeconds(1.5f);
		Assert.InRange(Board.Count(cell => 0 <= cell), 1, 99);
		Host.RunSeconds(3.5f);
		// A right.x of 1, to three places, means the board is back in its unturned pose.
		Assert.Equal(1, GameObject.Find("Board").transform.right.x, 3);
		Assert.Equal(100, Board.Count(cell => 0 <= cell));
		Assert.Equal("0", Beside("得点"));
	}

	/// <summary>
	/// other shares no column with the cleared group, so the fall cannot move its cells.
	/// </summary>
	[Fact]
	public void ClearingAGroupScoresItsSquareAndTheCubesAboveFall()
	{
		int[] before = Board;
		int cell = Enumerable.Range(0, 100).First(i => 1 < Group(before, i).Count);
		var group = Group(before, cell).OrderBy(i => i);
		int other = Enumerable.Range(0, 100).First(i => 1 < Group(before, i).Count && Group(before, i).All(j => group.All(g => g % 10 != j % 10)));
		int colour = before[cell] / 10, n = group.Count();
		int[] counts = Counts();

		Host.Press(X(cell), Y(cell));
		Host.RunFrame();
		int[] pressed = Board;
		// The press alone marks exactly the group's cells, in its colour with 1 in the units;
		// group is sorted so the cells compare in ascending order.
		Assert.Equal(group, Enumerable.Range(0, 100).Where(i => pressed[i] == colour * 10 + 1));
		Host.Release(X(cell), Y(cell));
		Host.RunFrame();
		Click(other);
		Host.RunSeconds(2);
		Assert.Equal((n * n).ToString(), Beside("得点"));
		Assert.Equal(counts[colour] - n, Counts()[colour]);
		Assert.Equal(100 - n, Counts()[5]);
		int[] after = Board;
		Assert.DoesNotContain(Enumerable.Range(10, 90), i => 0 <= after[i] && after[i - 10] < 0);
		Assert.Equal(100 - n, after.Count(i => 0 <= i));

		int lone = Enumerable.Range(0, 100).First(i => 0 <= after[i] && Group(after, i).Count == 1);
		Click(lone);
		Host.RunSeconds(1);
		Assert.Equal(after, Board);
		Assert.Equal((n * n).ToString(), Beside("得点"));
	}

	[Fact]
	public void TurnsMoveTheCubesAsTheDeadendModelAndCostAPointEach()
	{
		ParticleEmitter[] jets = Object.FindObjectsOfType<ParticleEmitter>();
		string[] turns = { "click 385 25", "click 255 25", "input TurnRight=1", "input TurnRight=-1", "input Void TurnRight=1" };
		Click(Enumerable.Range(0, 100).First(cell => 1 < Group(Board, cell).Count));
		Host.RunSeconds(2);
		// Commands 0 and 2 turn right and commands 1 and 3 turn left, as i % 2 == 0 tells Turned.
		// The fifth, marked Void, must leave the jets, board and score as they were.
		for (int i = 0; i < turns.Length; i++)
		{
			int[] before = Board;
			int score = int.Parse(Beside("得点"));
			Run(turns[i]);
			Host.RunSeconds(0.3f);
			Assert.Equal(i < 4, jets.All(jet => jet.emit));
			Host.RunSeconds(2.5f);
			Assert.DoesNotContain(jets, jet => jet.emit);
			Assert.Equal(i < 4 ? Turned(before, i % 2 == 0) : before, Board);
			Assert.Equal((i < 4 ? score - 1 : score).ToString(), Beside("得点"));
		}
		Assert.Equal(1, GameObject.Find("Board").transform.right.x, 3);
	}

	[Fact]
	public void AFullClearShowsItsResultAndKeepsTheRecordsForTheNextLaunch()
	{
		// This click hides the record detail, as the toggle test shows, so the detail drawn after
		// the full clear comes from the result.
		Run("click 542 81");
		KeepOnly();
		Assert.True(GameObject.Find("完成(Clone)"));
		Assert.True(Drawn("高得点"));
		Host.RunSeconds(2);
		Assert.False(GameObject.Find("完成(Clone)"));
		Host.RunSeconds(1);
		Assert.False(Drawn("高得点"));
		Assert.Equal(new[] { 10000, 10000, 0, 1, 1, 10000, 10000 }, new[] { "GameRecord0", "TopRecord1", "TopStatus1", "ContClear", "ContMax", "ContScore", "ContRecord" }.Select(Pref));

		// Launch reuses this test's PlayerPrefs file, so the relaunch draws the streak, record and
		// score just stored.
		Launch();
		Assert.Equal("1", Beside("連勝"));
		Assert.Equal("1", Beside("記録"));
		Assert.Equal("10000", Beside("総合成績", 2));
	}

	[Fact]
	public void DeadendShowsWhenNoRunOfTurnsMakesAGroup()
	{
		int[] board = Board;
		Assert.False(Drawn("多分手詰まり"));
		// Alone in a column, x under y under x stand apart after every turn.
		int[] keep = (from c in Enumerable.Range(0, 10) from a in Enumerable.Range(0, 10) from b in Enumerable.Range(a, 10 - a) from d in Enumerable.Range(b, 10 - b)
			where board[a * 10 + c] / 10 == board[d * 10 + c] / 10 && board[b * 10 + c] / 10 != board[a * 10 + c] / 10
			select new[] { a * 10 + c, b * 10 + c, d * 10 + c }).First();
		// A b equal to a or d would fail the colour test. So three distinct cubes stay, and they
		// fall to rows 0, 1 and 2 of their column.
		KeepOnly(keep);
		Assert.True(Drawn("多分手詰まり"));
	}

	[Fact]
	public void SettingsChangeTheDesignAndTheVolume()
	{
		Run("click 355 455");
		Host.RunSeconds(0.5f);
		Run("click 320 201");
		Host.RunSeconds(1);
		Assert.All(Board, cell => Assert.Equal(4, cell % 10));
		Assert.Equal(2, Pref("CubeType"));
		// The volume changes at once, but PlayerPrefs keeps -1 until the click at 320 455 stores
		// position 500.
		Run("click 320 360");
		Assert.Equal((Mathf.Pow(101, 0.5f) - 1) / 100, AudioListener.volume, 4);
		Assert.Equal(-1, Pref("AudioVolume"));
		Run("click 320 455");
		Assert.Equal(500, Pref("AudioVolume"));
		Host.RunSeconds(1);

		Run("input SwitchCubeType");
		Host.RunFrame();
		Assert.All(Board, cell => Assert.Equal(6, cell % 10));
		Run("input Void SwitchCubeType");
		Host.RunFrame();
		Assert.All(Board, cell => Assert.Equal(6, cell % 10));
		Assert.Equal(3, Pref("CubeType"));
	}

	[Fact]
	public void HelpTurnsItsPagesAndKeepsThePageLeft()
	{
		// Pages sort by file name, so pages[page - 1] is that page, and the single entry 640 wide
		// holds its text.
		string[] pages = Directory.GetFiles(System.AppContext.BaseDirectory, "ww_Help_*.txt").OrderBy(path => path).Select(File.ReadAllText).ToArray();
		Run("click 425 455");
		Host.RunSeconds(0.5f);
		foreach ((string button, int page) in new[] { ("430", 4), ("265", 3), ("210", 1), ("375", 2) })
		{
			Run("click " + button + " 455");
			Assert.Equal(page + " / 4", Beside("page -"));
			Assert.Equal(pages[page - 1], Host.Gui.Single(entry => entry.rect.width == 640).text);
		}
		Run("click 320 455");
		Host.RunSeconds(1);
		Assert.False(Drawn("page -"));
		Run("click 425 455");
		Assert.Equal("2 / 4", Beside("page -"));
	}

	[Fact]
	public void QuitRecordsAFailureAndQuitsOrShowsTheNotice()
	{
		int group = Enumerable.Range(0, 100).First(cell => 1 < Group(Board, cell).Count);
		Click(group);
		Host.RunSeconds(2);
		Run("click 215 455");
		Assert.True(Host.hasQuit);
		Assert.True(0 < Pref("GameRecord6"));

		Launch();
		Host.isEditor = true;
		Run("click 215 455");
		Host.RunFrame();
		Assert.False(Host.hasQuit);
		Assert.True(Drawn("終了しました。ページを閉じてください。"));
	}

	[Fact]
	public void TheToggleHidesAndShowsTheRecordDetail()
	{
		Run("click 542 81");
		Assert.False(Drawn("高得点"));
		Assert.Equal(0, Pref("RecordDetail"));
		Run("click 542 81");
		Assert.True(Drawn("高得点"));
		Assert.Equal(1, Pref("RecordDetail"));
		Run("click 355 455");
		Assert.DoesNotContain(Host.Gui, entry => entry.kind == "Toggle");
	}

	[Fact]
	public void ALetterboxedWindowKeepsTheButtonsClickable()
	{
		// Both windows letterbox a 640 by 480 view: 1280 by 720 keeps 960 of its width, or 0.75,
		// and 640 by 960 keeps 480 of its height, or 0.5. The start button sits at 255, 440 and is
		// 60 by 30 in that view. In the first window it scales by 1.5: x is 160 plus 255 times
		// 1.5, giving 542.5, and y is 440 times 1.5, giving 660.
		Camera eye = GameObject.FindWithTag("MainCamera").GetComponent<Camera>();
		foreach ((int width, int height, Rect view, Rect start) in new[] {
			(1280, 720, new Rect(0.125f, 0, 0.75f, 1), new Rect(542.5f, 660, 90, 45)),
			(640, 960, new Rect(0, 0.25f, 1, 0.5f), new Rect(255, 680, 60, 30)) })
		{
			Run($"size {width} {height}");
			Host.RunSeconds(0.2f);
			Assert.Equal(view.ToString(), eye.rect.ToString());
			Assert.Equal(start.ToString(), Host.Gui.Single(entry => entry.text == "開始").rect.ToString());
			Run($"click {start.x + start.width / 2} {start.y + start.height / 2}");
			Assert.Equal(0, Board.Count(cell => 0 <= cell));
			Host.RunSeconds(5);
		}
	}

	[Fact]
	public void TheTitleShowsItsText()
	{
		Assert.Equal(File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "TitleText.txt"))
			, GameObject.Find("Title").GetComponent<TextMesh>().text);
	}
}
