/*
 * Toggles a set of menu buttons: showing activates each at zero scale and tweens it to full size
 * one after another, while hiding deactivates them all at once with no animation.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// The option buttons folded behind a toggle.
/// </summary>
public class BelviriaSubOptions : BelviriaMonoBehaviour
{
	public RectTransform[] menus;

	public bool IsShowing;

	public void InitMenus()
	{
		IsShowing = false;

		for(int i = 0; i < menus.Length; i++)
		{
			menus[i].gameObject.SetActive(false);
		}
	}

	public void OnToggleTriggered()
	{
		if(BelviriaResource.instance != null)
		{
			BelviriaResource.instance.PlaySelectSFX();
		}

		if(IsShowing)
		{
			HideMenus();
		}
		else
		{
			ShowMenus();
		}
	}

	void ShowMenus()
	{
		IsShowing = true;

		for(int i = 0; i < menus.Length; i++)
		{
			menus[i].gameObject.SetActive(true);
			menus[i].localScale = Vector3.zero;
			// Menu 2 starts after 0.1 s and grows over 0.3 s, overshooting before settling at 1.
			menus[i].DOScale(1.0f, 0.3f).SetDelay(i * 0.05f).SetEase(Ease.OutBack);
		}
	}

	public void HideMenus()
	{
		InitMenus();
	}
}
