/*
 * Plays real levels through swipes and waits, checking saved progress and the board's rules, and
 * tests the isometric helpers on their own. Level1 boots into the first level of the first
 * chapter, and Finish1 is the two-move solution of that level, so other tests build on both. Count
 * counts literal, non-overlapping occurrences, since Regex.Escape keeps characters such as '.' or
 * '+' from acting as pattern syntax.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class PlayTests
{
	public const string Level1 = ChapterTests.Chapters + "call BelviriaMenuChapter.OnSelectChapter\ncall BelviriaStageLevelList#1.OnClick\nwait 1\n";
	public const string Finish1 = "swipe up\nwait 1\nswipe up\nwait 1\n";
	/// <summary>
	/// Prefs that unlock chapter 1 levels 2 and 3 and chapter 2 level 1, so RulesOfPlay can step
	/// through them without earning each one.
	/// </summary>
	const string AllOpen = "{\"_Chapter_1_Level_2_Locked\":\"0\",\"_Chapter_1_Level_3_Locked\":\"0\",\"_Chapter_2_Locked\":\"0\",\"_Chapter_2_Level_1_Locked\":\"0\"}";

	[Fact]
	public void FinishingALevelSavesIt()
	{
		using GameRun game = new GameRun();
		string shown = game.Run(Level1 + Finish1 + "look");
		Assert.Contains("\"Chapter 1\\nLevel 1 Completed\"", shown);
		Assert.Contains("\"+ 20 Coins\"", shown);
		Assert.Contains("GameUI/coins = \"20\"", shown);
		Assert.Contains("\"_Chapter_1_Level_1_Finished\":\"1\",\"_Chapter_1_Level_2_Locked\":\"0\"", game.Prefs);

		// A replay of a finished level completes it again without a second coin reward: the total
		// stays 20 on screen and in prefs.
		shown = game.Run("call BelviriaGameMgr.OnRetryTriggered\nwait 1\n" + Finish1 + "look BelviriaGameOver");
		Assert.Contains("Level 1 Completed", shown);
		Assert.DoesNotContain("+ 20", shown);
		Assert.Contains("\"_Coins\":\"20\"", game.Prefs);

		shown = game.Run("call BelviriaGameMgr.OnNextLevelTriggered\nwait 1\ncall BelviriaGameMgr.OnBackTriggered\nwait 1\nlook");
		Assert.Contains("LevelButton001/finishedImage = image finished", shown);
		Assert.DoesNotContain("LevelButton002/lockImage", shown);
		Assert.Contains("music: mainMenuBGM", shown);
		Assert.Contains("ChapterMenu/totalCoinText = \"20\"", game.Run("key Escape\nwait 1\nlook BelviriaMenuChapter"));
	}

	static int Count(string shown, string what)
	{
		return Regex.Matches(shown, Regex.Escape(what)).Count;
	}

	[Fact]
	public void RulesOfPlay()
	{
		using GameRun game = new GameRun(prefs: AllOpen);
		// Off the grid: the unit falls, then the level starts again.
		Assert.Matches("Unit[0-9]+/sprite = sprite unit01 #FFFFFF[0-9A-E]", game.Run(Level1 + "swipe down\nwait 0.4\nlook SpawnPool#2"));
		// One second later the level has restarted, so both food sprites are back.
		Assert.Equal(2, Count(game.Run("wait 1\nlook SpawnPool#2"), "sprite food"));
		// The start tile dropped when left: going back onto it falls.
		Assert.Equal(1, Count(game.Run("swipe up\nwait 1\nswipe down\nwait 0.5\nlook SpawnPool#2"), "sprite food"));
		Assert.Equal(2, Count(game.Run("wait 1\nlook SpawnPool#2"), "sprite food"));
		// A bridge refuses a move across it, and a solid tile stays.
		string shown = game.Run(Finish1 + "call BelviriaGameMgr.OnNextLevelTriggered\nwait 1\nswipe up\nwait 1\nswipe left\nwait 1.5\nswipe up\nwait 1\nswipe left\nwait 1\nlook BelviriaGameOver");
		Assert.Contains("Level 2 Completed", shown);
		// An arrow moves the unit one cell more.
		shown = game.Run("call BelviriaGameMgr.OnNextLevelTriggered\nwait 1\nswipe up\nwait 1.5\nswipe up\nwait 1\nlook BelviriaGameOver");
		Assert.Contains("Final Level Completed", shown);
		// A portal warps the unit to the other one.
		shown = game.Run("call BelviriaGameMgr.OnNextLevelTriggered\nwait 1\nkey Escape\nwait 0.1\ncall BelviriaCuteForagerChapterScrollSnap.OnRightArrowTriggered\ncall BelviriaMenuChapter.OnSelectChapter\ncall BelviriaStageLevelList#1.OnClick\nwait 1\n" + Finish1 + "look BelviriaGameOver");
		Assert.Contains("Chapter 2\\nFinal Level Completed", shown);
		// A restart while the used portal fades shows it whole again.
		Assert.Equal(2, Count(game.Run("call BelviriaGameMgr.OnRetryTriggered\nwait 1\nswipe up\nwait 0.3\ncall BelviriaGameMgr.OnRestartTriggered\nwait 1\nlook SpawnPool#2"), "sprite portal\n"));
	}

	[Fact]
	public void IsometricConversions()
	{
		// Fixed input and output pairs: the Cartesian point (2, 1) becomes iso (1, 1.5), and iso
		// (-0.5, 2.5) with tile size 1 lies in tile (-1, 2).
		Assert.Equal(new Vector3(1f, 1.5f), BelviriaIsometricTools.CartesianToIso(new Vector3(2, 1, 0)));
		Assert.Equal(new Vector3(2.5f, 0.5f), BelviriaIsometricTools.IsoToCartesian(new Vector3(2, 1.5f)));
		Assert.Equal(new Vector3(-1, 2), BelviriaIsometricTools.GetTileCoords(new Vector3(-0.5f, 2.5f), 1f));
		Assert.Equal(new Vector3(3, 2), BelviriaIsometricTools.GetPositionFromTileCoords(2, 3, 1f));
		Assert.Equal(Vector3.down, BelviriaIsometricTools.VectorToIsoDirection(IsoDirection.East));
	}
}
