/*
 * Chapter entry in a menu list that shows a locked state by revealing its lock image and dimming
 * the front image, and shows a progress string in its level text.
 */
using UnityEngine;
using UnityEngine.UI;

public class BelviriaChapterList : BelviriaMenuList 
{
	public Button coreBtn;
	public Image bgImage;
	public Image lockImage;
	public Image frontImage;

	public Button chapterButton;
	public Text chapterLevelText;


	public void SetLocked(bool cond)
	{
		if (cond) 
		{
			lockImage.gameObject.SetActive (true);

			float gray = 0.2f;
			float alpha = 0.7f;

			frontImage.color = new Color(gray, gray, gray, alpha);  
		}
		else
		{
			lockImage.gameObject.SetActive (false);
			frontImage.color = Color.white;
		}
	}

	public void SetFinishedText(string text)
	{
		chapterLevelText.text = text;
	}

	public void SetFinished(bool cond)
	{
	}  
}
