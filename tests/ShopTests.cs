/*
 * Exercises the character shop and the coin shop: buying and using characters, restoring owned
 * characters from the game server, and store purchases. Shop boots the game and opens the
 * character shop. Data reaches the game three ways here: prefs text given to GameRun, a form
 * posted to the server the run started, and a store class reached by reflection inside the run's
 * own load context.
 */
using System;
using Xunit;

public class ShopTests
{
	const string Shop = BootTests.Boot + "call MainMenu.OnShopTriggered\nwait 0.1\n";

	[Fact]
	public void BuyingAndUsingACharacter()
	{
		using GameRun game = new GameRun(prefs: "{\"_Coins\":\"1500\"}");
		string shown = game.Run(Shop + "look");
		Assert.Contains("characterName = \"Bunny\"", shown);
		Assert.Contains("selectedText = \"selected\"", shown);
		Assert.DoesNotContain("Background/background", shown);

		shown = game.Run("call BelviriaCharacterList#2.Clicked\nlook BelviriaMenuShop");
		Assert.Contains("buyBtn/label = \"1,000\"", shown);
		Assert.Contains("unit02/lock = image lock", shown);
		Assert.Contains("Buy this character for 1000?", game.Run("call BelviriaMenuShop.OnBuyCharacter\nlook BelviriaDialogController"));
		Assert.Contains("Do you want to use this Character?", game.Run("call BelviriaDialogController.OnOkTriggered\nlook BelviriaDialogController"));
		shown = game.Run("call BelviriaDialogController.OnOkTriggered\nlook BelviriaMenuShop");
		Assert.Contains("totalCoinText = \"500\"", shown);
		Assert.Contains("selectedText = \"selected\"", shown);
		Assert.DoesNotContain("unit02/lock", shown);
		Assert.Contains("\"_UsedCharacter\":\"unit02\"", game.Prefs);

		Assert.Contains("You don't have enough Coins.\\nBuy Coins?", game.Run("call BelviriaCuteForagerShopScrollSnap.OnRightArrowTriggered\ncall BelviriaMenuShop.OnBuyCharacter\nlook BelviriaDialogController"));
		Assert.Contains("useBtn/label = \"Use\"", game.Run("call BelviriaDialogController.OnCancelTriggered\ncall BelviriaCharacterList#1.Clicked\nlook BelviriaMenuShop"));
		// Prefs are appended to the command's output, so the check passes once the saved character
		// reads unit01.
		Assert.Contains("\"_UsedCharacter\":\"unit01\"", game.Run("call BelviriaMenuShop.OnUseCharacter") + game.Prefs);
		Assert.Contains("Background/background", game.Run("call BelviriaCharacterList#2.Clicked\ncall BelviriaMenuShop.OnUseCharacter\nkey Escape\nlook"));
		// Boot is cut from Level1 because this game has already booted; the level then draws the
		// unit with the chosen character.
		Assert.Contains("Unit007/sprite = sprite unit02", game.Run(PlayTests.Level1.Replace(BootTests.Boot, "") + "look BelviriaUnit"));
	}

	[Fact]
	public void RestoringCharacters()
	{
		using GameRun game = new GameRun();
		// The deviceId matches the GAME_DEVICE_ID that GameRun sets, so the restore below finds
		// this data; unit03 is owned and unit02 is not.
		game.Post("action=post_data&deviceId=test-device&charData=unit01:1,unit02:0,unit03:1,unit04:0&premiumUser=1");
		Assert.Contains("This should be used when you lost your game data.\\n\\nRestore Characters?", game.Run(Shop + "call BelviriaMenuShop.OnRestore\nlook BelviriaDialogController"));
		string shown = game.Run("call BelviriaDialogController.OnOkTriggered\nwait 0.1\nlook");
		Assert.Contains("Restore Characters Completed", shown);
		Assert.DoesNotContain("unit03/lock", shown);
		Assert.Contains("unit02/lock", shown);
		Assert.Contains("\"_PremiumUser\":\"1\"", game.Prefs);

		using GameRun offline = new GameRun(appVersion: null);
		Assert.Contains("Restore Characters Failed.\\nPlease check your internet connection.", offline.Run(Shop + "call BelviriaMenuShop.OnRestore\ncall BelviriaDialogController.OnOkTriggered\nwait 0.1\nlook BelviriaDialogController"));
	}

	[Fact]
	public void CoinShopPurchases()
	{
		using GameRun game = new GameRun();
		Assert.Contains("Please Wait\\nConnecting to the Store...", game.Run(BootTests.Boot + "call MainMenu.OnPlusCoinTriggered\nlook BelviriaDialogController"));
		// Once the store answers, the waiting dialog closes and the products are listed with their
		// prices.
		string shown = game.Run("wait 0.1\nlook");
		Assert.DoesNotContain("DialogController", shown);
		Assert.Contains("Product1/rewardText = \"12,000 Coins\"", shown);
		Assert.Contains("Product8/rewardText = \"37 Hints\"", shown);
		Assert.Contains("Product1/priceText = \"USD 0.99\"", shown);

		Assert.Contains("Please Wait...", game.Run("call BelviriaInAppPurchaseList#1.OnClick\nlook BelviriaDialogController"));
		shown = game.Run("wait 0.1\nlook");
		// Without a prior AllowNextPurchase the purchase is cancelled and the total stays 0.
		Assert.Contains("Purchase was cancelled.\\nNo charges have been made.", shown);
		Assert.Contains("CoinShopMenu/totalCoinText = \"0\"", shown);

		Type store = game.Stub("AndroidInAppPurchaseManager");
		// The type comes from the run's isolated load context, so this is the same static instance
		// the game uses; instance is read from the base type.
		object manager = store.BaseType.GetProperty("instance").GetValue(null);
		store.GetMethod("AllowNextPurchase").Invoke(manager, null);
		shown = game.Run("call BelviriaDialogController.OnOkTriggered\ncall BelviriaInAppPurchaseList#2.OnClick\nwait 0.2\nlook");
		Assert.Contains("Thank you for your purchase", shown);
		Assert.Contains("CoinShopMenu/totalCoinText = \"25,000\"", shown);
		// The second product grants 25,000 coins, and the saved prefs also hold 3 hints and the
		// premium flag.
		Assert.Contains("\"_Coins\":\"25000\",\"_Hints\":\"3\",\"_PremiumUser\":\"1\"", game.Prefs);

		shown = game.Run("call BelviriaDialogController.OnOkTriggered\ncall MainMenu.OnWatchAdsTriggered\nlook");
		Assert.Contains("Thank you for watching\\nYou have rewarded 50 coins", shown);
		// Watching an ad adds 50 coins: 25,000 becomes 25,050.
		Assert.Contains("CoinShopMenu/totalCoinText = \"25,050\"", shown);
		Assert.Contains("mainPanel/Play", game.Run("call BelviriaDialogController.OnOkTriggered\nkey Escape\nlook MainMenu"));
	}
}
