/*
 * Shows one tutorial or direction hint at a time. Show activates the object, hides every image,
 * enables the one indexed by id and sets the matching text. Direction arrows fade in, while the
 * two tutorial ids appear without a fade. The canvas group fades in on each enable and goes back
 * to transparent on disable.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class BelviriaHelper : MonoBehaviour
{
	public const int UP = 0;
	public const int RIGHT = 1;
	public const int DOWN = 2;
	public const int LEFT = 3;
	public const int TUTORIAL = 4;
	public const int TUTORIAL2 = 5;

	public CanvasGroup cg;
	public Image[] images;
	public Text info;
	public bool IsShowing;



	void OnEnable()
	{
		cg.alpha = 0.0f;
		cg.DOFade(1.0f, 0.5f);
	}

	void OnDisable()
	{
		cg.DOKill(false);
		cg.alpha = 0.0f;
	}

	public void Show( int id )
	{
		if (!IsShowing)
		{
			gameObject.SetActive(true);
			IsShowing = true;
		}

		// Killing the tweens first stops an earlier arrow's fade from running on an image that is
		// now hidden.
		int length = images.Length;
		for (int i = 0; i < length; i++)
		{
			images[i].DOKill(false);
			images[i].gameObject.SetActive(false);
		}

		// id must be a valid index into images, in the order UP, RIGHT, DOWN, LEFT, TUTORIAL,
		// TUTORIAL2.
		images[id].gameObject.SetActive(true);

		bool fadein = true;
		if (id == TUTORIAL)
		{
			fadein = false;
			info.text = "Swipe to any direction to move";
		}
		else if (id == TUTORIAL2)
		{
			fadein = false;
			info.text = "Collect all foods to complete the level";
		}
		else if (id == LEFT)
		{
			info.text = "Move Left";
		}
		else if (id == UP)
		{
			info.text = "Move Up";
		}
		else if (id == RIGHT)
		{
			info.text = "Move Right";
		}
		else if (id == DOWN)
		{
			info.text = "Move Down";
		}

		if (fadein)
		{
			images[id].color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
			images[id].DOFade(1.0f, 0.5f);
		}
	}

	public void Hide()
	{
		if (IsShowing)
		{
			gameObject.SetActive(false);
			IsShowing = false;
		}
	}
}
