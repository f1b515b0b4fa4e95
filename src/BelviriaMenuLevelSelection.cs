/*
 * Builds one chapter's level grid each time the menu opens and tears it down when it closes.
 * SetChapterList must run before Activate, which spawns one pooled entry per level, applies the
 * locked and finished flags from the selected player's save, and pops the entries in with
 * staggered scale tweens. SelectLevel stores the chosen chapter and level in static game data,
 * starts the game and clears the menu stacks. Deactivate returns every entry to the pool.
 */
using PathologicalGames;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BelviriaMenuLevelSelection : BelviriaMenu 
{
	public Transform levelSelectionTF;
	
	public Text chapterName;
	
	BelviriaChapterList currentChapterList;
	BelviriaChapterData currentChapterData;

	public BelviriaStageLevelList[] allLevelList;
	public Transform levelContainer;
	
	SpawnPool uiPool;
	
	public Text totalCoinText;

	public BelviriaMenuChapter menuChapter;
	public BelviriaSubOptions subOption;

	bool animateChapterOnDeactivate = true;
	
	public void SetChapterList(BelviriaChapterList chapterList)
	{
		this.currentChapterList = chapterList;
		this.currentChapterData = BelviriaGameData.GetChapterData(chapterList.id);
	}
	
	public override void Activate (GameObject lastActiveGO)
	{
		base.Activate(lastActiveGO);
		
		// load the UI pool
		
		if(uiPool == null)		uiPool = PoolManager.Pools[ "UI" ];
		
		if(currentChapterList != null && !string.IsNullOrEmpty(currentChapterData.chapterID))
		{
			BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();
			BelviriaSavePlayer.ChapterSaveData chapterData = playerData.GetChapterSaveData(currentChapterData.chapterID);
			
			chapterName.text = "Chapter " + currentChapterData.chapterID;
			
			int length = currentChapterData.levelData.Length;
			
			allLevelList = new BelviriaStageLevelList[length];
			
			for (int i = 0; i < length; i++) {
				
				BelviriaStageLevelList level = uiPool.Spawn(levelSelectionTF).GetComponent<BelviriaStageLevelList>();
				
				level.transform.SetParent(levelContainer, false);
				
				level.SetMenuSelection(this);
				level.SetLevelData(currentChapterData.levelData[i]);
				
				// from save data
				
				level.SetLocked(chapterData.levelSaveData[i].locked);
				// Save data is indexed in step with levelData, so the chapter's save must hold at
				// least as many level entries as the chapter has levels.
				level.SetFinished(chapterData.levelSaveData[i].finished);
				
				level.transform.localScale = Vector3.zero;
				// Each entry grows from scale zero to 1 over 0.4 s, starting 0.05 s after the
				// previous one. The tenth entry starts at 0.45 s.
				level.transform.DOScale(1.0f, 0.4f).SetDelay(i * 0.05f).SetEase(Ease.OutBack);
				
				allLevelList[i] = level;
			}
		}

		BelviriaMenuBottom.core.AnimateIn(true, false, true);

		animateChapterOnDeactivate = true;
		
		RefreshCoinInfo();
	}

	public void RefreshCoinInfo()
	{
		totalCoinText.text = BelviriaUserData.GetSelectedPlayerData().coins.ToString();
		
		totalCoinText.ConvertToMoneyFormat();
	}
	
	private void DespawnAllLevelList()
	{
		for (int i = 0, length = allLevelList.Length; i < length; i++) {
			
			BelviriaStageLevelList levelList = allLevelList[i];
			
			if(levelList != null)
			{
				// Kills the pop-in tween first so a still-running scale tween does not keep acting
				// on an entry that is back in the pool.
				DOTween.Kill(levelList.transform);

				if(uiPool.IsSpawned(levelList.transform))
				{
					uiPool.Despawn(levelList.transform);
				}
				
				allLevelList[i] = null;
			}
		}
	}
	
	public void SelectLevel(string levelID)
	{
		BelviriaLevelData levelData = currentChapterData.GetLevelData(levelID);
		
		if(!string.IsNullOrEmpty(levelData.levelID))
		{
			BelviriaGameData.currentSelectedChapterData = this.currentChapterData;
			BelviriaGameData.currentSelectedLevelData = levelData;
			
			if(MainMenu.core != null)
			{
				MainMenu.core.OnStartGame();
				
				// Stops Deactivate from animating the chapter menu back in while the game is
				// starting.
				animateChapterOnDeactivate = false;
			}

			if(BelviriaResource.instance != null)
			{
				BelviriaResource.instance.PlaySelectSFX();				
			}

			BelviriaMenu.lastDeactivateGO.Clear();
			
			this.Deactivate();
			
			BelviriaMenu.activeMenus.Clear();
		}
	}
	
	public override void Deactivate ()
	{
		base.Deactivate ();

		DespawnAllLevelList();

		BelviriaMenuBottom.core.AnimateOut(true, false, true);
		
		if(animateChapterOnDeactivate)
		{
			menuChapter.AnimateInTopPanel();
			menuChapter.AnimateIn();
		}
		
		if(subOption.IsShowing)
		{
			subOption.HideMenus();
		}
	}
	
	protected override void DeactivateComplete ()
	{
		base.DeactivateComplete ();
	}
}
