/*
 * Runs the premium shop menu, which sells coin and hint packs through in-app billing. Init
 * registers the eight SKUs with the billing service once, shows a loading dialog and arms a
 * 15-second timeout, then activates billing. BillingConnected cancels the timeout, shows prices
 * and force-consumes any product still owned. A purchase runs SelectIAPItem, then PurchaseResult,
 * then ConsumeResult, then PurchaseSuccess, sharing selectedInAppList and the static
 * freezeEscapeBtn flag along the way. FixedUpdate keeps the watch-ads button's interactable state
 * in step with rewarded-video availability.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class BelviriaMenuIA : BelviriaMenu
{
	public ScrollRect iapScrollRect;
	/// <summary>
	/// Filled in the same order as itemIds and itemRewards, because Init indexes all three with the
	/// same i. It must therefore hold at least as many entries as itemIds.
	/// </summary>
	public BelviriaInAppPurchaseList[] allPurchaseList;
	public Button watchAdsBtn;
	
	/// <summary>
	/// Set by SelectIAPItem and read by PurchaseSuccess to decide what to credit. It is not cleared
	/// after a purchase finishes.
	/// </summary>
	private BelviriaInAppPurchaseList selectedInAppList;
	
	public Text totalCoinText;
	
	/// <summary>
	/// Keeps Init from adding the SKUs to the billing service or re-pairing the rewards on later
	/// calls.
	/// </summary>
	private bool IsProductAdded = false;
	
	/// <summary>
	/// Checked on Deactivate so the shared background is restored only when the character shop is
	/// not open.
	/// </summary>
	public BelviriaMenuShop menuShop;
	
	// item id
	string[] itemIds = new string[] { "com.dradatec.cuteforager.typea",
	                                  "com.dradatec.cuteforager.typeb",
	                                  "com.dradatec.cuteforager.typec",
	                                  "com.dradatec.cuteforager.typed",
	                                  "com.dradatec.cuteforager.hinta",
	                                  "com.dradatec.cuteforager.hintb",
	                                  "com.dradatec.cuteforager.hintc",
	                                  "com.dradatec.cuteforager.hintd"
	                                };
	
	// item rewards
	int[] itemRewards = new int[] { 12000, 25000, 60000, 145000, 3, 7, 16, 37 };
	
	public override void Init ()
	{
		base.Init();

		// Just In Case...

		BelviriaDialogController.core.AddDialog(DialogType.Dialog_Loading, string.Empty, "Please Wait\nConnecting to the Store...");
		// Fallback in case the billing callback never arrives, and BillingConnected cancels it. If
		// it fires, the loading dialog is replaced by an error and IsInited is cleared.
		Invoke("ConnectionFailed", 15.0f);

		// Initiate Product
		
		if(!IsProductAdded)
		{
			IsProductAdded = true;
			
			// Pairs each SKU with its reward by index. For example, entry 4 gets the fifth ID and
			// reward 3, which PurchaseSuccess later adds to coins or hints depending on the
			// entry's postfix.
			for (int i = 0, length = itemIds.Length; i < length; i++) {
				
				allPurchaseList[i].id = itemIds[i];
				allPurchaseList[i].SetReward(itemRewards[i]);
				
				BelviriaServiceBilling.core.AddProduct(itemIds[i]);
			}
			
		}

		// Initialize The Billing

		BelviriaServiceBilling.core.Activate(BillingConnected);
	}
	
	/// <summary>
	/// Linear search by id that returns null when no entry carries the SKU. RefreshProduct relies
	/// on that null to skip inventory products the menu does not list.
	/// </summary>
	private BelviriaInAppPurchaseList GetPurchaseListBySKU(string sku)
	{
		for (int i = 0, length = allPurchaseList.Length; i < length; i++) {
			
			if(allPurchaseList[i].id == sku)
			{
				return allPurchaseList[i];
			}
		}
		
		return null;
	}
	
	public override void Activate (GameObject lastActivateGO)
	{
		// On the first activation the items are hidden until RefreshProduct reveals those the
		// store returned. Later activations replay the slide-in of both the button and the items
		// instead.
		if(!this.IsInited)
		{
			AnimateWatchAdsButton();
			HideProduct();
		}
		else
		{
			AnimateAllItem();
		}
		
		base.Activate(lastActivateGO);
		
		// A normalized y of 1 is the top edge of a ScrollRect, so the list always reopens scrolled
		// to the top.
		iapScrollRect.normalizedPosition = new Vector2(0.0f, 1.0f);
		
		RefreshCoinInfo();
		
		BelviriaServiceAnalytics.core.SendView("Scene_ShopPremium");
	}
	
	public void RefreshCoinInfo()
	{
		totalCoinText.text = BelviriaUserData.GetSelectedPlayerData().coins.ToString();
		
		totalCoinText.ConvertToMoneyFormat();
	}
	
	private void AnimateAllItem()
	{
		AnimateWatchAdsButton();
		AnimateIAPItem();
	}
	
	private void AnimateIAPItem()
	{
		for (int i = 0, length = allPurchaseList.Length; i < length; i++) {
			
			RectTransform rt = allPurchaseList[i].GetComponent<RectTransform>();
			
			Vector2 pos = rt.anchoredPosition;
			pos.x = 590.0f;
			rt.anchoredPosition = pos;
			
			// Each item slides from x 590 to 0 over 0.5 s, staggered by 0.1 s per index. Item 0
			// starts after 0.1 s and item 3 after 0.4 s, so the ads button, which has no delay,
			// arrives first.
			rt.DOAnchorPosX(0.0f, 0.5f).SetEase(Ease.OutBack).SetDelay((i+1) * 0.1f);
		}
	}
	
	private void AnimateWatchAdsButton()
	{
		RectTransform rt = watchAdsBtn.GetComponent<RectTransform>();
		
		Vector2 pos = rt.anchoredPosition;
		pos.x = 590.0f;
		rt.anchoredPosition = pos;
		
		rt.DOAnchorPosX(0.0f, 0.5f).SetEase(Ease.OutBack);
	}
	
	public override void Deactivate ()
	{
		base.Deactivate ();
		
		// The background is shared with the character shop. It is re-enabled here only when that
		// shop is closed, and DeactivateLastGO disables it again.
		if(!menuShop.gameObject.activeSelf)
		{
			BelviriaBackgroundSwitcher.core.EnableCurrentActiveBG();
		}
		
		RectTransform rt = watchAdsBtn.GetComponent<RectTransform>();
		
		rt.DOAnchorPosX(-590.0f, 0.12f);
		
		for (int i = 0, length = allPurchaseList.Length; i < length; i++) {

			RectTransform rtitem = allPurchaseList[i].GetComponent<RectTransform>();

			// Items never revealed by RefreshProduct are left untouched.
			if(rtitem.gameObject.activeSelf)
			{
				rtitem.DOAnchorPosX(-590.0f, 0.12f);
			}
		}
	}

	protected override void DeactivateLastGO ()
	{
		base.DeactivateLastGO ();

		BelviriaBackgroundSwitcher.core.DisableCurrentActiveBG();
	}
	
	private void RemoveAllDialog()
	{
		BelviriaDialogController.core.RemoveAllDialog();
	}
	
	void BillingConnected(BillingResult result)
	{
		// The timer is cancelled on both outcomes, so the failure branch below and the timer
		// cannot both raise the error dialog for this attempt.
		if(this.IsInvoking("ConnectionFailed"))
		{
			this.CancelInvoke("ConnectionFailed");
		}
		
		if (result.isSuccess)
		{	
			RemoveAllDialog();
			
			RefreshProduct();
			
			// consume all item (force)
			
			bool triggered = false;
			
			// Every product the inventory still marks as purchased is consumed. Each successful
			// consume reaches PurchaseSuccess through ConsumeResult, which credits only the entry
			// held in selectedInAppList.
			foreach(GoogleProductTemplate product in SA_Singleton<AndroidInAppPurchaseManager>.instance.inventory.products)
			{
				if(SA_Singleton<AndroidInAppPurchaseManager>.Instance.inventory.IsProductPurchased(product.SKU))
				{
					triggered = true;
					
					BelviriaServiceBilling.core.Consume(product.SKU, ConsumeResult);
				}
			}
			
			// A single verifying dialog is shown however many products are being consumed.
			if(triggered)
			{
				BelviriaDialogController.core.AddDialog(DialogType.Dialog_Loading, string.Empty, "Please Wait\nVerifying your purchase...");
			}				
			
			AnimateIAPItem();
			
		}
		else
		{
			ConnectionFailed();
		}
	}
	
	/// <summary>
	/// Called both by the 15-second timer and by the failed-billing branch. Clearing IsInited makes
	/// the next Activate take the first-time path again and hide the items.
	/// </summary>
	private void ConnectionFailed()
	{
		RemoveAllDialog();
		
		BelviriaDialogController.core.AddDialog(DialogType.Dialog_Ok, string.Empty, "No Internet Connection");
		
		// reinitalize
		
		this.IsInited = false;
		
		// play some sfx
		
		if(BelviriaResource.instance != null)
		{
			BelviriaResource.instance.PlaySelectSFX();
		}
	}
	
	private void HideProduct()
	{
		for (int i = 0, length = allPurchaseList.Length; i < length; i++) {
			
			allPurchaseList[i].gameObject.SetActive(false);
		}
	}
	
	public void SelectIAPItem(BelviriaInAppPurchaseList purchaseList)
	{
		if(BelviriaResource.instance != null)
		{
			BelviriaResource.instance.PlaySelectSFX();
		}

		selectedInAppList = purchaseList;

		// Blocks the escape button while the purchase is pending. It is released by PurchaseResult
		// on failure and always by ConsumeResult.
		BelviriaMenu.freezeEscapeBtn = true;

		BelviriaDialogController.core.AddDialog(DialogType.Dialog_Loading, string.Empty, "Please Wait...");
		
		BelviriaServiceBilling.core.Purchase(selectedInAppList.id, PurchaseResult, ConsumeResult);
	}
	
	public void PurchaseResult(BillingResult result)
	{
		BelviriaDialogController.core.RemoveAllDialog();
		
		if(result.isSuccess)
		{
			BelviriaDialogController.core.AddDialog(DialogType.Dialog_Loading, string.Empty, "Please Wait\nVerifying your purchase...");
			// The pack is consumed right away so it can be bought again. The reward is credited
			// only after the consume succeeds.
			BelviriaServiceBilling.core.Consume(result.purchase.SKU, ConsumeResult);
		}
		else
		{
			BelviriaMenu.freezeEscapeBtn = false;

			BelviriaDialogController.core.AddDialog(DialogType.Dialog_Ok, string.Empty, "Purchase was cancelled.\nNo charges have been made.");
		}
	}
	
	public void ConsumeResult(BillingResult result)
	{
		BelviriaDialogController.core.RemoveAllDialog();
		
		// A failed consume grants nothing, but the dialog is still cleared and the escape button
		// released.
		if(result.isSuccess)
		{
			PurchaseSuccess();
		}

		BelviriaMenu.freezeEscapeBtn = false;
	}

	void PurchaseSuccess()
	{
		// Null when a consume came from the forced consumption at connect time before any item was
		// tapped; in that case nothing is credited.
		if(selectedInAppList != null)
		{
			BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();
			playerData.premiumUser = true;
			
			// The postfix picks the currency: "Coins" adds to coins and "Hints" adds to hints. Any
			// other value credits nothing but still marks the player premium and counts the
			// purchase. For example, a Coins entry with reward 12000 adds 12000 coins.
			if(selectedInAppList.postfix == "Coins")
			{
				playerData.coins += selectedInAppList.reward;
			}
			else if(selectedInAppList.postfix == "Hints")
			{
				playerData.hints += selectedInAppList.reward;
			}
			
			playerData.totalBuyPremium++;

			// Saved before the displays refresh and the server upload, so both read the updated
			// totals.
			playerData.SavePlayerData();
			
			MainMenu.core.RefreshAllCoinInfo();
			
			BelviriaDialogController.core.AddDialog(DialogType.Dialog_Ok, string.Empty, "Thank you for your purchase");

			if(BelviriaResource.instance != null)
			{
				BelviriaResource.instance.PlaySE(BelviriaResource.instance.getCoinSfx);
			}

			BelviriaServiceAnalytics.core.Log ("BuyPremium_" + selectedInAppList.id, "InAppPurchase");

			if(BelviriaMysqlConnector.core != null)
			{
				BelviriaMysqlConnector.core.PostDataToServer();
			}
		}

		BelviriaMenu.freezeEscapeBtn = false;
	}
	
	/// <summary>
	/// Runs every physics step, but the button is written only when its state changes. If no
	/// video-ads service exists the component disables itself, which stops these checks until it is
	/// enabled again.
	/// </summary>
	void FixedUpdate()
	{
		if(BelviriaServiceVideoAds.core == null)
		{
			this.enabled = false;
			return;
		}
		
		if(BelviriaServiceVideoAds.core.IsVideoAvailable("rewardedVideo"))
		{
			if(!watchAdsBtn.interactable)
			{
				watchAdsBtn.interactable = true;
			}
		}
		else
		{
			if(watchAdsBtn.interactable)
			{
				watchAdsBtn.interactable = false;
			}
		}
	}
	
	/// <summary>
	/// Reveals and prices each entry whose SKU the store inventory returned, while entries without
	/// a matching product stay hidden. The price label is the currency code, a space, then the
	/// price text.
	/// </summary>
	public void RefreshProduct()
	{
		foreach(GoogleProductTemplate product in SA_Singleton<AndroidInAppPurchaseManager>.instance.inventory.products)
		{
			BelviriaInAppPurchaseList purchaseList = GetPurchaseListBySKU(product.SKU);
			
			if(purchaseList != null)
			{
				if(!purchaseList.gameObject.activeSelf)
				{
					purchaseList.gameObject.SetActive(true);
				}
				
				purchaseList.SetPrice(product.priceCurrencyCode + " " + product.price);
			}
		}
	}
}
