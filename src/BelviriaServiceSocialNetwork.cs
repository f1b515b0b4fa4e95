using UnityEngine;

/// <summary>
/// Shares the game's store page on Facebook or Twitter through their share addresses.
/// </summary>
public class BelviriaServiceSocialNetwork : BelviriaMonoBehaviour
{
	public static BelviriaServiceSocialNetwork core;

	public string shareText = "Come and play with me!";

	void Awake()
	{
		core = this;
	}

	string GetStoreUrl()
	{
		return "https://play.google.com/store/apps/details?id=" + HGC.APP_PACKAGE_NAME;
	}

	public void ShareFB()
	{
		Application.OpenURL("https://www.facebook.com/sharer/sharer.php?u=" + System.Uri.EscapeDataString(GetStoreUrl()));
	}

	public void ShareTwitter()
	{
		Application.OpenURL("https://twitter.com/intent/tweet?text=" + System.Uri.EscapeDataString(shareText) + "&url=" + System.Uri.EscapeDataString(GetStoreUrl()));
	}
}
