/*
 * Character that hops between platform tiles with tweens, falls off into the "Game" spawn pool,
 * and can carry a confusion effect that follows it. MoveTo and JumpDown form one hop and call the
 * caller's callback when it ends. IsMoving stays true until StopMoving or ResetParameter clears
 * it.
 */
using UnityEngine;
using PathologicalGames;
using DG.Tweening;

public class BelviriaUnit : MonoBehaviour 
{
	public bool IsMoving;	
	public bool IsFalling;

	public int curMoveDirection;
	TweenCallback<BelviriaUnit> curMoveCallback;
	Vector3 curMoveTargetPos;

	protected SpawnPool gamePool;

	public BelviriaPlatformTile curPlacedTile;
	public BelviriaTileObject estGetItemObject;

	public bool IsConfused;
	public Transform confusedTransform;

	void Awake()
	{	
		if(gamePool == null) gamePool = PoolManager.Pools["Game"];
	}

	public void SetRenderer(string id)
	{
		BelviriaUnitRenderer unitRenderer = GetComponent<BelviriaUnitRenderer>();
		// If no sprite is named id, the renderer is left with a null sprite.
		unitRenderer.sprite.sprite = System.Array.Find(unitRenderer.characterSprites, s => s.name == id);
	}

	void OnDisable()
	{
		if(confusedTransform != null)
		{
			if(gamePool.IsSpawned(confusedTransform))
			{
				gamePool.Despawn(confusedTransform);
			}

			confusedTransform = null;
		}
	}

	public void SetConfused(bool cond)
	{
		IsConfused = cond;

		if(IsConfused)
		{
			if(confusedTransform == null)
			{
				// Only one effect is spawned while confusedTransform is set; Despawn or OnDisable
				// releases it.
				confusedTransform = gamePool.Spawn(BelviriaResource.instance.confusedEffect);
			}
		}
	}

	public void SetMoveDirection(int dir)
	{
		curMoveDirection = dir;
	}

	public void ResetParameter()
	{
		IsMoving = false;	
		IsFalling = false;
		GetComponent<BelviriaUnitRenderer>().Reset();	
	}

	public void MoveTo(BelviriaPlatformTile tile, TweenCallback<BelviriaUnit> callback)
	{
		IsMoving = true;
		curMoveCallback = callback;

		curMoveTargetPos = tile.transform.position + tile.center.localPosition;
		// Depth follows the tile's height: a tile at y 2 puts the unit at z 1.3.
		curMoveTargetPos.z = tile.transform.position.y - 0.7f;
		 
		// First half of the hop: the unit moves to the midpoint raised by 0.9 while stretching to
		// 1.4 height, both in 0.1 seconds.
		Vector3 jumpPos = transform.position + (curMoveTargetPos-transform.position) *0.5f;
		jumpPos.y += 0.9f;
			 
		transform.DOScaleY(1.4f, 0.1f);
		transform.DOMove(jumpPos, 0.1f).OnComplete(JumpDown);		 
	}

	public void Falling()
	{
		IsFalling = true;
		transform.DOLocalMoveY(transform.position.y-3f, 0.52f).OnComplete(Despawn);
		transform.DOScale(0.5f, 0.5f);

		GetComponent<BelviriaUnitRenderer>().FadeOut(0.5f);

		if(BelviriaResource.instance != null)
		{
			BelviriaResource.instance.PlaySE(BelviriaResource.instance.fallSfx);
		}
	}

	void Despawn()
	{
		if(gamePool.IsSpawned(transform))
		{
			gamePool.Despawn(transform);
		}

		if(confusedTransform != null)
		{
			if(gamePool.IsSpawned(confusedTransform))
			{
				gamePool.Despawn(confusedTransform);
			}

			confusedTransform = null;
		}  
	}

	void JumpDown()
	{
		// The callback fires when the 0.12-second unstretch ends, after the 0.1-second landing
		// move has finished.
		transform.DOScaleY(1f, 0.12f).OnComplete( () => 
			{
				curMoveCallback(this); 
			}
		);

		transform.DOMove(curMoveTargetPos, 0.1f);
	}

	public void StopMoving()
	{
		IsMoving = false;	
	}	

	void Update()
	{ 
		if(confusedTransform != null)
		{
			Vector3 confusedPos = transform.position;
			confusedPos.y += 0.3f;
			// Each frame keeps the effect 0.3 above the unit with a fixed rotation.
			confusedTransform.eulerAngles = new Vector3(270, 0, 0);
			confusedTransform.position = confusedPos;
		}
	}
}
