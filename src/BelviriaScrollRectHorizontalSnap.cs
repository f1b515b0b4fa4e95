/*
 * The arrows step minButtonNum by one through ScrollContent and are enabled only while a neighbour
 * exists on their side. Subclasses react after each snap by overriding UpdateHighlightedData, and
 * the arrows refresh only in the base version.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A horizontal list that snaps its entries to the centre; minButtonNum is the centred entry.
/// </summary>
public class BelviriaScrollRectHorizontalSnap : BelviriaMonoBehaviour
{
	public RectTransform content;
	public Button leftArrow;
	public Button rightArrow;

	public int minButtonNum;

	protected virtual void Start()
	{
		UpdateArrows();
	}

	RectTransform[] GetEntries()
	{
		// Rebuilt on every call, so activating or hiding a child shifts the indices; a child that
		// is not a RectTransform throws InvalidCastException.
		return content.Cast<Transform>().Where(t => t.gameObject.activeSelf).Cast<RectTransform>().OrderBy(t => t.anchoredPosition.x).ToArray();
	}

	public void ScrollContent(RectTransform target)
	{
		int index = System.Array.IndexOf(GetEntries(), target);
		if(index < 0)
		{
			return;
		}

		minButtonNum = index;
		// An entry at x 300 puts content at x -300; y is kept.
		content.anchoredPosition = new Vector2(-target.anchoredPosition.x, content.anchoredPosition.y);

		UpdateHighlightedData();
	}

	protected virtual void UpdateHighlightedData()
	{
		UpdateArrows();
	}

	void UpdateArrows()
	{
		leftArrow.interactable = minButtonNum > 0;
		rightArrow.interactable = minButtonNum < GetEntries().Length - 1;
	}

	public void OnLeftArrowTriggered()
	{
		if(minButtonNum > 0)
		{
			ScrollContent(GetEntries()[minButtonNum - 1]);
		}
	}

	public void OnRightArrowTriggered()
	{
		RectTransform[] entries = GetEntries();
		if(minButtonNum < entries.Length - 1)
		{
			ScrollContent(entries[minButtonNum + 1]);
		}
	}
}
