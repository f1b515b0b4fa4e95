using UnityEngine;

/// <summary>
/// Records the game's analytics events and screen views in the log.
/// </summary>
public class BelviriaServiceAnalytics : BelviriaMonoBehaviour
{
	public static BelviriaServiceAnalytics core;

	void Awake()
	{
		core = this;
	}

	public void Log(string eventName, string category)
	{
		Debug.Log("analytics: " + eventName + " (" + category + ")");
	}

	public void SendView(string viewName)
	{
		Debug.Log("analytics view: " + viewName);
	}
}
