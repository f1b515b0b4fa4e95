/*
 * Exercises the level editor scene. A one-by-three grid is made, tiles and items are placed by
 * clicks, and the level is test-played with two upward swipes. Then the submit panel, the checks
 * run before play, online and offline submission and the friends menu are checked. Grid, Place and
 * Level are script pieces the tests join, and PlayingAFriendsLevel runs the main game with levels
 * added through Post.
 */
using Xunit;

public class EditorTests
{
	/// <summary>
	/// Sets one row and three columns, then restarts; the later clicks on BelviriaPlatformTile#1 to
	/// #3 address these three tiles.
	/// </summary>
	const string Grid = "wait 0.1\ncall BelviriaPlatformEditor.OnSliderRowChange 1\ncall BelviriaPlatformEditor.OnSliderColChange 3\ncall BelviriaPlatformEditor.OnRestartTriggered\nwait 0.1\n";
	/// <summary>
	/// {0} is the item index and {1} the tile index; string.Format(Place, 18, 1) selects item 18
	/// and clicks tile 1.
	/// </summary>
	const string Place = "call BelviriaPlatformEditor.OnItemClick BelviriaLevelItem#{0}\nclick BelviriaPlatformTile#{1}\n";
	/// <summary>
	/// Item 2 goes on all three tiles, item 18 on tile 1 and item 17 on tile 3; PlayChecks shows 18
	/// satisfies the character check and 17 the item check.
	/// </summary>
	const string Level = Grid + "call BelviriaPlatformEditor.OnItemClick BelviriaLevelItem#2\nclick BelviriaPlatformTile#1\nclick BelviriaPlatformTile#2\nclick BelviriaPlatformTile#3\n"
		+ "call BelviriaPlatformEditor.OnItemClick BelviriaLevelItem#18\nclick BelviriaPlatformTile#1\ncall BelviriaPlatformEditor.OnItemClick BelviriaLevelItem#17\nclick BelviriaPlatformTile#3\n";

	[Fact]
	public void BuildingAndTestPlayingALevel()
	{
		using GameRun game = new GameRun("LevelEditor");
		string shown = game.Run(Level + "look");
		Assert.Contains("rows = \"1\"", shown);
		// Three ground sprites, one for each tile item 2 was placed on.
		Assert.Equal(3, System.Text.RegularExpressions.Regex.Matches(shown, "sprite ground").Count);
		Assert.Contains("sprite start", shown);

		shown = game.Run("call BelviriaPlatformEditor.OnPlayTriggered\nwait 0.1\nswipe up\nwait 1\nswipe up\nwait 1\nlook BelviriaSubmitPanel");
		Assert.Contains("<Level id=\"\" hint=\"00\" ortoSize=\"4\">\n<LevelData>\n<![CDATA[\n1,1,1\n]]>", shown);
		Assert.Contains("2,0,1", shown);
		Assert.Contains("submit = image submit, button off", shown);

		shown = game.Run("call BelviriaSubmitPanel.OnCancelSubmitTriggered\nwait 0.1\nlook");
		Assert.DoesNotContain("SubmitPanel", shown);
		Assert.Equal(3, System.Text.RegularExpressions.Regex.Matches(shown, "sprite ground\n").Count);
		Assert.Contains("sprite food", shown);
	}

	[Fact]
	public void PlayChecks()
	{
		using GameRun game = new GameRun("LevelEditor");
		Assert.Contains("Make sure at least you have 1 Character", game.Run(Grid + "call BelviriaPlatformEditor.OnPlayTriggered\nlook BelviriaDialogController"));
		game.Run("call BelviriaDialogController.OnOkTriggered\n" + string.Format(Place, 18, 1));
		Assert.Contains("Make sure at least you have 1 Item", game.Run("call BelviriaPlatformEditor.OnPlayTriggered\nlook BelviriaDialogController"));
		// Item 9 on tile 2 gets past the item check and stops at the portal count check instead.
		game.Run("call BelviriaDialogController.OnOkTriggered\n" + string.Format(Place, 17, 3) + string.Format(Place, 9, 2));
		Assert.Contains("You only place 1 Portal Tile", game.Run("call BelviriaPlatformEditor.OnPlayTriggered\nlook BelviriaDialogController"));
	}

	[Fact]
	public void SubmittingALevel()
	{
		using GameRun game = new GameRun("LevelEditor");
		game.Run(Level + "call BelviriaPlatformEditor.OnPlayTriggered\nwait 0.1\nswipe up\nwait 1\nswipe up\nwait 1\ncall BelviriaSubmitPanel.OnFBTriggered\ncall BelviriaSubmitPanel.OnGoogleTriggered\nwait 0.1");
		string shown = game.Run("look BelviriaSubmitPanel");
		// The newline right after button shows no off follows, so after both sign-in calls the
		// submit button is no longer off.
		Assert.Contains("submit = image submit, button\n", shown);
		Assert.Contains("fbButton = image fbConnectedSprite", shown);
		Assert.Contains("Please Insert your Level Name", game.Run("call BelviriaSubmitPanel.OnSubmitTriggered\nwait 0.1\nlook BelviriaDialogController"));
		Assert.Contains("Please Wait\\nSubmitting Level...", game.Run("call BelviriaDialogController.OnOkTriggered\ntype BelviriaSubmitPanel.levelNameInputField My Level\ncall BelviriaSubmitPanel.OnSubmitTriggered\nlook BelviriaDialogController"));
		Assert.Contains("Your level has been submitted!", game.Run("wait 0.1\nlook BelviriaDialogController"));

		using GameRun offline = new GameRun("LevelEditor", appVersion: null);
		offline.Run(Level + "call BelviriaPlatformEditor.OnPlayTriggered\nwait 0.1\nswipe up\nwait 1\nswipe up\nwait 1\ncall BelviriaSubmitPanel.OnFBTriggered\ncall BelviriaSubmitPanel.OnGoogleTriggered\nwait 0.1");
		Assert.Contains("Submit failed!\\nPlease check your internet connection.", offline.Run("type BelviriaSubmitPanel.levelNameInputField Mine\ncall BelviriaSubmitPanel.OnSubmitTriggered\nwait 0.1\nlook BelviriaDialogController"));
	}

	[Fact]
	public void PlayingAFriendsLevel()
	{
		using GameRun game = new GameRun();
		game.Post("action=submit_level&userId=6&userName=Ann&levelName=Skip&data=1,1:2,1:0:4&type=0");
		// Bob's data repeats what the submit panel showed for the editor level: 1,1,1 and 2,0,1,
		// hint 00 and ortoSize 4, joined by colons.
		game.Post("action=submit_level&userId=7&userName=Bob&levelName=Hop&data=1,1,1:2,0,1:00:4&type=0");
		Assert.Contains("\"Bob\\nHop\"", game.Run(BootTests.Boot + "call MainMenu.OnFriendButtonTriggered\nwait 0.1\nlook BelviriaMenuFriend"));
		// The buttons: the shop's two, the template, then one for each entry; this presses the second.
		string shown = game.Run("call BelviriaButton#5.OnClick\nwait 1\nswipe up\nwait 1\nswipe up\nwait 1\nlook BelviriaGameOver");
		Assert.Contains("\"Bob's\\nLevel Completed\"", shown);
		shown = game.Run("call BelviriaGameMgr.OnNextLevelTriggered\nwait 1\nlook");
		Assert.Contains("analytics view: Scene_MainMenu", shown);
		Assert.Contains("mainPanel/Play", shown);
		Assert.DoesNotContain("LevelSelectionMenu", shown);
		// After a friend's level, the normal route to chapter 1 level 1 still reports that level
		// on completion.
		Assert.Contains("\"Chapter 1\\nLevel 1 Completed\"", game.Run("call MainMenu.OnPlayButtonTriggered\ncall BelviriaMenuChapter.OnSelectChapter\ncall BelviriaStageLevelList#1.OnClick\nwait 1\n" + PlayTests.Finish1 + "look BelviriaGameOver"));

		using GameRun offline = new GameRun(appVersion: null);
		// With a null appVersion the friends menu's load ends in the failure dialog.
		Assert.Contains("Failed to load the levels.", offline.Run(BootTests.Boot + "call MainMenu.OnFriendButtonTriggered\nwait 0.1\nlook BelviriaDialogController"));
	}
}
