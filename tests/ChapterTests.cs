/*
 * Checks the chapter menu built from prefs: level counts and locks on a fresh run, buying chapter
 * 2 with coins, and chapter 2 opening once all three chapter 1 levels are marked finished. The
 * prefs argument seeds stored values as a JSON object of strings, and Prefs reads them back after
 * the run.
 */
using Xunit;

public class ChapterTests
{
	public const string Chapters = BootTests.Boot + "call MainMenu.OnPlayButtonTriggered\nwait 0.1\n";
	/// <summary>
	/// Steps right to the next chapter and selects it; one Next reaches chapter 2, and a second, as
	/// in BuyingAChapter, reaches chapter 3.
	/// </summary>
	const string Next = "call BelviriaCuteForagerChapterScrollSnap.OnRightArrowTriggered\ncall BelviriaMenuChapter.OnSelectChapter\n";

	[Fact]
	public void ChoosingALevel()
	{
		using GameRun game = new GameRun();
		string shown = game.Run(Chapters + "look BelviriaMenuChapter");
		Assert.Contains("Chapter1/chapterLevelText = \"0/3\"", shown);
		Assert.Contains("Chapter2/lock = image lock", shown);
		Assert.Contains("Chapter3/chapterLevelText = \"0/0\"", shown);
		Assert.Contains("leftArrow = image leftArrow, button off", shown);

		// With chapter 1 selected, #2 picks the second level entry, and the selection menu shows
		// its lock while level 1 has none.
		shown = game.Run("call BelviriaMenuChapter.OnSelectChapter\ncall BelviriaStageLevelList#2.OnClick\nlook BelviriaMenuLevelSelection");
		Assert.Contains("LevelButton002/lockImage = image lock", shown);
		Assert.DoesNotContain("LevelButton001/lockImage", shown);

		shown = game.Run("call BelviriaStageLevelList#1.OnClick\nwait 1\nlook");
		Assert.DoesNotContain("LevelSelectionMenu", shown);
		Assert.Contains("\"Swipe to any direction to move\"", shown);
		Assert.Contains("music: gameBGM01", shown);
	}

	[Fact]
	public void BuyingAChapter()
	{
		using GameRun poor = new GameRun();
		string shown = poor.Run(Chapters + Next + "look BelviriaBuyChapterDialog");
		Assert.Contains("\"Unlock this Chapter by finishing all levels in Chapter 1\"", shown);
		Assert.Contains("300 Coins", shown);
		Assert.Contains("You don't have enough Coins.\\nBuy Coins?", poor.Run("call BelviriaMenuChapter.OnBuyChapterTriggered\nlook BelviriaDialogController"));
		Assert.Contains("Chapter 3\\nComing Soon !!", poor.Run("call BelviriaDialogController.OnCancelTriggered\n" + Next + "look BelviriaDialogController"));

		using GameRun rich = new GameRun(prefs: "{\"_Coins\":\"12000\"}");
		Assert.Contains("totalCoinText = \"12,000\"", rich.Run(Chapters + "look BelviriaMenuChapter"));
		shown = rich.Run(Next + "call BelviriaMenuChapter.OnBuyChapterTriggered\nlook BelviriaMenuChapter");
		// 12,000 coins less the 300-coin price of chapter 2 leaves 11,700.
		Assert.Contains("totalCoinText = \"11,700\"", shown);
		Assert.DoesNotContain("Chapter2/lock", shown);
		// Prefs holds every value as a string, and the bought chapter is stored with "0".
		Assert.Contains("\"_Chapter_2_Locked\":\"0\"", rich.Prefs);
	}

	[Fact]
	public void FinishingChapterOneOpensChapterTwo()
	{
		using GameRun game = new GameRun(prefs: "{\"_Chapter_1_Level_1_Finished\":\"1\",\"_Chapter_1_Level_2_Finished\":\"1\",\"_Chapter_1_Level_3_Finished\":\"1\"}");
		string shown = game.Run(Chapters + "look BelviriaMenuChapter");
		// Three finished flags against the chapter's three levels give 3/3.
		Assert.Contains("Chapter1/chapterLevelText = \"3/3\"", shown);
		Assert.DoesNotContain("Chapter2/lock", shown);
		Assert.Contains("LevelButton001/levelText = \"1\"", game.Run(Next + "look BelviriaMenuLevelSelection"));
	}
}
