/*
 * Shows a Unity Ads placement and calls onFinished only when the video plays to the end, passing
 * the watch-ads bonus for a rewarded video and 0 otherwise; a skipped or failed show calls
 * nothing.
 */
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Shows video ads; a rewarded video that finishes pays the watch-ads bonus.
/// </summary>
public class BelviriaServiceVideoAds : BelviriaMonoBehaviour
{
	public static BelviriaServiceVideoAds core;

	void Awake()
	{
		core = this;
	}

	public bool IsVideoAvailable(string placement)
	{
		return Advertisement.IsReady(placement);
	}

	public void PlayVideo(bool rewarded, System.Action<int> onFinished, string placement)
	{
		if(string.IsNullOrEmpty(placement))
		{
			// An empty or null placement falls back to rewardedVideo or video by kind.
			placement = rewarded ? "rewardedVideo" : "video";
		}

		ShowOptions options = new ShowOptions();
		options.resultCallback = result =>
		{
			if(result == ShowResult.Finished && onFinished != null)
			{
				onFinished(rewarded ? BelviriaGameData.WATCH_ADS_COIN_BONUS : 0);
			}
		};
		Advertisement.Show(placement, options);
	}
}
