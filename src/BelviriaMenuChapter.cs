/*
 * Shows one entry per chapter, laid out in a row. On each activation it re-reads the save to
 * unlock chapters whose prerequisite is complete, mark locked or coming-soon entries, and show
 * finished-level counts. SetHighlightedChapter stores the index that OnSelectChapter and
 * OnBuyChapterTriggered act on. Selecting an entry shows a coming-soon notice, opens the buy
 * dialog, or opens the level selection on top of this screen. Buying spends coins, unlocks the
 * chapter in the save and refreshes every entry.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// The chapter screen: one BelviriaChapterList a chapter, locked from the save, with its finished
/// levels out of all. Selecting the highlighted chapter opens its levels, or offers to buy it.
/// </summary>
public class BelviriaMenuChapter : BelviriaMenu
{
	public BelviriaChapterList[] allChapterList;
	public BelviriaCuteForagerChapterScrollSnap scrollSnap;
	public BelviriaMenuLevelSelection levelSelectionMenu;
	public BelviriaBuyChapterDialog buyChapterDialog;

	public RectTransform topPanel;
	public RectTransform chapterPanel;
	public Text chapterDescription;
	public Text totalCoinText;

	/// <summary>
	/// Index into allChapterList of the highlighted entry; it stays 0 until SetHighlightedChapter
	/// runs.
	/// </summary>
	int highlightedIndex;

	void Awake()
	{
		for(int i = 0; i < allChapterList.Length; i++)
		{
			// Entries take chapter ids by position, so the list must not be longer than
			// allChapterData.
			allChapterList[i].id = BelviriaGameData.allChapterData[i].chapterID;
			allChapterList[i].listIndex = i;
			// Entries sit 400 units apart; for example, index 2 is placed at x = 800.
			allChapterList[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(i * 400.0f, 0.0f);
		}
	}

	public override void Activate(GameObject lastActiveGO)
	{
		base.Activate(lastActiveGO);

		UpdateChapterData();
		AnimateInTopPanel();
		AnimateIn();
		RefreshCoinInfo();

		BelviriaServiceAnalytics.core.SendView("Scene_Chapter");
	}

	public override void Deactivate()
	{
		base.Deactivate();

		// When closing returns to the visible main panel, its entry animation plays again.
		if(MainMenu.core != null && MainMenu.core.mainPanel.gameObject.activeSelf)
		{
			MainMenu.core.InitAnimation();
			MainMenu.core.Animate();
		}
	}

	/// <summary>
	/// Re-reads the save. A locked chapter opens once every level of the chapter it waits on is
	/// finished.
	/// </summary>
	public void UpdateChapterData()
	{
		BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();

		for(int i = 0; i < allChapterList.Length; i++)
		{
			BelviriaChapterData chapterData = BelviriaGameData.GetChapterData(allChapterList[i].id);
			BelviriaSavePlayer.ChapterSaveData saveData = playerData.GetChapterSaveData(chapterData.chapterID);

			// A locked chapter unlocks once the chapter named by chapterToUnlock is fully
			// finished, and the save is written at once. A missing chapterToUnlock parses as 0,
			// which looks up chapter "0".
			if(saveData.locked && !chapterData.comingSoon && IsChapterFinished(chapterData.chapterToUnlock.ToString()))
			{
				playerData.UnlockChapter(chapterData.chapterID);
				playerData.SavePlayerData();
			}

			// Counts finished levels; for example, 3 of 10 shows "3/10".
			int finished = 0;
			for(int j = 0; j < saveData.levelSaveData.Length; j++)
			{
				if(saveData.levelSaveData[j].finished)
				{
					finished++;
				}
			}

			// Coming-soon chapters show as locked even when the save has them unlocked.
			allChapterList[i].SetLocked(saveData.locked || chapterData.comingSoon);
			allChapterList[i].SetFinishedText(finished + "/" + saveData.levelSaveData.Length);
		}
	}

	bool IsChapterFinished(string chapterID)
	{
		BelviriaSavePlayer.ChapterSaveData saveData = BelviriaUserData.GetSelectedPlayerData().GetChapterSaveData(chapterID);

		// A missing save or a chapter with no levels counts as unfinished, so it never unlocks
		// another chapter.
		if(saveData == null || saveData.levelSaveData.Length == 0)
		{
			return false;
		}

		for(int i = 0; i < saveData.levelSaveData.Length; i++)
		{
			if(!saveData.levelSaveData[i].finished)
			{
				return false;
			}
		}
		return true;
	}

	public void SetHighlightedChapter(int index)
	{
		highlightedIndex = index;

		BelviriaChapterData chapterData = BelviriaGameData.GetChapterData(allChapterList[index].id);
		// For example, chapter "2" shows "Chapter 2" on one line and its description below it.
		chapterDescription.text = "Chapter " + chapterData.chapterID + "\n" + chapterData.chapterDescription;
	}

	public void AnimateInTopPanel()
	{
		// The panel starts 570 units up and slides down over half a second, overshooting slightly.
		topPanel.anchoredPosition = new Vector2(0.0f, 570.0f);
		topPanel.DOAnchorPosY(0.0f, 0.5f).SetEase(Ease.OutBack);
	}

	public void AnimateIn()
	{
		chapterPanel.localScale = Vector3.zero;
		chapterPanel.DOScale(1.0f, 0.4f).SetEase(Ease.OutBack);
	}

	public void RefreshCoinInfo()
	{
		totalCoinText.text = BelviriaUserData.GetSelectedPlayerData().coins.ToString();

		totalCoinText.ConvertToMoneyFormat();
	}

	public void OnSelectChapter()
	{
		if(BelviriaResource.instance != null)
		{
			BelviriaResource.instance.PlaySelectSFX();
		}

		BelviriaChapterList chapterList = allChapterList[highlightedIndex];
		BelviriaChapterData chapterData = BelviriaGameData.GetChapterData(chapterList.id);

		// Coming soon is checked before the lock, so such chapters are never offered for sale.
		if(chapterData.comingSoon)
		{
			BelviriaDialogController.core.AddDialog(DialogType.Dialog_Ok, string.Empty, "Chapter " + chapterData.chapterID + "\nComing Soon !!");
		}
		else if(BelviriaUserData.GetSelectedPlayerData().GetChapterSaveData(chapterData.chapterID).locked)
		{
			// The dialog always opens, but its buy button shows only for purchasable chapters.
			buyChapterDialog.Activate(chapterData);
			buyChapterDialog.ShowBuyBtn(chapterData.purchasable);
		}
		else
		{
			levelSelectionMenu.SetChapterList(chapterList);
			levelSelectionMenu.Activate(gameObject);
		}
	}

	/// <summary>
	/// The buy button of the buy-chapter dialog.
	/// </summary>
	public void OnBuyChapterTriggered()
	{
		BelviriaChapterData chapterData = BelviriaGameData.GetChapterData(allChapterList[highlightedIndex].id);
		BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();

		// The dialog closes first, so both branches start with it hidden.
		buyChapterDialog.Deactivate();

		// Having exactly the price is enough, and the coins then reach 0.
		if(playerData.coins >= chapterData.price)
		{
			playerData.coins -= chapterData.price;
			playerData.UnlockChapter(chapterData.chapterID);
			playerData.SavePlayerData();

			// Refreshes the entries so the newly unlocked chapter shows at once.
			UpdateChapterData();
			MainMenu.core.RefreshAllCoinInfo();

			if(BelviriaResource.instance != null)
			{
				BelviriaResource.instance.PlaySE(BelviriaResource.instance.getCoinSfx);
			}

			BelviriaServiceAnalytics.core.Log("BuyChapter_" + chapterData.chapterID, "Chapter");
		}
		else
		{
			BelviriaDialogController.core.AddDialog(DialogType.Dialog_OkCancel, string.Empty, "You don't have enough Coins.\nBuy Coins?", 2, MainMenu.core.OnPlusCoinTriggered);
		}
	}
}
