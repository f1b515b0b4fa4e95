/*
 * Grid tile of the editable platform. InitTile picks its base and overlay sprites from a tile pack
 * by ID, and SetZOrder layers it by height. DropTile makes it fade, shrink and fall before handing
 * it to the platform manager's DespawnTile. Reset stops tweens and restores color and scale.
 */
using UnityEngine;
using DG.Tweening;

public class BelviriaPlatformTile : MonoBehaviour 
{
	public int tileID;
	public int tileIndex;

	public int tileRow;
	public int tileCol;

	public Transform center;

	public SpriteRenderer sprite;
	public SpriteRenderer additionalSprite;
	public SpriteRenderer additionalSprite2;

	public virtual void InitTile(SOTilePack tilePack)
	{	
		if(tilePack == null)
		{
			return;
		}

		// IDs 0 and 2 get only a base sprite. IDs 3 to 10 put an overlay on ground, and 11 to 15
		// put one on solid. Any other ID, 1 included, falls back to plain ground.
		if(tileID == 0)
		{
			// For IDs without an overlay, the overlay sprite is not assigned, so it keeps whatever
			// sprite it already has.
			sprite.sprite = tilePack.wallTileSprite; 
		}
		else if(tileID == 2)
		{
			sprite.sprite = tilePack.solidTileSprite; 
		}
		else if(tileID == 4)
		{
			sprite.sprite = tilePack.groundTileSprite; 
			additionalSprite.sprite = tilePack.leftArrowSprite;
		}
		else if(tileID == 5)
		{
			sprite.sprite = tilePack.groundTileSprite; 
			additionalSprite.sprite = tilePack.upArrowSprite;
		}
		else if(tileID == 6)
		{
			sprite.sprite = tilePack.groundTileSprite; 
			additionalSprite.sprite = tilePack.rightArrowSprite;
		}
		else if(tileID == 7)
		{
			sprite.sprite = tilePack.groundTileSprite; 
			additionalSprite.sprite = tilePack.downArrowSprite;
		}
		else if(tileID == 8)
		{
			sprite.sprite = tilePack.groundTileSprite; 
			additionalSprite.sprite = tilePack.portalSprite;
		} 
		else if(tileID == 9)
		{
			sprite.sprite = tilePack.groundTileSprite; 
			additionalSprite.sprite = tilePack.bridgeVerticalSprite;
		} 
		else if(tileID == 10)
		{
			sprite.sprite = tilePack.groundTileSprite; 
			additionalSprite.sprite = tilePack.bridgeHorizontalSprite;
		}  
		else if(tileID == 3)
		{
			sprite.sprite = tilePack.groundTileSprite; 
			additionalSprite.sprite = tilePack.holeSprite;
		}  
		else if(tileID == 11)
		{
			sprite.sprite = tilePack.solidTileSprite; 
			additionalSprite.sprite = tilePack.leftArrowSprite;
		}  
		else if(tileID == 12)
		{
			sprite.sprite = tilePack.solidTileSprite; 
			additionalSprite.sprite = tilePack.upArrowSprite;
		}  
		else if(tileID == 13)
		{
			sprite.sprite = tilePack.solidTileSprite; 
			additionalSprite.sprite = tilePack.rightArrowSprite;
		}  
		else if(tileID == 14)
		{
			sprite.sprite = tilePack.solidTileSprite; 
			additionalSprite.sprite = tilePack.downArrowSprite;
		}  
		else if(tileID == 15)
		{
			sprite.sprite = tilePack.solidTileSprite; 
			additionalSprite.sprite = tilePack.magnetSprite;
		}  
		else
		{	
			sprite.sprite = tilePack.groundTileSprite; 
		}	 		
	}

	public void SetZOrder(float yPos)
	{
		// Higher tiles sort behind lower ones: y 1.2 gives order -1 and y 3.6 gives -4.
		sprite.sortingOrder = -Mathf.RoundToInt(yPos);

		// Overlays are optional, and each one present copies the base sprite's order.
		if(additionalSprite != null)
		{
			additionalSprite.sortingOrder = sprite.sortingOrder;
		} 

		if(additionalSprite2 != null)
		{
			additionalSprite2.sortingOrder = sprite.sortingOrder;
		} 
	}

	public virtual void Reset()
	{
		// Kill running tweens first, the overlays' too, so a pending DropTile fade or fall cannot
		// overwrite the restored color and scale.
		transform.DOKill();
		sprite.DOKill();

		sprite.color = Color.white;
		transform.localScale = Vector3.one;

		if(additionalSprite != null)
		{
			additionalSprite.DOKill();
			additionalSprite.color = Color.white;
		}
		if(additionalSprite2 != null)
		{
			additionalSprite2.DOKill();
			additionalSprite2.color = Color.white;
		}
	}

	public virtual void DropTile()
	{
		// The ID becomes 0 at once, before the animation runs.
		tileID = 0;
	
		sprite.DOFade(0f, 0.5f);
		if(additionalSprite != null)
		{
			additionalSprite.DOFade(0f, 0.5f);
		} 
		if(additionalSprite2 != null)
		{
			additionalSprite2.DOFade(0f, 0.5f);
		}  

		// The 0.52-second fall outlasts the 0.5-second fade and shrink, so Despawn runs only after
		// both finish.
		transform.DOLocalMoveY(transform.position.y-3f, 0.52f).OnComplete(Despawn);
		transform.DOScale(0.5f, 0.5f);
	}

	void Despawn()
	{
		BelviriaGameMgr.core.platformMgr.DespawnTile(this);
	}
}
