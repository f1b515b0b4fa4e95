/*
 * Runs the character shop: a horizontal strip of character entries and a panel showing the
 * highlighted character's name, description and a buy, use or in-use state. Awake lays out the
 * entries by their position in the game's unit data. SetHighlightedCharacter takes an entry index
 * and refreshes the panel. Buying spends coins after a confirm dialog and then offers to equip the
 * character. Restore fetches ownership from the server through a one-shot event handler and
 * unlocks the owned characters in the save.
 */
using System;
using UnityEngine;
using PathologicalGames;
using DG.Tweening;
using UnityEngine.UI;

public class BelviriaMenuShop : BelviriaMenu {

	public Transform contentTransform;
	
	public RectTransform restoreBtn;

	public BelviriaButton buyBtn;
	public BelviriaButton useBtn;
	
	public Text characterName, characterDescription, selectedText;
	
	public CanvasGroup textCanvas;
	
	public RectTransform midPanel, bottomPanel;
	
	public BelviriaCharacterList[] allCharacterList;

	BelviriaCharacterList selectedCharacterList;

	public BelviriaCuteForagerShopScrollSnap scrollSnap;
	
	public Text totalCoinText;
	
	void Awake()
	{
		InitCharacterShopListPosition();
	}

	public void InitCharacterShopListPosition()
	{
		// Entries are spaced 250 units apart by their index in allUnitData, not allCharacterList,
		// so the third unit's entry sits at x 500. A unit with no entry still takes a slot,
		// leaving a gap.
		float offset = 250.0f;

		for (int i = 0, length = BelviriaGameData.allUnitData.Length; i < length; i++) {

			BelviriaCharacterList charList = GetCharacterList(BelviriaGameData.allUnitData[i].unitID);

			if(charList != null)
			{
				// listIndex holds the unit-data index, which RestoreComplete passes back into
				// SetHighlightedCharacter to index allCharacterList. Both arrays are therefore
				// expected to share one order.
				charList.listIndex = i;

				charList.GetComponent<RectTransform>().anchoredPosition = new Vector2(i * offset, 0.0f);
			}
		}
	}

	public BelviriaCharacterList GetCharacterList(string id)
	{
		for (int i = 0, length = allCharacterList.Length; i < length; i++) {
			
			if(allCharacterList[i].id == id)
			{
				return allCharacterList[i];
			}
		}

		return null;
	}
	
	public void OnRestore()
	{
		if(BelviriaResource.instance != null)
		{
			BelviriaResource.instance.PlaySelectSFX();
		}
		
		BelviriaDialogController.core.AddDialog(DialogType.Dialog_OkCancel, string.Empty, "This should be used when you lost your game data.\n\nRestore Characters?", 2, RestoreConfirmOK);

		BelviriaServiceAnalytics.core.Log ("OnClick_Restore", "-");
	}
	
	void RestoreConfirmOK()
	{
		if(BelviriaMysqlConnector.core != null)
		{
			// Subscribes before starting the request, and RestoreComplete unsubscribes itself, so
			// each confirmation handles exactly one reply. Without a connector nothing is
			// requested and no result dialog follows.
			BelviriaMysqlConnector.core.OnGetCharacterDataFinish += RestoreComplete;
			
			BelviriaMysqlConnector.core.GetDataFromServer();
		}

		BelviriaServiceAnalytics.core.Log ("OnRestoringData", "-");
	}
	
	void RestoreComplete(BelviriaXML xmlDoc)
	{
		BelviriaDialogController.core.RemoveAllDialog();
		
		BelviriaMysqlConnector.core.OnGetCharacterDataFinish -= RestoreComplete;
		
		if(xmlDoc != null)
		{
			// Only the first Data node is read, and an error attribute of "0" means success.
			BelviriaXMLNode dataNode = new BelviriaXMLNode(xmlDoc.SelectNodes("Data")[0]);
			
			if(dataNode != null)
			{
				string error = dataNode.GetAttributes("error");
				
				if(error == "0")
				{
					// get data from server
					
					BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();

					// get character data
					
					string dataString = dataNode.GetAttributes("charData");

					// An empty charData leaves the save untouched, yet the completion dialog is
					// still shown.
					if(!string.IsNullOrEmpty(dataString))
					{
						// premium data
						
						bool premium = int.Parse(dataNode.GetAttributes("premiumUser")) == 1 ? true : false;
						
						playerData.premiumUser = premium;

						// normal char data
						
						string[] dataSplit = dataString.Split(new char[] { ',' });
						
						int length = dataSplit.Length;
						
						if(length > 0)
						{
							for (int i = 0; i < length; i++) {
								
								string[] _split = dataSplit[i].Split(new char[] { ':' });
								
								string id = _split[0];
								
								bool owned = int.Parse(_split[1]) == 1 ? true : false;
								
								if(owned)
								{
									playerData.GetNewCharacter(id);
								}
							}
						}
						
						playerData.SavePlayerData();
					}
					
					BelviriaDialogController.core.AddDialog(DialogType.Dialog_Ok, string.Empty, "Restore Characters Completed");
					
					// Passing false keeps the strip from scrolling to the equipped character, so
					// the current highlight is kept and refreshed below instead.
					UpdateAllCharacterList(false);
					
					// select current highlighted character
					
					if(selectedCharacterList != null)
					{
						SetHighlightedCharacter(selectedCharacterList.listIndex);
					}
				}
				else
				{
					if(BelviriaGameData.showLogs)
					{
						Debug.Log("ProcessingSyncOut ERROR");
					}
				}
			}
		}
		else
		{
			BelviriaDialogController.core.AddDialog(DialogType.Dialog_Ok, string.Empty, "Restore Characters Failed.\nPlease check your internet connection.");
		}
		
		if(BelviriaResource.instance != null)
		{
			BelviriaResource.instance.PlaySelectSFX();
		}
	}

	public override void Activate (GameObject lastActivateGO)
	{
		base.Activate (lastActivateGO);
		
		midPanel.anchoredPosition = new Vector2(0.0f, -805.0f);
		midPanel.DOAnchorPosY(0, 0.3f);
		
		bottomPanel.anchoredPosition = new Vector2(0.0f, -460.0f);
		bottomPanel.DOAnchorPosY(0, 0.5f);

		restoreBtn.anchoredPosition = new Vector2(105.0f, -160.0f);
		// Slides from x 105 to -105 while the panels rise from below. Deactivate tweens back to
		// these same offsets.
		restoreBtn.DOAnchorPosX(-105, 0.5f);

		textCanvas.alpha = 0.0f;
		textCanvas.DOFade(1.0f, 0.5f);

		UpdateAllCharacterList();
		
		RefreshCoinInfo();
		
		BelviriaServiceAnalytics.core.SendView("Scene_ShopCharacter");
	}
	
	public void UpdateAllCharacterList(bool selectUsedCharID = true)
	{
		BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();
		
		for (int i = 0, length = allCharacterList.Length; i < length; i++) {
			
			// Price and ownership are read by position, so entry i takes allUnitData[i] and
			// characterDatas[i] and all three arrays must share one order.
			allCharacterList[i].SetPrice(BelviriaGameData.allUnitData[i].price);
			allCharacterList[i].SetLocked(!playerData.characterDatas[i].owned);
		}
		
		if(selectUsedCharID)
		{
			SelectUsedCharacter(playerData.usedCharacterID);
		}
	}
	
	public void SelectUsedCharacter(string usedCharacter)
	{
		for (int i = 0, length = allCharacterList.Length; i < length; i++) {
			
			// There is no break, so if several entries share the id, the last one decides where
			// the strip scrolls.
			if(allCharacterList[i].id == usedCharacter)
			{
				scrollSnap.ScrollContent(allCharacterList[i].GetComponent<RectTransform>());
			}
		}
	}
	
	public void RefreshCoinInfo()
	{
		totalCoinText.text = BelviriaUserData.GetSelectedPlayerData().coins.ToString();

		totalCoinText.ConvertToMoneyFormat();
	}
	
	public override void Deactivate ()
	{
		// The background is re-enabled before base.Deactivate runs, and DeactivateLastGO disables
		// it again.
		BelviriaBackgroundSwitcher.core.EnableCurrentActiveBG();
		
		base.Deactivate();
		
		midPanel.DOAnchorPosY(-805.0f, 0.25f);
		bottomPanel.DOAnchorPosY(-460.0f, 0.25f);		
		restoreBtn.DOAnchorPosX(105.0f, 0.2f);
		textCanvas.DOFade(0.0f, 0.2f);
	}
	
	protected override void DeactivateLastGO ()
	{
		base.DeactivateLastGO ();
		
		BelviriaBackgroundSwitcher.core.DisableCurrentActiveBG();
	}

	public void SetHighlightedCharacter(int index)
	{
		selectedCharacterList = allCharacterList[index];
		
		BelviriaUnitData unitData = BelviriaGameData.GetUnitData(selectedCharacterList.id);
		
		// When the unit lookup returns an empty unitID the texts and buttons keep their previous
		// state.
		if(!string.IsNullOrEmpty(unitData.unitID))
		{
			characterName.text = unitData.unitName;
			
			characterDescription.text = unitData.unitDescription;

			buyBtn.SetText(selectedCharacterList.price.ToString());

			buyBtn.text.ConvertToMoneyFormat();
			
			UpdateCharacterButtonInfo();
		}
	}

	public void OnUseCharacter()
	{
		if(BelviriaResource.instance != null)
		{
			BelviriaResource.instance.PlaySelectSFX();
		}

		SelectCurrentHighlightedCharacter();
	}
	
	void SelectCurrentHighlightedCharacter()
	{
		if(selectedCharacterList != null)
		{
			BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();
			
			// Equipping is refused without a message for a character the save does not mark as
			// owned.
			if(playerData.GetCharacterData(selectedCharacterList.id).owned)
			{
				playerData.SetSelectedCharacter(selectedCharacterList.id);
				UpdateCharacterButtonInfo();
				playerData.SavePlayerData();

				BelviriaServiceAnalytics.core.Log ("UseCharacter_" + selectedCharacterList.id, "Character");
			}
		}
	}
	
	private void UpdateCharacterButtonInfo()
	{
		if(selectedCharacterList != null)
		{
			BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();
			
			// if the highlighted character is the one in use
			if(selectedCharacterList.id == playerData.usedCharacterID)
			{
				selectedText.gameObject.SetActive(true);
				buyBtn.gameObject.SetActive(false);
				useBtn.gameObject.SetActive(false);
			}
			// if selected character is owned, then show the used character button
			else if(playerData.GetCharacterData(selectedCharacterList.id).owned)
			{
				selectedText.gameObject.SetActive(false);
				buyBtn.gameObject.SetActive(false);
				useBtn.gameObject.SetActive(true);
			}
			// else show the buy button
			else
			{
				selectedText.gameObject.SetActive(false);
				buyBtn.gameObject.SetActive(true);
				useBtn.gameObject.SetActive(false);
			}
		}
	}
	
	public void OnBuyCharacter()
	{
		if(BelviriaResource.instance != null)
		{
			BelviriaResource.instance.PlaySelectSFX();
		}

		if(selectedCharacterList != null)
		{
			BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();
			
			// This check only picks which dialog to show; BuyComplete checks the balance again
			// before anything is spent.
			if(playerData.coins >= selectedCharacterList.price)
			{
				BelviriaDialogController.core.AddDialog(DialogType.Dialog_OkCancel, string.Empty, "Buy this character for " + selectedCharacterList.price + "?", 2, BuyComplete);
			}
			else
			{
				// Confirming this dialog hands over to the main menu's coin purchase flow.
				BelviriaDialogController.core.AddDialog(DialogType.Dialog_OkCancel, string.Empty, "You don't have enough Coins.\nBuy Coins?", 2, MainMenu.core.OnPlusCoinTriggered);
			}
		}
	}
	
	void BuyComplete()
	{
		BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();
		
		if(playerData.coins >= selectedCharacterList.price)
		{
			// Ownership is granted and coins deducted before one save. For example, 500 coins with
			// a price of 300 leaves 200.
			playerData.GetNewCharacter(selectedCharacterList.id);
			
			playerData.coins -= selectedCharacterList.price;
			
			playerData.totalBuyCharacter ++;
			
			playerData.SavePlayerData();
			
			selectedCharacterList.SetLocked(false);
			
			UpdateCharacterButtonInfo();
			
			MainMenu.core.RefreshAllCoinInfo();

			if(BelviriaResource.instance != null)
			{
				BelviriaResource.instance.PlaySE(BelviriaResource.instance.getCoinSfx);
			}
			
			// Equips only on confirmation, and SelectCurrentHighlightedCharacter checks ownership
			// again before saving.
			BelviriaDialogController.core.AddDialog(DialogType.Dialog_OkCancel, string.Empty, "Do you want to use this Character?", 2, SelectCurrentHighlightedCharacter);

			BelviriaServiceAnalytics.core.Log ("BuyCharacter_" + selectedCharacterList.id, "Character");

			if(BelviriaMysqlConnector.core != null)
			{
				BelviriaMysqlConnector.core.PostDataToServer();
			}
		}
	}
	
	/// <summary>
	/// Makes a standalone copy of the entry with the given id: background hidden, shown unlocked,
	/// parented under parent at its origin and at unit scale. Returns null when no entry matches,
	/// and the caller owns the copy.
	/// </summary>
	public BelviriaCharacterList InstantiateCharacterListObject(string id, Transform parent)
	{
		for (int i = 0, length = allCharacterList.Length; i < length; i++) {
			
			if(allCharacterList[i].id == id)
			{
				BelviriaCharacterList charList = GameObject.Instantiate(allCharacterList[i]);
				
				if(charList == null)	return null;

				charList.bgImage.gameObject.SetActive(false);
				
				charList.SetLocked(false);

				charList.transform.SetParent(parent, false);
				charList.transform.localPosition = Vector3.zero;
				charList.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
				charList.transform.localScale = Vector3.one;

				return charList;
			}
		}

		return null;
	}
}
