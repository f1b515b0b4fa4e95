/*
 * Horizontal snap scroller for the shop that reports the highlighted character to the shop menu on
 * start and on each change, plays a hover sound on changes and starts with the left arrow
 * disabled.
 */
using UnityEngine;

public class BelviriaCuteForagerShopScrollSnap : BelviriaScrollRectHorizontalSnap 
{
	public BelviriaMenuShop menuShop;
	protected override void Start () 
	{
		base.Start();
		menuShop.SetHighlightedCharacter( minButtonNum );
		leftArrow.interactable = false;
	}
	protected override void UpdateHighlightedData()
	{
		base.UpdateHighlightedData();
		menuShop.SetHighlightedCharacter( minButtonNum );
		
		if( BelviriaResource.instance != null ){BelviriaResource.instance.PlayHoverSFX();}
	}
}
