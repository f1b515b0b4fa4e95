/*
 * Editor palette entry whose tile type and ID decide what a click places; selecting it turns on
 * its highlight background.
 */
using UnityEngine;
using UnityEngine.UI;
 

public class BelviriaLevelItem : MonoBehaviour 
{
	public int tileType;
	public int tileID;

	public Image selectedBG;

	public void Selected()
	{
		selectedBG.gameObject.SetActive(true);
	}

	public void Deselected()
	{
		selectedBG.gameObject.SetActive(false);
	}
}
