/*
 * Object sitting on a platform tile. ID 1 takes the pack's item sprite and other IDs keep theirs.
 * Reset marks it unplaced at row and column -1 and stops its tweens.
 */
using UnityEngine;
using DG.Tweening;

public class BelviriaTileObject : MonoBehaviour 
{
	public int tileID;
	public int tileIndex;

	public int tileRow;
	public int tileCol;

	public Transform graphic;
	public SpriteRenderer sprite;

	public virtual void InitTileObject(SOTilePack tilePack)
	{	
		if(tilePack == null)
		{
			return;
		}

		if(tileID == 1)
		{
			sprite.sprite = tilePack.itemObjectSprite; 
		}
	} 

	public virtual void Reset()
	{
		tileRow = -1;
		tileCol = -1;

		transform.DOKill();
	}
}
