/*
 * Checks that a scene loaded in the background keeps the scene cover up until the new scene is
 * ready, and that a cover left up stays until it is faded out.
 */
using System;
using Xunit;

public class LoadingTests
{
	[Fact]
	public void ADelayedAsyncLoad()
	{
		// The variable is process-wide, so it is set just for this run's construction and cleared
		// at once so later runs start without it.
		Environment.SetEnvironmentVariable("GAME_ASYNC_LOADING", "1");
		using GameRun game = new GameRun();
		Environment.SetEnvironmentVariable("GAME_ASYNC_LOADING", null);
		Assert.Contains("SceneCover/cover", game.Run(BootTests.Boot + "call BelviriaRootController.LoadScene LevelEditor 1 false true\nwait 0.1\nlook BelviriaSceneCover"));
		// Times add up: at 1.5 s the editor is still absent, at 1.8 s it shows under a full white
		// cover, and at 2.1 s the cover is gone.
		Assert.DoesNotContain("PlatformEditor", game.Run("wait 1.4\nlook"));
		string shown = game.Run("wait 0.3\nlook");
		Assert.Contains("PlatformEditor/play", shown);
		Assert.Contains("SceneCover/cover = image cover #FFFFFF", shown);
		Assert.DoesNotContain("SceneCover/cover", game.Run("wait 0.3\nlook"));

		game.Run("call BelviriaRootController.LoadScene MainMenu 0 false true true false\nwait 1");
		Assert.Contains("SceneCover/cover = image cover\n", game.Run("look BelviriaSceneCover"));
		Assert.DoesNotContain("SceneCover/cover", game.Run("call BelviriaRootController.FadeOutLoading\nwait 0.3\nlook"));
		// A zero delay covers at once.
		Assert.Contains("SceneCover/cover = image cover\n", game.Run("call BelviriaSceneCover.FadeIn 0\nwait 0.1\nlook BelviriaSceneCover"));
	}
}
