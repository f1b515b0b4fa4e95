/*
 * Character entry in a snapping horizontal menu. Locking shows the lock icon, locks the unit
 * renderer and dims the background to a dark translucent gray. Clicking hands this entry's own
 * RectTransform to the scroll rect's ScrollContent.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BelviriaCharacterList : BelviriaMenuList 
{
	public Image lockIcon;
	public BelviriaUnitRendererUI unitRenderer;

	public Image bgImage;

	public int price;
 
	public BelviriaScrollRectHorizontalSnap scrollRect;
 
	 

	void Awake()
	{	
	}  

	public void SetLocked(bool cond)
	{
		if (cond) 
		{
			lockIcon.gameObject.SetActive (true);
			unitRenderer.SetLocked(true);

			float gray = 0.2f;
			float alpha = 0.7f;

			bgImage.color = new Color(gray, gray, gray, alpha);  
		}
		else
		{
			lockIcon.gameObject.SetActive (false);
			unitRenderer.SetLocked(false);

			bgImage.color = Color.white;
		}
	}

	public void SetPrice(int price)
	{
		this.price = price;
	}

	public void Clicked()
	{
		scrollRect.ScrollContent(GetComponent<RectTransform>());
	}
}
