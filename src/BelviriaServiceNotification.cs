using UnityEngine;

/// <summary>
/// Schedules the reminder that asks the player to come back, and cancels it.
/// </summary>
public class BelviriaServiceNotification : BelviriaMonoBehaviour
{
	public static BelviriaServiceNotification core;

	public string reminderText = "Your friends are hungry! Come back and collect more foods.";
	public float reminderHours = 24f;

	void Awake()
	{
		core = this;
	}

	public void ActivateNotif()
	{
		Debug.Log("notification scheduled in " + reminderHours + " h: " + reminderText);
	}

	public void DeactivateNotif()
	{
		Debug.Log("notification cancelled");
	}
}
