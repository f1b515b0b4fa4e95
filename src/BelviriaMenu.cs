using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A screen of the menus. Open screens stack on activeMenus, and the object each one hid stacks on
/// lastDeactivateGO, so closing the top screen shows what it covered.
/// </summary>
public class BelviriaMenu : BelviriaMonoBehaviour
{
	public static List<BelviriaMenu> activeMenus = new List<BelviriaMenu>();
	public static List<GameObject> lastDeactivateGO = new List<GameObject>();
	public static bool freezeEscapeBtn;

	public bool IsInited;

	public virtual void Init()
	{
		IsInited = true;
	}

	public virtual void Activate(GameObject lastActiveGO)
	{
		if(!IsInited)
		{
			Init();
		}

		gameObject.SetActive(true);
		activeMenus.Add(this);
		lastDeactivateGO.Add(lastActiveGO);
		DeactivateLastGO();
	}

	public virtual void Deactivate()
	{
		activeMenus.Remove(this);

		int last = lastDeactivateGO.Count - 1;
		if(last >= 0)
		{
			if(lastDeactivateGO[last] != null)
			{
				lastDeactivateGO[last].SetActive(true);
			}
			lastDeactivateGO.RemoveAt(last);
		}

		DeactivateComplete();
	}

	protected virtual void DeactivateLastGO()
	{
		GameObject lastGO = lastDeactivateGO[lastDeactivateGO.Count - 1];
		if(lastGO != null)
		{
			lastGO.SetActive(false);
		}
	}

	protected virtual void DeactivateComplete()
	{
		gameObject.SetActive(false);
	}
}
