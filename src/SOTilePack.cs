using UnityEngine;

/// <summary>
/// The sprites of one look of the level's tiles, loaded by BelviriaResource.GetTilePack.
/// </summary>
public class SOTilePack : ScriptableObject
{
	public Sprite wallTileSprite;
	public Sprite groundTileSprite;
	public Sprite solidTileSprite;
	public Sprite leftArrowSprite;
	public Sprite upArrowSprite;
	public Sprite rightArrowSprite;
	public Sprite downArrowSprite;
	public Sprite portalSprite;
	public Sprite bridgeVerticalSprite;
	public Sprite bridgeHorizontalSprite;
	public Sprite holeSprite;
	public Sprite magnetSprite;
	public Sprite itemObjectSprite;
}
