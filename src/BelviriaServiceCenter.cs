/*
 * Wraps GooglePlayConnection and GooglePlayManager. Showing the leaderboard or achievements first
 * asks to connect when not connected, while ReportAchievement sends only when already connected
 * and otherwise drops the report.
 */
using UnityEngine;

/// <summary>
/// Google Play Games: connection, leaderboard, achievements.
/// </summary>
public class BelviriaServiceCenter : BelviriaMonoBehaviour
{
	public static BelviriaServiceCenter core;

	void Awake()
	{
		core = this;
	}

	public void Activate()
	{
		Connect();
	}

	public void Connect()
	{
		if(GooglePlayConnection.State != GPConnectionState.STATE_CONNECTED)
		{
			GooglePlayConnection.instance.connect();
		}
	}

	public void ShowLeaderBoardByID(string id)
	{
		Connect();
		GooglePlayManager.instance.ShowLeaderBoardById(id);
	}

	public void ShowAchievement()
	{
		Connect();
		GooglePlayManager.instance.ShowAchievementsUI();
	}

	public void ReportAchievement(string id)
	{
		if(GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED)
		{
			GooglePlayManager.instance.UnlockAchievementById(id);
		}
	}
}
