// Stand-in for the Android Native plug-in: Google Play Games (connects at once; the leaderboard and
// achievement screens are printed) and in-app billing (keeps the products added, prices them from its
// own small table and answers every purchase unpaid; only a test's own call to AllowNextPurchase
// makes the next one paid).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SA_Singleton<T> where T : new()
{
	static T single;

	public static T instance
	{
		get { return single == null ? (single = new T()) : single; }
	}

	public static T Instance
	{
		get { return instance; }
	}
}

public enum GPConnectionState
{
	STATE_UNCONFIGURED, STATE_CONNECTED, STATE_CONNECTING, STATE_DISCONNECTED
}

public class GooglePlayConnection : SA_Singleton<GooglePlayConnection>
{
	public static GPConnectionState State = GPConnectionState.STATE_DISCONNECTED;

	public void connect()
	{
		State = GPConnectionState.STATE_CONNECTED;
		Debug.Log("google play: connected");
	}
}

public class GooglePlayManager : SA_Singleton<GooglePlayManager>
{
	public void ShowLeaderBoardById(string leaderboardId)
	{
		Debug.Log("google play: leaderboard " + leaderboardId);
	}

	public void ShowAchievementsUI()
	{
		Debug.Log("google play: achievements");
	}

	public void UnlockAchievementById(string achievementId)
	{
		Debug.Log("google play: achievement unlocked " + achievementId);
	}
}

public class GoogleProductTemplate
{
	public string SKU;
	public string price;
	public string priceCurrencyCode;
}

public class GooglePurchaseTemplate
{
	public string SKU;
}

public class BillingResult
{
	public bool isSuccess;
	public string message;
	public GooglePurchaseTemplate purchase;
}

public class AndroidInventory
{
	public List<GoogleProductTemplate> products = new List<GoogleProductTemplate>();
	public List<string> purchases = new List<string>();

	public bool IsProductPurchased(string sku)
	{
		return purchases.Contains(sku);
	}
}

public class AndroidInAppPurchaseManager : SA_Singleton<AndroidInAppPurchaseManager>
{
	public static Action<BillingResult> ActionBillingSetupFinished = delegate { };
	public static Action<BillingResult> ActionProductPurchased = delegate { };
	public static Action<BillingResult> ActionProductConsumed = delegate { };

	static string[] priceTable = { "0.99", "1.99", "4.99", "9.99" };

	public AndroidInventory inventory = new AndroidInventory();
	bool payNext;

	public void addProduct(string sku)
	{
		inventory.products.Add(new GoogleProductTemplate { SKU = sku, priceCurrencyCode = "USD", price = priceTable[inventory.products.Count % priceTable.Length] });
	}

	public void loadStore()
	{
		Later(() => ActionBillingSetupFinished(new BillingResult { isSuccess = true, message = "store connected" }));
	}

	/// <summary>Makes the next purchase paid. Only a test calls this.</summary>
	public void AllowNextPurchase()
	{
		payNext = true;
	}

	public void purchase(string sku)
	{
		bool paid = payNext && inventory.products.Any(p => p.SKU == sku);
		payNext = false;
		if (paid)
		{
			inventory.purchases.Add(sku);
		}
		Later(() => ActionProductPurchased(new BillingResult { isSuccess = paid, message = paid ? "paid" : "user canceled", purchase = new GooglePurchaseTemplate { SKU = sku } }));
	}

	/// <summary>The store answers on a later frame, as the plug-in does.</summary>
	static void Later(Action answer)
	{
		new GameObject("StoreAnswer").AddComponent<StoreAnswer>().answer = answer;
	}

	public void consume(string sku)
	{
		bool owned = inventory.purchases.Remove(sku);
		ActionProductConsumed(new BillingResult { isSuccess = owned, message = owned ? "consumed" : "not owned", purchase = new GooglePurchaseTemplate { SKU = sku } });
	}
}

class StoreAnswer : MonoBehaviour
{
	public Action answer;

	void Update()
	{
		Destroy(gameObject);
		answer();
	}
}
