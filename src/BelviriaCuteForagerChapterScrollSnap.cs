/*
 * Horizontal snap scroller for chapters that tells the chapter menu which chapter is highlighted,
 * on start and on every snap change, and plays a hover sound on each change.
 */
using UnityEngine;

public class BelviriaCuteForagerChapterScrollSnap : BelviriaScrollRectHorizontalSnap 
{
	public BelviriaMenuChapter menuChapter;
	protected override void Start () 
	{
		base.Start();
		menuChapter.SetHighlightedChapter( minButtonNum );
	}
	protected override void UpdateHighlightedData()
	{
		base.UpdateHighlightedData();
		menuChapter.SetHighlightedChapter( minButtonNum );
		
		if( BelviriaResource.instance != null ){BelviriaResource.instance.PlayHoverSFX();}
	}
}
