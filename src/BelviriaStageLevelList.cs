/*
 * Shows one level's id, lock and finished marks, and on click passes the level id to the menu
 * given to SetMenuSelection, but only while unlocked. SetMenuSelection and SetLevelData must both
 * be called before a click, since OnClick reads both.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A level's button in the level list.
/// </summary>
public class BelviriaStageLevelList : BelviriaMonoBehaviour
{
	public Text levelText;
	public Image lockImage;
	public Image finishedImage;

	BelviriaMenuLevelSelection menuSelection;
	BelviriaLevelData levelData;
	bool locked;

	public void SetMenuSelection(BelviriaMenuLevelSelection menu)
	{
		menuSelection = menu;
	}

	public void SetLevelData(BelviriaLevelData data)
	{
		levelData = data;
		levelText.text = data.levelID;
	}

	public void SetLocked(bool cond)
	{
		locked = cond;
		lockImage.gameObject.SetActive(cond);
		levelText.gameObject.SetActive(!cond);
	}

	public void SetFinished(bool cond)
	{
		finishedImage.gameObject.SetActive(cond);
	}

	public void OnClick()
	{
		if(!locked)
		{
			menuSelection.SelectLevel(levelData.levelID);
		}
	}
}
