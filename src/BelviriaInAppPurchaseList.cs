using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A product of the coin shop: its reward ("Coins" or "Hints", the postfix) and its price.
/// </summary>
public class BelviriaInAppPurchaseList : BelviriaMenuList
{
	public int reward;
	public string postfix = "Coins";

	public Text rewardText;
	public Text priceText;
	public BelviriaMenuIA menuIA;

	public void SetReward(int value)
	{
		reward = value;
		rewardText.text = value.ToString();
		rewardText.ConvertToMoneyFormat();
		rewardText.text += " " + postfix;
	}

	public void SetPrice(string price)
	{
		priceText.text = price;
	}

	public void OnClick()
	{
		menuIA.SelectIAPItem(this);
	}
}
