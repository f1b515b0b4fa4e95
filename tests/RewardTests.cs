/*
 * Checks hints, free coins, the chest reward and the coin shop opened over the game-over screen,
 * reading both the printed view and the saved prefs. Several tests start a second GameRun from
 * hand-written prefs to reach states such as no hints left or every character owned.
 */
using Xunit;

public class RewardTests
{
	[Fact]
	public void HintsAndTheTutorial()
	{
		using GameRun game = new GameRun();
		string shown = game.Run(PlayTests.Level1 + "call BelviriaGameMgr.OnHintTriggered\nlook");
		Assert.Contains("Helper/info = \"Move Up\"", shown);
		// Using a hint shows the first move and leaves the counter at 2, both on screen and in
		// saved prefs.
		Assert.Contains("GameUI/hints = \"2\"", shown);
		Assert.Contains("\"_Hints\":\"2\"", game.Prefs);
		Assert.Contains("\"Collect all foods to complete the level\"", game.Run("swipe up\nwait 1\nlook BelviriaHelper"));
		// The second swipe finishes the level, after which no helper is left on screen.
		Assert.DoesNotContain("Helper", game.Run("swipe up\nwait 1\nlook"));

		using GameRun none = new GameRun(prefs: "{\"_Hints\":\"0\"}");
		Assert.Contains("You don't have any Hints left.\\nBuy Hints?", none.Run(PlayTests.Level1 + "call BelviriaGameMgr.OnHintTriggered\nlook BelviriaDialogController"));
		Assert.Contains("\"12,000 Coins\"", none.Run("call BelviriaDialogController.OnOkTriggered\nwait 0.1\nlook BelviriaMenuIA"));
	}

	[Fact]
	public void FreeCoinsAndTheShopOverGameOver()
	{
		using GameRun game = new GameRun();
		Assert.Contains("freeCoinText = \"Free Coins\"", game.Run(PlayTests.Level1 + PlayTests.Finish1 + "look BelviriaGameOver"));
		string shown = game.Run("call BelviriaGameMgr.OnFreeCoinTriggered\nwait 1.1\nlook");
		// The free coin reward adds 100 to the 20 earned for the level; the button then turns off
		// and a countdown starts.
		Assert.Contains("GameUI/coins = \"120\"", shown);
		Assert.Contains("freeCoinBtn = button off", shown);
		Assert.Contains("(09:59)", shown);
		Assert.Contains("\"_Coins\":\"120\"", game.Prefs);
		// A second press while the countdown runs gives nothing, so 120 is not printed again.
		Assert.DoesNotContain("\"120\"", game.Run("call BelviriaGameMgr.OnFreeCoinTriggered\nlook BelviriaGameMgr"));

		Assert.Contains("ShopMenu", game.Run("call MainMenu.OnShopTriggered\nwait 0.1\nlook"));
		shown = game.Run("key Escape\nlook");
		Assert.DoesNotContain("ShopMenu", shown);
		Assert.Contains("Level 1 Completed", shown);
	}

	[Fact]
	public void WinningACharacter()
	{
		using GameRun game = new GameRun(prefs: "{\"_Coins\":\"480\"}");
		string shown = game.Run(PlayTests.Level1 + PlayTests.Finish1 + "call BelviriaGameMgr.OnFreeCharacterTriggered\nwait 0.1\nlook");
		Assert.Matches("ChestReward/reward = \"You got (Kitty|Piggy|Panda) !!\"", shown);
		// 480 saved coins plus 20 for the level make 500, all of which the chest spends.
		Assert.Contains("GameUI/coins = \"0\"", shown);
		Assert.Contains("<color='#FFFF41FF'>500 Coins</color> to go", shown);
		Assert.Matches("_Character_unit0[234]\":\"1\"", game.Prefs);
		Assert.Contains("Thank you for watching\\nYou have rewarded 50 coins", game.Run("call BelviriaGameMgr.OnCloseChestTriggered\ncall MainMenu.OnWatchAdsTriggered\nlook BelviriaDialogController"));

		using GameRun full = new GameRun(prefs: "{\"_Coins\":\"480\",\"_Character_unit02\":\"1\",\"_Character_unit03\":\"1\",\"_Character_unit04\":\"1\"}");
		shown = full.Run(PlayTests.Level1 + PlayTests.Finish1 + "call BelviriaGameMgr.OnFreeCharacterTriggered\nlook");
		// With every character owned the chest gives nothing, and the 500 coins stay.
		Assert.Contains("You already have all the Characters", shown);
		Assert.Contains("GameUI/coins = \"500\"", shown);
	}
}
