using UnityEngine;
using DG.Tweening;

/// <summary>
/// The bottom bar. Each flag of InitAnimation, AnimateIn and AnimateOut is one part of it: the
/// left, the middle and the right.
/// </summary>
public class BelviriaMenuBottom : BelviriaMonoBehaviour
{
	public static BelviriaMenuBottom core;

	public RectTransform leftPanel;
	public RectTransform middlePanel;
	public RectTransform rightPanel;

	public float hiddenY = -300f;

	void Awake()
	{
		core = this;
	}

	RectTransform[] GetParts(bool left, bool middle, bool right)
	{
		return new RectTransform[] { left ? leftPanel : null, middle ? middlePanel : null, right ? rightPanel : null };
	}

	public void InitAnimation(bool left, bool middle, bool right)
	{
		foreach(RectTransform part in GetParts(left, middle, right))
		{
			if(part != null)
			{
				part.anchoredPosition = new Vector2(part.anchoredPosition.x, hiddenY);
			}
		}
	}

	public void AnimateIn(bool left, bool middle, bool right)
	{
		foreach(RectTransform part in GetParts(left, middle, right))
		{
			if(part != null)
			{
				part.DOAnchorPosY(0, 0.5f).SetEase(Ease.OutBack);
			}
		}
	}

	public void AnimateOut(bool left, bool middle, bool right)
	{
		foreach(RectTransform part in GetParts(left, middle, right))
		{
			if(part != null)
			{
				part.DOAnchorPosY(hiddenY, 0.3f);
			}
		}
	}
}
