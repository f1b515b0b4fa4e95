using UnityEngine;

/// <summary>
/// Counts down the seconds until the next free coins; the time left is kept across runs.
/// </summary>
public class BelviriaCoinBonusTimer : BelviriaMonoBehaviour
{
	public static BelviriaCoinBonusTimer core;

	public float timeElapsed;

	void Awake()
	{
		core = this;
		timeElapsed = BelviriaSavePref.LoadFloat("_CoinBonusTime");
	}

	void Update()
	{
		if(timeElapsed > 0)
		{
			timeElapsed = Mathf.Max(0, timeElapsed - Time.deltaTime);
		}
	}

	public void StartTimer()
	{
		timeElapsed = BelviriaGameData.FREE_COINS_DELAY;
		SaveTime();
	}

	void SaveTime()
	{
		BelviriaSavePref.SaveFloat("_CoinBonusTime", timeElapsed);
	}

	void OnApplicationPause(bool pause)
	{
		SaveTime();
	}

	void OnDestroy()
	{
		SaveTime();
	}

	public string GetElapsedWithTimeFormat()
	{
		int seconds = Mathf.CeilToInt(timeElapsed);
		return (seconds / 60).ToString("00") + ":" + (seconds % 60).ToString("00");
	}
}
