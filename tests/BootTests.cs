using Xunit;

public class BootTests
{
	[Fact]
	public void BrandingReachesTheMainMenu()
	{
		using GameRun game = new GameRun();
		string shown = game.Run("wait 15\nlook MainMenu");
		Assert.Contains("Canvas/MainMenu/mainPanel/Play/label = \"Play\"", shown);
		Assert.Contains("music: mainMenuBGM", shown);
	}
}
