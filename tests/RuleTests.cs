/*
 * Calls the scripts' public methods directly on the launched game's objects, without clicks, and
 * checks PlayerPrefs, fields and volumes. Play runs one game on the score panel in a fixed order:
 * GameReset, then one GameDelete or GameTurn, then GameEnd. Level lays out its own board, indexed
 * as row times 10 plus column, with -1 for empty. It then reads by reflection the private level
 * that DeadendTester sets.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The rules that the jobs rest on, through the scripts' public calls in the launched game.
public class RuleTests : GameTest
{
	static GameScoreManager Score => GameObject.Find("Board").GetComponent<GameScoreManager>();

	// One game on the score panel: n cubes cleared at once, or a turn alone when n is negative, then its result.
	static void Play(int n, int result)
	{
		Score.GameReset();
		if (n < 0) Score.GameTurn(); else Score.GameDelete(n);
		Score.GameEnd(result);
	}

	static int[] Prefs(params string[] keys) => keys.Select(Pref).ToArray();

	static int[] Top(string key) => Enumerable.Range(1, 5).Select(i => Pref(key + i)).ToArray();

	[Fact]
	public void TheTopFiveRanksByScoreThenByTheLowerResultAndIgnoresNoPoints()
	{
		// Clearing n cubes scores n squared: 9, 16, 9, 9, 25 and 16. Equal scores rank by the
		// lower result, so the 16s of results 3 and 2 go 2 then 3, and of the 9s only results 1
		// and 2 fit in the five.
		foreach ((int n, int result) in new[] { (3, 2), (4, 3), (3, 1), (3, 4), (5, 5), (4, 2) }) Play(n, result);
		Play(0, 0);
		Play(-1, 1);
		Assert.Equal(new[] { 25, 16, 16, 9, 9 }, Top("TopRecord"));
		Assert.Equal(new[] { 5, 2, 3, 1, 2 }, Top("TopStatus"));
		Assert.Equal(new[] { 0, 9, 16, 16, 9, 25, 0 }, Enumerable.Range(0, 7).Select(i => Pref("GameRecord" + i)));
		Assert.Equal(new[] { 0, 0, 0 }, Prefs("ContClear", "ContMax", "ContScore"));
	}

	[Fact]
	public void FullClearsMakeTheStreakAndFiveOfAThousandEarnTheBadgeForGood()
	{
		// Five full clears under 1000, four others of 1024, then four full clears of 1024: no badge yet.
		for (int i = 0; i < 13; i++) Play(i < 5 ? 31 : 32, (4 < i && i < 9) ? 1 : 0);
		// At 961 for 31 cubes and 1024 for 32, the first five full clears give ContMax 5 and
		// ContRecord 4805, five times 961. The results of 1 end that run, leaving ContClear 4 and
		// ContScore 4096.
		Assert.Equal(new[] { 4, 5, 4096, 4805, 0 }, Prefs("ContClear", "ContMax", "ContScore", "ContRecord", "Cert1"));
		Play(32, 0);
		// A fifth clear of 1024 makes 5120, a new ContRecord, and sets Cert1, which five clears of
		// 961 did not.
		Assert.Equal(new[] { 5, 5, 5120, 5120, 1 }, Prefs("ContClear", "ContMax", "ContScore", "ContRecord", "Cert1"));
		Play(2, 1);
		Play(2, 0);
		Assert.Equal(new[] { 1, 5, 4, 5120 }, Prefs("ContClear", "ContMax", "ContScore", "ContRecord"));
		for (int i = 0; i < 5; i++) Play(45, 1);
		Assert.Equal(1, Pref("Cert1"));
		Host.RunFrame();
		Assert.True(Drawn("itsCertification1Picture"));
	}

	static int Level(params (int cell, int colour)[] cubes)
	{
		int[] data = Enumerable.Repeat(-1, 100).ToArray();
		foreach ((int cell, int colour) in cubes) data[cell] = colour;
		DeadendTester tester = GameObject.Find("Board").GetComponent<DeadendTester>();
		tester.SetData(data);
		return (int)typeof(DeadendTester).GetField("itsDeadendLevel", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(tester);
	}

	[Fact]
	public void DeadendLevelsCountTheFewestTurnsEitherWayOrTheCycle()
	{
		Assert.Equal(0, Level((0, 1), (1, 1)));
		// One right turn makes a group here and three left ones; mirrored, the other way round.
		Assert.Equal(1, Level((1, 1), (11, 3), (21, 0), (2, 3)));
		Assert.Equal(1, Level((8, 1), (18, 3), (28, 0), (7, 3)));
		// One column of x, y, x gives 903 here rather than a count of turns.
		Assert.Equal(903, Level((0, 0), (10, 1), (20, 0)));
	}

	[Fact]
	public void TheVolumeClampsAStoredValueAndLinearToPositionInvertsItsCurve()
	{
		AudioVolumeManager Volume() => GameObject.Find("Board").GetComponent<AudioVolumeManager>();
		foreach ((int stored, int position) in new[] { (5000, 1000), (-3, 0) })
		{
			// Saving before Launch lets the relaunch read the stored value: 5000 clamps to
			// position 1000 and -3 to 0. At both ends the volume is the position over 1000.
			PlayerPrefs.SetInt("AudioVolume", stored);
			PlayerPrefs.Save();
			Launch();
			Assert.Equal(position, Volume().RefVolumePosition());
			Assert.Equal(position / 1000f, AudioListener.volume);
		}
		foreach (int position in new[] { 0, 250, 500, 1000 })
		{
			Volume().SetVolumePosition(position);
			Assert.Equal(position, Volume().LinearToPosition(AudioListener.volume));
		}
	}

	[Fact]
	public void ConcurrentAudioFadesItsSourcesInAndOutTogether()
	{
		ConcurrentAudio audio = GameObject.Find("JetSound").GetComponent<ConcurrentAudio>();
		AudioSource[] sources = audio.GetComponentsInChildren<AudioSource>();
		// At 0.5 s the first source is between 0.3 and 0.5 on its way to 0.8, with the two sources
		// keeping the ratio 0.8 to 0.5; by 1.5 s both are at full volume.
		audio.PlayAudio(1);
		Host.RunSeconds(0.5f);
		Assert.All(sources, source => Assert.True(source.isPlaying));
		Assert.InRange(sources[0].volume, 0.3f, 0.5f);
		Assert.Equal(sources[0].volume / 0.8f, sources[1].volume / 0.5f, 3);
		Host.RunSeconds(1);
		Assert.Equal(new[] { 0.8f, 0.5f }, sources.Select(source => source.volume));
		audio.StopAudio(0.5f);
		Host.RunSeconds(0.25f);
		Assert.InRange(sources[0].volume, 0.3f, 0.5f);
		Host.RunSeconds(0.5f);
		Assert.DoesNotContain(sources, source => source.isPlaying);
		// A time of 0 skips the fade: full volume at once, and silent within one frame.
		audio.PlayAudio(0);
		Assert.Equal(new[] { 0.8f, 0.5f }, sources.Select(source => source.volume));
		audio.StopAudio(0);
		Host.RunFrame();
		Assert.DoesNotContain(sources, source => source.isPlaying);
	}

	[Fact]
	public void UnitPlanesLayTheirClampedRectInFourDirections()
	{
		UnitPlaneUtil plane = GameObject.Find("CubeColorPlane").GetComponent<UnitPlaneUtil>();
		float[][] layouts = {
			new[] { 0.25f, 0.5f, 0.375f, 0.5f, 0.25f, 0, 0.375f, 0 },
			new[] { 0.375f, 0.5f, 0.375f, 0, 0.25f, 0.5f, 0.25f, 0 },
			new[] { 0.375f, 0, 0.25f, 0, 0.375f, 0.5f, 0.25f, 0.5f },
			new[] { 0.25f, 0, 0.25f, 0.5f, 0.375f, 0, 0.375f, 0.5f } };
		for (int direction = 0; direction < 4; direction++)
		{
			// The rect spans u from 0.25 to 0.375. Each direction expects four uv pairs, flattened
			// as x then y, in its own corner order, with v only 0 or 0.5.
			plane.SetUV(new Rect(0.25f, 0.5f, 0.125f, 0.75f), direction);
			Assert.Equal(layouts[direction], plane.GetComponent<MeshFilter>().mesh.uv.SelectMany(uv => new[] { uv.x, uv.y }));
		}
	}
}
