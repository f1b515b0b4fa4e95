using UnityEngine;

/// <summary>
/// The scrolling backgrounds of the menus; the current one is hidden while a shop covers it.
/// </summary>
public class BelviriaBackgroundSwitcher : BelviriaMonoBehaviour
{
	public static BelviriaBackgroundSwitcher core;

	public BelviriaObjectQuadUIAutoScroll[] backgrounds;
	public int currentIndex;

	void Awake()
	{
		core = this;
	}

	public void EnableCurrentActiveBG()
	{
		backgrounds[currentIndex].Activate();
	}

	public void DisableCurrentActiveBG()
	{
		backgrounds[currentIndex].Deactivate();
	}
}
