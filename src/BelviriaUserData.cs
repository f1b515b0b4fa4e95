using UnityEngine;

/// <summary>
/// Holds the player's save data for every scene.
/// </summary>
public class BelviriaUserData : BelviriaMonoBehaviour
{
	public static BelviriaUserData core;

	static BelviriaSavePlayer selectedPlayerData;

	void Awake()
	{
		core = this;
	}

	public static BelviriaSavePlayer GetSelectedPlayerData()
	{
		if(selectedPlayerData == null)
		{
			selectedPlayerData = new BelviriaSavePlayer();
		}
		return selectedPlayerData;
	}
}
