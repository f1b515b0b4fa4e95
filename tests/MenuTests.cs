/*
 * Drives the main menu through the player: Escape closes the open menus one layer at a time, the
 * exit prompt schedules and cancels a reminder, the sound toggle survives a restart, and sharing
 * shows a thanks dialog after a pause. Each Run call returns only what was printed during that
 * call, so each assertion sees just the output of its own commands.
 */
using Xunit;

public class MenuTests
{
	[Fact]
	public void EscapeClosesTheMenusInOrder()
	{
		using GameRun game = new GameRun();
		Assert.Contains("\"Thanks for playing!\"", game.Run(BootTests.Boot + "call MainMenu.OnCreditTriggered\nlook BelviriaMenuCredits"));
		string shown = game.Run("key Escape\nlook");
		Assert.DoesNotContain("CreditsMenu", shown);
		Assert.Contains("mainPanel/Play", shown);

		game.Run("call MainMenu.OnPlayButtonTriggered\ncall BelviriaMenuChapter.OnSelectChapter");
		Assert.Contains("\"Chapter 1\"", game.Run("look BelviriaMenuLevelSelection"));
		Assert.Contains("chapterDescription", game.Run("key Escape\nwait 0.1\nlook BelviriaMenuChapter"));
		Assert.Contains("mainPanel/Play", game.Run("key Escape\nlook MainMenu"));

		game.Run("call MainMenu.OnBuildLevelTriggered");
		// From the level builder, Escape must not raise the exit prompt that it raises on the main
		// menu.
		Assert.DoesNotContain("Exit Game", game.Run("key Escape\nlook BelviriaDialogController"));
	}

	[Fact]
	public void TheExitPromptSchedulesTheReminder()
	{
		using GameRun game = new GameRun();
		string shown = game.Run(BootTests.Boot + "key Escape\nlook BelviriaDialogController");
		Assert.Contains("notification scheduled", shown);
		Assert.Contains("\"Exit Game ?\"", shown);
		Assert.Contains("notification cancelled", game.Run("call BelviriaDialogController.OnCancelTriggered"));
		game.Run("key Escape\ncall BelviriaDialogController.OnOkTriggered");
		// Confirming the exit prompt ends the session, which GameRun reads through its Ended
		// property.
		Assert.True(game.Ended);
	}

	[Fact]
	public void SoundAndSubOptions()
	{
		using GameRun game = new GameRun();
		string shown = game.Run(BootTests.Boot + "call BelviriaSubOptions.OnToggleTriggered\ncall SoundONOFF.Triggered\nlook BelviriaSubOptions");
		Assert.Contains("Sound = image soundOFFSprite", shown);
		Assert.Contains("mixer: Volume -80", shown);
		Assert.DoesNotContain("SubOptions/Sound", game.Run("call MainMenu.OnCreditTriggered\nkey Escape\nlook BelviriaSubOptions"));

		// The setting is kept: the next start comes back with the sound off.
		game.Run("quit");
		using GameRun again = new GameRun(prefs: game.Prefs);
		shown = again.Run(BootTests.Boot + "call BelviriaSubOptions.OnToggleTriggered\nlook BelviriaSubOptions");
		Assert.Contains("Sound = image soundOFFSprite", shown);
		Assert.Contains("mixer: Volume -80", shown);
		Assert.Contains("mixer: Volume 0", again.Run("call SoundONOFF.Triggered\nlook BelviriaSubOptions"));
	}

	[Fact]
	public void ShareThanksOnReturn()
	{
		using GameRun game = new GameRun();
		string shown = game.Run(BootTests.Boot + "call MainMenu.OnShareBtnTriggered");
		Assert.Contains("open url: https://www.facebook.com/sharer/sharer.php?u=", shown);
		Assert.Contains("analytics: OnClick_Share_Facebook", shown);
		// The thanks dialog appears only after a pause command, and once it is dismissed another
		// pause does not bring it back.
		Assert.Contains("Thank you for Sharing !!", game.Run("pause\nlook BelviriaDialogController"));
		Assert.DoesNotContain("Thank you", game.Run("call BelviriaDialogController.OnOkTriggered\npause\nlook BelviriaDialogController"));
		Assert.Contains("google play: leaderboard YOUR_LEADERBOARD_ID", game.Run("call MainMenu.OnLeaderboardTriggered"));
	}
}
