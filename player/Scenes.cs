// The scenes, built in code as their scene files would hold them: objects, components, references,
// prefabs and which objects start inactive. SceneKit fills the rest.
using System;
using System.Linq;
using DG.Tweening;
using PathologicalGames;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// Each public scene method builds its objects, sets the references the game reads, marks the
/// objects that start inactive, and finishes with FillScene for every field it left unset.
/// </summary>
static class Scenes
{
	/// <summary>
	/// Assigned inside Persistent's build step and read by MainMenu, LevelEditor and Game; they
	/// stay null until that step has run.
	/// </summary>
	static Transform levelItemPrefab, placeholderPrefab, unitPrefab;

	/// <summary>What outlives a scene load, built once whatever scene starts.</summary>
	public static void Persistent()
	{
		foreach (string pool in new[] { "UI", "Game" })
		{
			// Two pools, PoolUI and PoolGame, with pool names "UI" and "Game".
			SpawnPool spawnPool = new GameObject("Pool" + pool).AddComponent<SpawnPool>();
			spawnPool.poolName = pool;
		}

		BelviriaResource resource = Add<BelviriaResource>("Resource", null);
		EngineLoop.Build(() =>
		{
			// Tiles are created in id order, so index 5 holds "Tile5".
			resource.platformTiles = Enumerable.Range(0, 16).Select(id => Tile("Tile" + id)).ToArray();
			// Food comes first and StartPoint second in this array.
			resource.platformTileObjects = new[] { TileObject("Food"), TileObject("StartPoint") };
			resource.confettiEffect = Prefab("Confetti");
			resource.pickupEffect = Prefab("Pickup", typeof(SpriteRenderer));
			resource.pickupEffect.GetComponent<SpriteRenderer>().sprite = new Sprite("pickup");
			resource.confusedEffect = Prefab("Confused");
			// The placeholder is built like a tile, with the same collider, centre and sprite
			// child, but uses the "placeholder" sprite.
			placeholderPrefab = Tile("PlaceHolder").transform;
			unitPrefab = Prefab("Unit", typeof(BelviriaUnit), typeof(BelviriaUnitRenderer));
			unitPrefab.GetComponent<BelviriaUnitRenderer>().sprite = Add<SpriteRenderer>("sprite", unitPrefab);
			// One sprite per unit record, in allUnitData order, each named by its unitID.
			unitPrefab.GetComponent<BelviriaUnitRenderer>().characterSprites = BelviriaGameData.allUnitData.Select(u => new Sprite(u.unitID)).ToArray();

			BelviriaStageLevelList level = Add<BelviriaStageLevelList>("LevelButton", null);
			Btn("button", level.transform);
			levelItemPrefab = level.transform;
			// Fills the unset public fields of every MonoBehaviour in each prefab tree, including
			// inactive children.
			foreach (Transform prefab in resource.platformTiles.Select(t => t.transform).Concat(new[] { placeholderPrefab, unitPrefab, levelItemPrefab }))
			{
				FillTree(prefab.gameObject);
			}
			// lockImage and finishedImage are created by the fill above, so their sprites can be
			// set only after it.
			level.lockImage.sprite = new Sprite("lock");
			level.finishedImage.sprite = new Sprite("finished");
		}, true);

		// Async loading is on only when the variable is exactly "1"; any other value, or none,
		// turns it off.
		Add<BelviriaRootController>("RootController", null).useAsyncLoading = Environment.GetEnvironmentVariable("GAME_ASYNC_LOADING") == "1";
		Add<BelviriaUserData>("UserData", null);
		Add<BelviriaMysqlConnector>("MysqlConnector", null);
		Go("Services", null, true, typeof(BelviriaServiceFB), typeof(BelviriaServiceCenter), typeof(BelviriaServiceBilling), typeof(BelviriaServiceVideoAds),
			typeof(BelviriaServiceAnalytics), typeof(BelviriaServiceSocialNetwork), typeof(BelviriaServiceNotification), typeof(BelviriaCoinBonusTimer));
		Add<EventSystem>("EventSystem", null);

		Transform canvas = Go("OverlayCanvas", null).transform;
		BelviriaSPTransition transition = Add<BelviriaSPTransition>("SPTransition", canvas);
		// background, gameTitle and loading start inactive; loadingBG and loadingBar stay active
		// but sit inside the inactive loading group.
		transition.background = Add<Image>("background", transition.transform, false);
		transition.gameTitle = Add<Image>("gameTitle", transition.transform, false);
		transition.gameTitle.sprite = new Sprite("title");
		transition.loadingGO = Add<CanvasGroup>("loading", transition.transform, false);
		transition.loadingBG = Add<Image>("loadingBG", transition.loadingGO.transform);
		transition.loadingBar = Add<Image>("loadingBar", transition.loadingGO.transform);
		// Starts the bar empty, so Look reports "fill 0.00" once it becomes visible.
		transition.loadingBar.fillAmount = 0;
		transition.loadingBG.sprite = new Sprite("loadingBG");
		transition.loadingBar.sprite = new Sprite("loadingBar");
		BelviriaSceneCover cover = Add<BelviriaSceneCover>("SceneCover", canvas);
		cover.coverImage = Add<Image>("cover", cover.transform);
		cover.coverImage.sprite = new Sprite("cover");
		BelviriaDialogController dialog = Add<BelviriaDialogController>("DialogController", canvas);
		dialog.showOverlay = true;
		dialog.okButton = Btn("okButton", dialog.transform);
		dialog.cancelButton = Btn("cancelButton", dialog.transform);
		// The buttons are made without a label argument because Btn does not return the label it
		// creates; the Text components are added here so the dialog holds them.
		dialog.okButtonText = Add<Text>("label", dialog.okButton.transform);
		dialog.cancelButtonText = Add<Text>("label", dialog.cancelButton.transform);
		// Every object without a parent at this point, including the pools, Resource, Services and
		// OverlayCanvas, is kept across scene loads.
		foreach (GameObject root in Resources.FindObjectsOfTypeAll(typeof(GameObject)).Cast<GameObject>().Where(g => g.transform.parent == null))
		{
			UnityEngine.Object.DontDestroyOnLoad(root);
		}
		// Fields left unset here, such as the dialog's title, message and loading icon, get new
		// children from the fill.
		FillScene();
	}

	static GameObject Asset(string name, params Type[] types)
	{
		// Creates a root object with no parent.
		return new GameObject(name, types);
	}

	static Transform Prefab(string name, params Type[] types)
	{
		return Asset(name, types).transform;
	}

	static BelviriaPlatformTile Tile(string name)
	{
		BelviriaPlatformTile tile = Asset(name, typeof(BelviriaPlatformTile), typeof(BoxCollider2D)).GetComponent<BelviriaPlatformTile>();
		// A 2-by-1 collider with the centre point 0.4 above the origin.
		tile.GetComponent<BoxCollider2D>().size = new Vector2(2f, 1f);
		tile.center = Go("center", tile.transform).transform;
		tile.center.localPosition = new Vector3(0, 0.4f);
		tile.sprite = Add<SpriteRenderer>("sprite", tile.transform);
		tile.sprite.sprite = new Sprite(name == "PlaceHolder" ? "placeholder" : "tile");
		return tile;
	}

	static BelviriaTileObject TileObject(string name)
	{
		BelviriaTileObject tileObject = Asset(name, typeof(BelviriaTileObject)).GetComponent<BelviriaTileObject>();
		tileObject.graphic = Go("graphic", tileObject.transform).transform;
		// The sprite hangs under the graphic child, not directly under the tile object.
		tileObject.sprite = Add<SpriteRenderer>("sprite", tileObject.graphic);
		tileObject.sprite.sprite = new Sprite(name == "Food" ? "food" : "start");
		return tileObject;
	}

	public static void Branding()
	{
		// The tag lets Camera.main find this camera, as the click command needs.
		Add<Camera>("Main Camera", null).gameObject.tag = "MainCamera";
		BelviriaCuteForagerBranding branding = Add<BelviriaCuteForagerBranding>("Branding", null);
		branding.vellavexLogo = Add<Image>("logo", branding.transform);
		branding.vellavexLogo.sprite = new Sprite("logo");
		// The logo starts fully transparent, and Look prints its colour because it is not white.
		branding.vellavexLogo.color = new Color(1, 1, 1, 0);
		FillScene();
	}

	/// <summary>The level, its camera and its screens: in the main menu scene and in the editor.</summary>
	static BelviriaGameMgr Game(Transform canvas)
	{
		// MainMenu and LevelEditor both build the level, its camera and its screens through this
		// method.
		BelviriaGameMgr game = Add<BelviriaGameMgr>("Game", null);
		Add<BelviriaPlatformMgr>("PlatformMgr", game.transform);
		game.unitPrefab = unitPrefab;
		// Starts inactive, placed at z = -10.
		game.gameCamera = Add<Camera>("GameCamera", game.transform, false);
		game.gameCamera.transform.position = new Vector3(0, 0, -10);
		game.gameUI = Go("GameUI", canvas, false);
		game.totalCoinText = Add<Text>("coins", game.gameUI.transform);
		game.hintText = Add<Text>("hints", game.gameUI.transform);
		// These three buttons are not stored on the manager; Look shows them by their path under
		// GameUI.
		Btn("restart", game.gameUI.transform, "Restart");
		Btn("hint", game.gameUI.transform, "Hint");
		Btn("back", game.gameUI.transform, "Back");

		game.helper = Add<BelviriaHelper>("Helper", canvas, false);
		// Six hint images in this fixed order, with sprites named "hint_up", "hint_right" and so
		// on.
		game.helper.images = new[] { "up", "right", "down", "left", "tutorial", "tutorial2" }.Select(n => Add<Image>(n, game.helper.transform)).ToArray();
		foreach (Image image in game.helper.images)
		{
			image.sprite = new Sprite("hint_" + image.name);
		}

		game.gameOver = Add<BelviriaGameOver>("GameOver", canvas, false);
		game.gameOver.showOverlay = true;
		foreach (string name in new[] { "next", "retry", "levels", "shop", "coinShop" })
		{
			// Labels are the names with a capital first letter, so "coinShop" becomes "CoinShop".
			Btn(name, game.gameOver.transform, char.ToUpper(name[0]) + name.Substring(1));
		}
		game.chestRewardWindow = Add<BelviriaCustomDialog>("ChestReward", canvas, false);
		game.chestRewardText = Add<Text>("reward", game.chestRewardWindow.transform);
		Btn("close", game.chestRewardWindow.transform, "Close");
		return game;
	}

	static T Menu<T>(string name, Transform canvas, Action<T> build) where T : Component
	{
		// Each menu starts inactive under the canvas before its build action runs.
		T menu = Add<T>(name, canvas, false);
		build(menu);
		return menu;
	}

	static void Arrows(BelviriaScrollRectHorizontalSnap snap)
	{
		snap.leftArrow = Btn("leftArrow", snap.transform);
		snap.rightArrow = Btn("rightArrow", snap.transform);
	}

	public static void MainMenu()
	{
		Camera camera = Add<Camera>("Main Camera", null);
		camera.gameObject.tag = "MainCamera";
		Transform canvas = Go("Canvas", null).transform;

		BelviriaBackgroundSwitcher switcher = Add<BelviriaBackgroundSwitcher>("Background", canvas);
		BelviriaObjectQuadUIAutoScroll background = Add<BelviriaObjectQuadUIAutoScroll>("background", switcher.transform);
		background.gameObject.AddComponent<Image>().sprite = new Sprite("background");
		// The single background sits at index 0, which is where currentIndex starts.
		switcher.backgrounds = new[] { background };

		MainMenu main = Add<MainMenu>("MainMenu", canvas);
		main.mainMenuCamera = camera;
		main.mainPanel = Go("mainPanel", main.transform).transform;
		main.topPanelTransform = Add<RectTransform>("topPanel", main.transform);
		foreach (string name in new[] { "floatingIsland", "bunny", "carrot", "cuteText", "munchText", "seagull1", "seagull2" })
		{
			Image image = Add<Image>(name, main.topPanelTransform);
			image.sprite = new Sprite(name);
			// Each name must match a public field of MainMenu exactly, or GetField returns null
			// and SetValue throws.
			typeof(MainMenu).GetField(name).SetValue(main, image);
		}
		main.buttons = new[] { "Play", "Shop", "Friends", "BuildLevel", "TimeAttack", "Quit" }.Select(n => (RectTransform)Btn(n, main.mainPanel, n).transform).ToArray();
		main.subObtions = Add<BelviriaSubOptions>("SubOptions", main.mainPanel);
		Btn("toggle", main.subObtions.transform, "Options");
		// The order matters: index 0, Sound, is the entry that gets SoundONOFF on the next line.
		main.subObtions.menus = new[] { "Sound", "Credits", "ShareFacebook", "ShareTwitter", "Leaderboard", "Achievement" }.Select(n => (RectTransform)Btn(n, main.subObtions.transform).transform).ToArray();
		SoundONOFF sound = main.subObtions.menus[0].gameObject.AddComponent<SoundONOFF>();
		sound.source = sound.GetComponent<Button>();
		// The chained assignment puts the same sprite on the button image and on soundONSprite.
		sound.source.image.sprite = sound.soundONSprite = new Sprite("soundONSprite");

		BelviriaMenuBottom bottom = Add<BelviriaMenuBottom>("MenuBottom", canvas);
		bottom.leftPanel = Btn("PlusCoin", bottom.transform, "+").GetComponent<RectTransform>();
		bottom.rightPanel = Btn("WatchAds", bottom.transform, "Free Coins").GetComponent<RectTransform>();

		main.chapterMenu = Menu<BelviriaMenuChapter>("ChapterMenu", canvas, chapter =>
		{
			chapter.scrollSnap = Add<BelviriaCuteForagerChapterScrollSnap>("ScrollSnap", chapter.transform);
			chapter.scrollSnap.content = Add<RectTransform>("content", chapter.scrollSnap.transform);
			chapter.allChapterList = BelviriaGameData.allChapterData.Select(c => Add<BelviriaChapterList>("Chapter" + c.chapterID, chapter.scrollSnap.content)).ToArray();
			foreach (BelviriaChapterList list in chapter.allChapterList)
			{
				list.lockImage = Add<Image>("lock", list.transform);
				list.lockImage.sprite = new Sprite("lock");
				list.frontImage = Add<Image>("front", list.transform);
				// Substring(7) drops "Chapter", so the object "Chapter3" gets the sprite
				// "chapter3".
				list.frontImage.sprite = new Sprite("chapter" + list.name.Substring(7));
			}
			Arrows(chapter.scrollSnap);
			Btn("select", chapter.transform, "Select");
		});
		// Level entries use the prefab built in Persistent.
		main.levelSelectionMenu = Menu<BelviriaMenuLevelSelection>("LevelSelectionMenu", canvas, menu => menu.levelSelectionTF = levelItemPrefab);
		main.buyChapterDialog = Menu<BelviriaBuyChapterDialog>("BuyChapterDialog", canvas, dialog => dialog.showOverlay = true);

		main.shopMenu = Menu<BelviriaMenuShop>("ShopMenu", canvas, shop =>
		{
			shop.scrollSnap = Add<BelviriaCuteForagerShopScrollSnap>("ScrollSnap", shop.transform);
			shop.scrollSnap.content = Add<RectTransform>("content", shop.scrollSnap.transform);
			shop.contentTransform = shop.scrollSnap.content;
			shop.allCharacterList = BelviriaGameData.allUnitData.Select(u =>
			{
				// Each unit's ID names its entry object and is also stored as the entry's id.
				BelviriaCharacterList list = Add<BelviriaCharacterList>(u.unitID, shop.contentTransform);
				list.id = u.unitID;
				list.scrollRect = shop.scrollSnap;
				list.lockIcon = Add<Image>("lock", list.transform);
				list.lockIcon.sprite = new Sprite("lock");
				list.unitRenderer = Add<BelviriaUnitRendererUI>("unit", list.transform);
				list.unitRenderer.unitImage = Add<Image>("image", list.unitRenderer.transform);
				list.unitRenderer.unitImage.sprite = new Sprite(u.unitID);
				return list;
			}).ToArray();
			Arrows(shop.scrollSnap);
			foreach (string name in new[] { "buyBtn", "useBtn" })
			{
				BelviriaButton button = Add<BelviriaButton>(name, shop.transform);
				button.gameObject.AddComponent<Button>();
				button.text = Add<Text>("label", button.transform);
				// The buy label starts empty, so Look lists no text for it until the game sets
				// one.
				button.text.text = name == "useBtn" ? "Use" : "";
				typeof(BelviriaMenuShop).GetField(name).SetValue(shop, button);
			}
			shop.selectedText = Add<Text>("selectedText", shop.transform);
			shop.selectedText.text = "selected";
			shop.restoreBtn = Btn("restoreBtn", shop.transform, "Restore").GetComponent<RectTransform>();
		});

		main.iaMenu = Menu<BelviriaMenuIA>("CoinShopMenu", canvas, ia =>
		{
			ia.iapScrollRect = Add<ScrollRect>("scroll", ia.transform);
			ia.allPurchaseList = Enumerable.Range(0, 8).Select(i =>
			{
				BelviriaInAppPurchaseList item = Add<BelviriaInAppPurchaseList>("Product" + (i + 1), ia.iapScrollRect.transform);
				// Eight products: Product1 to Product4 sell Coins and Product5 to Product8 sell
				// Hints (i = 3 gives Product4 Coins, i = 4 gives Product5 Hints).
				item.postfix = i < 4 ? "Coins" : "Hints";
				item.menuIA = ia;
				return item;
			}).ToArray();
			ia.watchAdsBtn = Btn("watchAds", ia.transform, "Watch Video");
		});
		main.creditMenu = Menu<BelviriaMenuCredits>("CreditsMenu", canvas, credits => Add<Text>("credits", credits.transform).text = "Thanks for playing!");
		main.menuFriend = Menu<BelviriaMenuFriend>("FriendMenu", canvas, friend =>
		{
			friend.levelContainer = Go("levels", friend.transform).transform;
			// The template starts inactive.
			friend.levelButtonTemplate = Add<BelviriaButton>("levelButton", friend.transform, false);
			friend.levelButtonTemplate.gameObject.AddComponent<Button>();
		});
		main.gameManager = Game(canvas);
		// FillScene comes last so the explicit assignments above are kept, because the fill skips
		// any field that already holds a value.
		FillScene();
	}

	public static void LevelEditor()
	{
		Camera levelCamera = Add<Camera>("LevelCamera", null);
		levelCamera.gameObject.tag = "MainCamera";
		levelCamera.transform.position = new Vector3(0, 0, -10);
		BelviriaObjectFollowCamera overlay = Add<BelviriaObjectFollowCamera>("OverlayCamera", null);
		overlay.gameObject.AddComponent<Camera>();
		// The overlay camera follows the level camera's position and field of view.
		overlay.target = levelCamera;
		overlay.followPosition = overlay.followFOV = true;
		Transform canvas = Go("Canvas", null).transform;

		BelviriaPlatformEditor editor = Add<BelviriaPlatformEditor>("PlatformEditor", canvas);
		editor.placeholderTile = placeholderPrefab;
		editor.levelCamera = levelCamera;
		// A 5-by-5 grid, matching the "5" labels set below.
		editor.curTotalRow = editor.curTotalColumn = 5;
		editor.playBtn = Btn("play", editor.transform, "Play");
		editor.restartBtn = Btn("restart", editor.transform, "Restart");
		editor.stopBtn = Btn("stop", editor.transform, "Stop");
		editor.rowTextLabel = Add<Text>("rows", editor.transform);
		editor.colTextLabel = Add<Text>("columns", editor.transform);
		editor.rowTextLabel.text = editor.colTextLabel.text = "5";
		Transform palette = Go("Palette", canvas).transform;
		for (int i = 0; i < 18; i++)
		{
			// Eighteen palette items: i 0 to 15 are tiles of type 0 with id i, i = 16 is Food with
			// type 1 and id 1, and i = 17 is StartPoint with type 1 and id 2.
			BelviriaLevelItem item = Add<BelviriaLevelItem>(i < 16 ? "Tile" + i : i == 16 ? "Food" : "StartPoint", palette);
			item.tileType = i < 16 ? 0 : 1;
			item.tileID = i < 16 ? i : i - 15;
			// The selection background starts hidden.
			item.selectedBG = Add<Image>("selected", item.transform, false);
			item.gameObject.AddComponent<Image>().sprite = new Sprite(item.name);
		}

		BelviriaSubmitPanel submit = Add<BelviriaSubmitPanel>("SubmitPanel", canvas, false);
		submit.levelNameInputField = Add<InputField>("levelName", submit.transform);
		submit.submitButton = Btn("submit", submit.transform, "Submit");
		Btn("cancel", submit.transform, "Cancel");
		// The returned manager is not kept here; the game objects are found by type.
		Game(canvas);
		FillScene();
	}
}
