/*
 * Drives the level-complete dialog. Activate titles it from chapter and level, or from an online
 * player's name, turns on the light effect and slides the coin panel in. Deactivate undoes that
 * and stops the reward tweens. GetCoinReward floats a "+N Coins" label up and fades it out. Each
 * physics tick polls the ad service, the coin bonus timer and the selected player's coins to set
 * three buttons' labels and interactable state.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BelviriaGameOver : BelviriaCustomDialog
{
	public BelviriaGameMgr gameMgr;

	public GameObject lightFx;
	public Text levelTitle;
	public Button watchAdsBtn;

	public RectTransform coinInfoTransform;
	public Text coinRewardText;
	public RectTransform coinRewardTransform;
	public Color rewardTextColor = Color.white;

	public Image freeCoinBG;
	public Button freeCoinBtn;
	public Text freeCoinText;

	public Image freeCharacterBG;
	public Button freeCharacterBtn;
	public Text freeCharacterText;

	public void Activate(int chapter, int level, bool finalChapter = false, bool finalLevel = false, bool onlineMode = false, string onlineName = "")
	{
		base.Activate();

		lightFx.SetActive(true);

		if(!onlineMode)
		{
			if(!finalLevel)
				levelTitle.text = "Chapter " + chapter + "\n" + "Level " + level + " Completed";
			else
				levelTitle.text = "Chapter " + chapter + "\n" + "Final Level Completed";
		}
		else
		{
			levelTitle.text = onlineName + "'s" + "\n" + "Level Completed";
		}

		// Slides the panel to y = -60 over 0.3 s. Deactivate puts it back at (-3, 40) so the slide
		// plays again on the next Activate.
		coinInfoTransform.DOAnchorPosY(-60, 0.3f);
	}

	public override void Deactivate()
	{
		base.Deactivate();

		coinInfoTransform.anchoredPosition = new Vector2(-3f, 40f);

		lightFx.SetActive(false);

		// Killing by target stops the label's fade and rise, so a closed dialog leaves no reward
		// tween running.
		DOTween.Kill(coinRewardText);
		DOTween.Kill(coinRewardTransform);
	}

	public void GetCoinReward(int val)
	{
		// -1 means no reward, so the label is hidden.
		if(val != -1)
		{
			coinRewardText.gameObject.SetActive(true);
			// Restores the alpha, since an earlier DOFade leaves the text fully transparent.
			coinRewardText.color = rewardTextColor;
			coinRewardText.text = "+ " + val + " " + "Coins";
			coinRewardTransform.anchoredPosition = new Vector2(0, 30);

			coinRewardTransform.DOAnchorPosY(420, 4f);
			// The label rises from 30 to 420 over 4 s. The 0.5 s fade starts at 3.5 s, so both end
			// together.
			coinRewardText.DOFade(0, 0.5f).SetDelay(3.5f);	
		}
		else
		{
			coinRewardText.gameObject.SetActive(false);
		}
	}

	void FixedUpdate() 
	{
		if(BelviriaServiceVideoAds.core != null)
		{
			if(BelviriaServiceVideoAds.core.IsVideoAvailable("rewardedVideo"))
			{
				// Each button is only assigned when its state actually differs from the target
				// state.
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

		if(BelviriaCoinBonusTimer.core != null)
		{
			// While this is positive, the label shows the formatted time and the button stays
			// disabled.
			if(BelviriaCoinBonusTimer.core.timeElapsed > 0)
			{
				freeCoinText.text = "Free Coins" + " " + "<color='#68ECFFFF'>" + "(" + BelviriaCoinBonusTimer.core.GetElapsedWithTimeFormat() + ")" + "</color>";

				if(freeCoinBtn.interactable)
				{
					freeCoinBtn.interactable = false;
				}
			}
			else
			{
				freeCoinText.text = "Free Coins";

				if(!freeCoinBtn.interactable)
				{
					freeCoinBtn.interactable = true;
				}
			}
		}

		int coins = BelviriaUserData.GetSelectedPlayerData().coins;

		if(coins >= BelviriaGameData.WIN_CHARACTER_PRICE)
		{
			freeCharacterText.text = "Win A Character" + "\n" + "<color='#FFFF41FF'>" + "(" + BelviriaGameData.WIN_CHARACTER_PRICE + " Coins)" + "</color>";

			if(!freeCharacterBtn.interactable)
			{
				freeCharacterBtn.interactable = true;
			}
		}
		else
		{
			// For example, with a price of 500 and 320 coins, this reads "180 Coins to go".
			freeCharacterText.text = "<color='#FFFF41FF'>" + "" + (BelviriaGameData.WIN_CHARACTER_PRICE - coins) + " Coins" + "</color>" + " to go";

			if(freeCharacterBtn.interactable)
			{
				freeCharacterBtn.interactable = false;
			}
		}
	}
}
