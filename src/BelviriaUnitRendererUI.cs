using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A character drawn in the menus; locked, it is a dark silhouette.
/// </summary>
public class BelviriaUnitRendererUI : BelviriaMonoBehaviour
{
	public Image unitImage;

	public void SetLocked(bool cond)
	{
		unitImage.color = cond ? Color.black : Color.white;
	}
}
