using UnityEngine;
using DG.Tweening;

/// <summary>
/// The unit's sprite in the level.
/// </summary>
public class BelviriaUnitRenderer : BelviriaMonoBehaviour
{
	public SpriteRenderer sprite;
	public Sprite[] characterSprites;

	public void Reset()
	{
		sprite.DOKill();
		sprite.color = Color.white;
	}

	public void FadeOut(float duration)
	{
		sprite.DOFade(0f, duration);
	}
}
