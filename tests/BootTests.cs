/*
 * Drives a game run from start-up. The splash leads to the main menu with its music and sign-in
 * state, and the menu still comes with a null appVersion. A newer appVersion brings the update
 * dialog, whose forced form opens the store link and ends the run.
 */
using Xunit;

public class BootTests
{
	/// <summary>
	/// Shared script prefix: ChapterTests.Chapters and the friends-level tests start from it, so
	/// changing it moves where they begin.
	/// </summary>
	public const string Boot = "wait 15\n";

	[Fact]
	public void BrandingReachesTheMainMenu()
	{
		using GameRun game = new GameRun();
		// The waits add up to 15, the same span as Boot, so the main menu is checked at the point
		// the other tests start from.
		string shown = game.Run("wait 3\nlook BelviriaSPTransition\nwait 12\nlook MainMenu");
		Assert.Contains("SPTransition/loading/loadingBar = image loadingBar", shown);
		Assert.Contains("Canvas/MainMenu/mainPanel/Play/label = \"Play\"", shown);
		Assert.Contains("music: mainMenuBGM", shown);
		Assert.Contains("google play: connected", shown);
		// Shown again after its fade-out, the splash is opaque.
		shown = game.Run("call BelviriaSPTransition.FadeIn true\nwait 1\nlook BelviriaSPTransition");
		Assert.Contains("loading/loadingBar = image loadingBar", shown);
		Assert.DoesNotContain("#FFFFFF00", shown);
		Assert.DoesNotContain("loading = alpha", shown);
	}

	[Fact]
	public void TheMainMenuComesWithoutTheServer()
	{
		using GameRun game = new GameRun(appVersion: null);
		Assert.Contains("mainPanel/Play/label", game.Run(Boot + "look MainMenu"));
	}

	[Fact]
	public void ANewerVersionOffersTheUpdate()
	{
		using GameRun game = new GameRun(appVersion: "2.0");
		// The doubled backslash makes the expected text hold a literal backslash and n, so the
		// dialog's line break is matched as look prints it.
		Assert.Contains("Game Update Available.\\nUpdate Now?", game.Run("wait 6\nlook BelviriaDialogController"));
		// Cancelling at 6 and waiting 9 again totals 15 before the menu is looked at.
		Assert.Contains("mainPanel/Play/label", game.Run("call BelviriaDialogController.OnCancelTriggered\nwait 9\nlook MainMenu"));

		using GameRun forced = new GameRun(appVersion: "2.0", forceUpdate: "1");
		Assert.Contains("Urgent Update Detected.\\nPlease Update the Game.", forced.Run("wait 6\nlook BelviriaDialogController"));
		Assert.Contains("open url: market://details?id=com.example.cuteforager", forced.Run("call BelviriaDialogController.OnOkTriggered"));
		Assert.True(forced.Ended);
	}
}
