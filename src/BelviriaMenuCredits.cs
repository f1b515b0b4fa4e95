/*
 * Shows the credits screen over lastActiveGO through the menu stack, then logs its analytics view.
 */
using UnityEngine;

/// <summary>
/// The credits screen.
/// </summary>
public class BelviriaMenuCredits : BelviriaMenu
{
	public override void Activate(GameObject lastActiveGO)
	{
		base.Activate(lastActiveGO);

		BelviriaServiceAnalytics.core.SendView("Scene_Credits");
	}
}
