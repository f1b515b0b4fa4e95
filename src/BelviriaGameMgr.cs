/*
 * Runs one level at a time. StartLevel clears the old level and asks the platform manager to build
 * the selected one. The generation callback starts play, and the next Update spawns the unit on
 * the first spawn point. Each swipe becomes a Move, which checks bridges, records player moves,
 * drops the tile left behind and animates the unit. On arrival, Land chooses between falling,
 * collecting food, finishing, being pushed by an arrow or warping. IsGameRunning gates input and
 * spawning, and finishing a level writes progress and coins to the save before showing the
 * game-over screen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PathologicalGames;
using DG.Tweening;

/// <summary>
/// Plays a level: a swipe moves the unit one cell; ground tiles drop when left; the unit falls
/// where there is no floor; arrows push it on, portals warp it, bridges are crossed along their
/// way only. The last food completes the level.
/// </summary>
public class BelviriaGameMgr : BelviriaMonoBehaviour
{
	/// <summary>
	/// Awake sets this, so other scripts reach this manager without holding a reference.
	/// </summary>
	public static BelviriaGameMgr core;

	public BelviriaPlatformMgr platformMgr;
	public BelviriaGameOver gameOver;
	public BelviriaCustomDialog chestRewardWindow;
	public Text chestRewardText;
	public BelviriaHelper helper;

	public Camera gameCamera;
	public Transform unitPrefab;
	public GameObject gameUI;
	public Text totalCoinText;
	public Text hintText;

	public bool IsGameRunning;
	public bool IsOnlineMode;
	public string onlineName;

	/// <summary>
	/// How far, in screen pixels, the pointer must travel between press and release to count as a
	/// swipe.
	/// </summary>
	public float minSwipeDistance = 50f;

	/// <summary>
	/// Null between levels. Update spawns a new unit while the game runs and this is null.
	/// </summary>
	BelviriaUnit unit;
	/// <summary>
	/// curRow and curCol hold the cell the unit is moving to or standing on. Move and Warp set them
	/// before the unit arrives.
	/// </summary>
	int curRow;
	int curCol;
	BelviriaPlatformTile emptyTile;
	BelviriaCharacterList chestCharacter;
	/// <summary>
	/// Holds one direction for each player swipe; arrow pushes are not recorded. Its length is the
	/// index of the next hint move, and it is sent out as a digit string by GetMovementHistoryData.
	/// </summary>
	List<int> movementHistory = new List<int>();
	/// <summary>
	/// Pickup effects spawned during this level, so DestroyLevel can despawn them together.
	/// </summary>
	List<Transform> effects = new List<Transform>();
	Vector3 swipeStart;
	SpawnPool gamePool;

	void Awake()
	{
		core = this;
	}

	void Start()
	{
		gamePool = PoolManager.Pools["Game"];
	}

	public void Activate()
	{
		gameUI.SetActive(true);
		gameCamera.gameObject.SetActive(true);
		// Marks that the menus were entered from play. The Escape handling in Update checks this
		// flag.
		BelviriaGameData.fromGameplay = true;

		RefreshCoinInfo();
		StartLevel();
	}

	void StartLevel()
	{
		// Clearing first returns the previous unit, effects and tiles to the pool before the new
		// layout is built.
		DestroyLevel();

		BelviriaLevelData level = BelviriaGameData.currentSelectedLevelData;
		gameCamera.orthographicSize = level.ortoSize;
		platformMgr.GenerateLevel(level.levelData, level.objectData, OnLevelGenerated);
	}

	void OnLevelGenerated()
	{
		// No unit exists yet. Update sees running with a null unit on the next frame and spawns
		// one.
		IsGameRunning = true;

		if(IsTutorialLevel())
		{
			helper.Show(BelviriaHelper.TUTORIAL);
		}
		else
		{
			helper.Hide();
		}
	}

	bool IsTutorialLevel()
	{
		BelviriaChapterData firstChapter = BelviriaGameData.allChapterData[0];
		// Only the first level of the first chapter, in array order, counts as the tutorial, and
		// never in online mode.
		return !IsOnlineMode && BelviriaGameData.currentSelectedChapterData.chapterID == firstChapter.chapterID && BelviriaGameData.currentSelectedLevelData.levelID == firstChapter.levelData[0].levelID;
	}

	public void DestroyLevel()
	{
		// Cancels a restart that a fall queued. Without this, leaving within that second would
		// rebuild the level anyway.
		CancelInvoke("RestartLevel");

		// DestroyLevel can run before Start has fetched the pool.
		if(gamePool == null)
		{
			gamePool = PoolManager.Pools["Game"];
		}

		foreach(Transform effect in effects)
		{
			if(gamePool.IsSpawned(effect))
			{
				gamePool.Despawn(effect);
			}
		}
		effects.Clear();

		// Stops any movement tween on the pooled unit before it goes back to the pool.
		if(unit != null && gamePool.IsSpawned(unit.transform))
		{
			unit.transform.DOKill();
			gamePool.Despawn(unit.transform);
		}
		unit = null;

		if(emptyTile != null)
		{
			emptyTile.Reset();
			gamePool.Despawn(emptyTile.transform);
			emptyTile = null;
		}

		platformMgr.DestroyLevel();
		movementHistory.Clear();
	}

	void SpawnUnit()
	{
		List<BelviriaTileObject> spawnPoints = platformMgr.GetTileObjects(BelviriaPlatformMgr.OBJECT_SPAWN_POINT);
		// With no spawn point, no unit appears. Update tries again every frame while the game
		// runs.
		if(spawnPoints.Count == 0)
		{
			return;
		}

		curRow = spawnPoints[0].tileRow;
		curCol = spawnPoints[0].tileCol;

		// Units come from a pool, so tweens, scale and parameters are cleared before the unit is
		// placed.
		unit = gamePool.Spawn(unitPrefab).GetComponent<BelviriaUnit>();
		unit.transform.DOKill();
		unit.transform.localScale = Vector3.one;
		unit.ResetParameter();
		unit.SetRenderer(BelviriaUserData.GetSelectedPlayerData().usedCharacterID);

		BelviriaPlatformTile tile = GetMoveTarget(curRow, curCol);
		Vector3 pos = tile.transform.position + tile.center.localPosition;
		// z comes from the tile's y minus 0.7. Warp uses the same rule, so the unit gets the same
		// depth wherever it is placed.
		pos.z = tile.transform.position.y - 0.7f;
		unit.transform.position = pos;
		unit.curPlacedTile = tile;
	}

	void Update()
	{
		if(IsGameRunning && unit == null)
		{
			SpawnUnit();
		}

		// An open dialog blocks all input here, Escape included.
		if(BelviriaDialogController.core.GetDialogLength() > 0)
		{
			return;
		}

		// Escape closes a shop opened over the game over.
		if(Input.GetKeyUp(KeyCode.Escape) && BelviriaGameData.fromGameplay && BelviriaMenu.activeMenus.Count > 0)
		{
			BelviriaMenu.activeMenus[BelviriaMenu.activeMenus.Count - 1].Deactivate();
		}

		if(!IsGameRunning)
		{
			return;
		}

		// A swipe is measured from press to release. For example, a delta of (80, -30) has a
		// magnitude of about 85, which passes a 50 threshold; 80 beats 30, so it moves RIGHT.
		if(Input.GetMouseButtonDown(0))
		{
			swipeStart = Input.mousePosition;
		}
		else if(Input.GetMouseButtonUp(0))
		{
			Vector3 delta = Input.mousePosition - swipeStart;
			if(delta.magnitude >= minSwipeDistance)
			{
				if(Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
				{
					Move(delta.x > 0 ? BelviriaHelper.RIGHT : BelviriaHelper.LEFT, true);
				}
				else
				{
					Move(delta.y > 0 ? BelviriaHelper.UP : BelviriaHelper.DOWN, true);
				}
			}
		}
	}

	static bool IsGroundTile(int id)
	{
		// Tiles 1 and 3 to 10 fall away once left. That includes the arrows 4 to 7 and the bridges
		// 9 and 10, while the arrows 11 to 14 stay.
		return id == 1 || (id >= 3 && id <= 10);
	}

	/// <summary>
	/// A bridge (9 vertical, 10 horizontal) is crossed only along its way.
	/// </summary>
	static bool CanCross(BelviriaPlatformTile tile, int dir)
	{
		// An empty cell does not block, so the unit can step off the grid and then fall.
		if(tile == null)
		{
			return true;
		}
		bool vertical = dir == BelviriaHelper.UP || dir == BelviriaHelper.DOWN;
		// For example, moving LEFT onto tile 9 makes vertical false, so the first term fails and
		// the move is refused. Moving UP onto 9 is allowed.
		return !(tile.tileID == 9 && !vertical) && !(tile.tileID == 10 && vertical);
	}

	/// <summary>
	/// The way an arrow tile pushes: 4/11 left, 5/12 up, 6/13 right, 7/14 down; -1 for others.
	/// </summary>
	static int GetArrowDirection(int id)
	{
		int[] arrows = { BelviriaHelper.LEFT, BelviriaHelper.UP, BelviriaHelper.RIGHT, BelviriaHelper.DOWN };
		if(id >= 4 && id <= 7)
		{
			// For example, id 13 gives arrows[2], which is RIGHT, the same as id 6.
			return arrows[id - 4];
		}
		if(id >= 11 && id <= 14)
		{
			return arrows[id - 11];
		}
		return -1;
	}

	BelviriaPlatformTile GetMoveTarget(int row, int col)
	{
		BelviriaPlatformTile tile = platformMgr.GetTile(row, col);
		if(tile != null)
		{
			return tile;
		}

		if(emptyTile == null)
		{
			// The tile-0 prefab is used with its colour cleared. This gives MoveTo a visible
			// target position off the grid, while GetTile stays null there, so Land makes the unit
			// fall.
			emptyTile = gamePool.Spawn(BelviriaResource.instance.GetPlatformTile(0).transform).GetComponent<BelviriaPlatformTile>();
			emptyTile.sprite.color = Color.clear;
		}
		emptyTile.transform.position = platformMgr.GetCellPosition(row, col);
		return emptyTile;
	}

	void Move(int dir, bool byPlayer)
	{
		// Input during a move or a fall is ignored. Arrow pushes also pass through here, after
		// Land has stopped the unit.
		if(unit == null || unit.IsMoving || unit.IsFalling)
		{
			return;
		}

		IsoDirection[] isoDirections = { IsoDirection.North, IsoDirection.East, IsoDirection.South, IsoDirection.West };
		// dir indexes the four iso directions, so it must lie in 0 to 3. The step's x changes the
		// column and its y changes the row.
		Vector3 step = BelviriaIsometricTools.VectorToIsoDirection(isoDirections[dir]);
		int row = curRow + (int)step.y;
		int col = curCol + (int)step.x;

		BelviriaPlatformTile from = platformMgr.GetTile(curRow, curCol);
		// Both the bridge being left and the bridge being entered must allow this direction.
		if(!CanCross(from, dir) || !CanCross(platformMgr.GetTile(row, col), dir))
		{
			return;
		}

		if(byPlayer)
		{
			// Recorded only after the bridge check, so blocked swipes leave no entry.
			movementHistory.Add(dir);

			if(IsTutorialLevel())
			{
				helper.Show(BelviriaHelper.TUTORIAL2);
			}
			else
			{
				helper.Hide();
			}
		}

		// The tile drops only once the move is sure, so a refused move leaves the floor intact.
		if(from != null && IsGroundTile(from.tileID))
		{
			from.DropTile();
		}

		// Set before the animation, because OnUnitMoved reads these fields to find the landing
		// tile.
		curRow = row;
		curCol = col;
		unit.SetMoveDirection(dir);
		unit.MoveTo(GetMoveTarget(row, col), OnUnitMoved);
	}

	void OnUnitMoved(BelviriaUnit movedUnit)
	{
		// Looks up the real tile. Off the grid this is null even though the unit animated onto
		// emptyTile.
		Land(platformMgr.GetTile(curRow, curCol), true);
	}

	void Land(BelviriaPlatformTile tile, bool allowWarp)
	{
		// Off the grid, tile 0 and tile 3 mean a fall. Clearing IsGameRunning stops input and
		// respawning until the restart one second later.
		if(tile == null || tile.tileID == 0 || tile.tileID == 3)
		{
			IsGameRunning = false;
			unit.Falling();
			Invoke("RestartLevel", 1.0f);
			return;
		}

		unit.curPlacedTile = tile;
		unit.StopMoving();

		BelviriaTileObject item = platformMgr.GetTileObject(curRow, curCol);
		// Food is collected before any push or warp. The last item ends the level and skips both.
		if(item != null && item.tileID == BelviriaPlatformMgr.OBJECT_ITEM)
		{
			CollectItem(item);

			if(platformMgr.GetLevelItemCount() == 0)
			{
				LevelComplete();
				return;
			}
		}

		int arrow = GetArrowDirection(tile.tileID);
		if(arrow >= 0)
		{
			// The push chains through further arrows until a plain tile or a fall. It is not added
			// to the history, and an arrow blocked by a bridge just leaves the unit there.
			Move(arrow, false);
		}
		else if(tile.tileID == BelviriaPlatformMgr.TILE_PORTAL && allowWarp)
		{
			// Arriving by warp passes false, so the unit does not bounce straight back through the
			// destination portal.
			Warp(tile);
		}
	}

	void Warp(BelviriaPlatformTile portal)
	{
		// The first portal other than the one entered is the destination. With only one portal,
		// nothing happens.
		foreach(BelviriaPlatformTile other in platformMgr.GetTiles(BelviriaPlatformMgr.TILE_PORTAL))
		{
			if(other != portal)
			{
				portal.DropTile();

				curRow = other.tileRow;
				curCol = other.tileCol;
				Vector3 pos = other.transform.position + other.center.localPosition;
				pos.z = other.transform.position.y - 0.7f;
				unit.transform.position = pos;

				if(BelviriaResource.instance != null)
				{
					BelviriaResource.instance.PlaySE(BelviriaResource.instance.teleportSfx);
				}

				// Landing at the destination can still collect food, trigger an arrow or make the
				// unit fall.
				Land(other, false);
				return;
			}
		}
	}

	void CollectItem(BelviriaTileObject item)
	{
		// The effect is listed so DestroyLevel can despawn it later.
		Transform effect = gamePool.Spawn(BelviriaResource.instance.pickupEffect, item.transform.position, Quaternion.identity);
		effects.Add(effect);

		platformMgr.DespawnObject(item);

		if(BelviriaResource.instance != null)
		{
			BelviriaResource.instance.PlaySE(BelviriaResource.instance.getItemSFX);
		}
	}

	void RestartLevel()
	{
		// During an editor test play, the editor handles the restart itself.
		if(BelviriaPlatformEditor.core != null && BelviriaPlatformEditor.core.IsPlayingMode)
		{
			BelviriaPlatformEditor.core.OnRestartTriggered();
		}
		else
		{
			StartLevel();
		}
	}

	void LevelComplete()
	{
		IsGameRunning = false;
		helper.Hide();

		if(BelviriaResource.instance != null)
		{
			BelviriaResource.instance.PlaySE(BelviriaResource.instance.fanfareSFX);
		}

		// Test plays show the submit window and change no save data.
		if(BelviriaPlatformEditor.core != null && BelviriaPlatformEditor.core.IsPlayingMode)
		{
			BelviriaPlatformEditor.core.ShowSubmitWindow();
			return;
		}

		if(IsOnlineMode)
		{
			// Online levels give no progress or coins. A reward of -1 means no coins, the same as
			// a replay below.
			gameOver.Activate(0, 0, false, false, true, onlineName);
			gameOver.GetCoinReward(-1);
			return;
		}

		BelviriaChapterData chapter = BelviriaGameData.currentSelectedChapterData;
		BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();
		BelviriaSavePlayer.ChapterSaveData saveData = playerData.GetChapterSaveData(chapter.chapterID);

		// The same position is used in levelSaveData, so the save must list the levels in the same
		// order as levelData.
		int levelIndex = System.Array.FindIndex(chapter.levelData, l => l.levelID == BelviriaGameData.currentSelectedLevelData.levelID);
		// Read before the level is marked finished, so a replay gets false.
		bool firstFinish = !saveData.levelSaveData[levelIndex].finished;
		bool finalLevel = levelIndex == chapter.levelData.Length - 1;

		saveData.levelSaveData[levelIndex].finished = true;

		if(!finalLevel)
		{
			saveData.levelSaveData[levelIndex + 1].locked = false;
		}
		else if(System.Array.TrueForAll(saveData.levelSaveData, l => l.finished))
		{
			foreach(BelviriaChapterData waiting in BelviriaGameData.allChapterData)
			{
				if(waiting.chapterToUnlock.ToString() == chapter.chapterID && !waiting.comingSoon)
				{
					playerData.UnlockChapter(waiting.chapterID);
				}
			}
		}

		// Coins are given only the first time, for example 20. Replays pass -1.
		int reward = -1;
		if(firstFinish)
		{
			reward = BelviriaGameData.LEVEL_COMPLETE_COIN_REWARD;
			playerData.coins += reward;
		}
		playerData.SavePlayerData();

		// The last chapter in array order that is not coming soon counts as the final chapter.
		BelviriaChapterData lastChapter = System.Array.FindLast(BelviriaGameData.allChapterData, c => !c.comingSoon);
		// Chapter and level ids are parsed as integers here, so they must be numeric.
		gameOver.Activate(int.Parse(chapter.chapterID), int.Parse(BelviriaGameData.currentSelectedLevelData.levelID), chapter.chapterID == lastChapter.chapterID, finalLevel);
		gameOver.GetCoinReward(reward);

		MainMenu.core.RefreshAllCoinInfo();

		BelviriaServiceAnalytics.core.Log("LevelComplete_" + chapter.chapterID + "_" + BelviriaGameData.currentSelectedLevelData.levelID, "Gameplay");
	}

	public string GetMovementHistoryData()
	{
		// Joins the recorded directions, so a history of 0, 3, 1 becomes "031".
		return string.Concat(movementHistory);
	}

	public void RefreshCoinInfo()
	{
		BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();

		totalCoinText.text = playerData.coins.ToString();
		totalCoinText.ConvertToMoneyFormat();
		hintText.text = playerData.hints.ToString();
	}

	public void OnRestartTriggered()
	{
		if(BelviriaResource.instance != null)
		{
			BelviriaResource.instance.PlaySelectSFX();
		}
		StartLevel();
	}

	public void OnRetryTriggered()
	{
		gameOver.Deactivate();
		OnRestartTriggered();
	}

	public void OnNextLevelTriggered()
	{
		if(IsOnlineMode)
		{
			OnBackTriggered();
			return;
		}

		BelviriaLevelData[] levels = BelviriaGameData.currentSelectedChapterData.levelData;
		// If the level is not found, FindIndex gives -1, so next becomes 0.
		int next = System.Array.FindIndex(levels, l => l.levelID == BelviriaGameData.currentSelectedLevelData.levelID) + 1;

		// Past the last level of the chapter, the player returns to the menus.
		if(next >= levels.Length)
		{
			OnBackTriggered();
			return;
		}

		gameOver.Deactivate();
		BelviriaGameData.currentSelectedLevelData = levels[next];
		OnRestartTriggered();
	}

	/// <summary>
	/// Leaves the level for the menus: the level list, or the main menu after an online level.
	/// </summary>
	public void OnBackTriggered()
	{
		if(BelviriaResource.instance != null)
		{
			BelviriaResource.instance.PlaySelectSFX();
			BelviriaResource.instance.FadeOutGameBGM();
		}

		IsGameRunning = false;
		DestroyLevel();
		gameOver.Deactivate();
		helper.Hide();
		gameUI.SetActive(false);
		gameCamera.gameObject.SetActive(false);

		MainMenu.core.Activate();
		// Online mode is cleared only after the menu has been activated.
		IsOnlineMode = false;
	}

	/// <summary>
	/// Shows the next move of the level's hint, for one of the player's hints.
	/// </summary>
	public void OnHintTriggered()
	{
		BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();
		string hint = BelviriaGameData.currentSelectedLevelData.hint;

		// The hint is a string of direction digits. Once the player has made as many moves as it
		// has digits, no hint is shown and none is spent.
		if(!IsGameRunning || movementHistory.Count >= hint.Length)
		{
			return;
		}

		if(playerData.hints <= 0)
		{
			BelviriaDialogController.core.AddDialog(DialogType.Dialog_OkCancel, string.Empty, "You don't have any Hints left.\nBuy Hints?", 2, MainMenu.core.OnPlusCoinTriggered);
			return;
		}

		playerData.hints--;
		playerData.SavePlayerData();
		RefreshCoinInfo();

		// The next digit after the moves made so far becomes a direction. For example, with hint
		// "0312" and two moves made, '1' - '0' gives 1.
		helper.Show(hint[movementHistory.Count] - '0');

		BelviriaServiceAnalytics.core.Log("UseHint", "Gameplay");
	}

	public void OnFreeCoinTriggered()
	{
		// Coins are given only while the bonus timer is not counting, that is, when timeElapsed is
		// 0 or less.
		if(BelviriaCoinBonusTimer.core.timeElapsed > 0)
		{
			return;
		}

		BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();
		playerData.coins += BelviriaGameData.FREE_COINS_BONUS;
		playerData.SavePlayerData();

		BelviriaCoinBonusTimer.core.StartTimer();
		MainMenu.core.RefreshAllCoinInfo();

		if(BelviriaResource.instance != null)
		{
			BelviriaResource.instance.PlaySE(BelviriaResource.instance.getCoinSfx);
		}

		BelviriaServiceAnalytics.core.Log("FreeCoins", "Gameplay");
	}

	/// <summary>
	/// Takes WIN_CHARACTER_PRICE coins for a random character not yet owned.
	/// </summary>
	public void OnFreeCharacterTriggered()
	{
		BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();

		// Below 500 coins, nothing happens and no message is shown.
		if(playerData.coins < BelviriaGameData.WIN_CHARACTER_PRICE)
		{
			return;
		}

		List<string> notOwned = new List<string>();
		foreach(BelviriaSavePlayer.CharacterSaveData character in playerData.characterDatas)
		{
			if(!character.owned)
			{
				notOwned.Add(character.id);
			}
		}

		if(notOwned.Count == 0)
		{
			BelviriaDialogController.core.AddDialog(DialogType.Dialog_Ok, string.Empty, "You already have all the Characters");
			return;
		}

		// The integer Random.Range excludes its upper bound, so any unowned character can be
		// picked.
		string id = notOwned[Random.Range(0, notOwned.Count)];
		playerData.coins -= BelviriaGameData.WIN_CHARACTER_PRICE;
		playerData.GetNewCharacter(id);
		playerData.SavePlayerData();

		MainMenu.core.RefreshAllCoinInfo();

		chestRewardWindow.Activate();
		chestCharacter = MainMenu.core.shopMenu.InstantiateCharacterListObject(id, chestRewardWindow.rootPanel);
		// The name comes from GetUnitData. An id missing from allUnitData gives a null name.
		chestRewardText.text = "You got " + BelviriaGameData.GetUnitData(id).unitName + " !!";

		if(BelviriaResource.instance != null)
		{
			BelviriaResource.instance.PlaySE(BelviriaResource.instance.rouletteItemSfx);
		}

		BelviriaServiceAnalytics.core.Log("WinCharacter_" + id, "Character");

		// Sends the new ownership list to the server when a connector exists.
		if(BelviriaMysqlConnector.core != null)
		{
			BelviriaMysqlConnector.core.PostDataToServer();
		}
	}

	public void OnCloseChestTriggered()
	{
		// The character shown in the chest is created each time, so it is destroyed on every
		// close.
		if(chestCharacter != null)
		{
			Destroy(chestCharacter.gameObject);
		}
		chestRewardWindow.Deactivate();
	}
}
