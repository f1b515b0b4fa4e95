/*
 * Fades a full-screen white image in (alpha 0 to 1) or out (1 to 0) over a given time, stepped
 * each frame in Update instead of by a tween. FadeIn and FadeOut refuse to start while a fade is
 * running. Otherwise they set the direction flags and the callback and enable the component, so
 * that Update runs and calls FadeFinish at the end. Show and Hide jump straight to the final state
 * with no callback, and Awake hides the cover.
 */
using UnityEngine;
using UnityEngine.UI;

public class BelviriaSceneCover : BelviriaMonoBehaviour {
	/// <summary>
	/// While set, FadeIn and FadeOut return at once, and their callbacks are dropped with them.
	/// </summary>
	public bool IsFading;
	public bool IsFadeIn=false;
	public bool IsFadeOut=false;

	private float stateElapsed = 0;
	private float fadeDelay;

	public static BelviriaSceneCover core;
	System.Action callback;

    public Image coverImage;

	void Awake()
	{
		core = this;
		Hide ();
	}

    public void Show()
    {
        coverImage.color = new Color(1, 1, 1, 1);
        coverImage.enabled = true;
        // Enabling the component also restarts Update; Hide turns both off.
        enabled = true;
    }

    public void Hide()
    {
        coverImage.color = new Color(1, 1, 1, 0);
        coverImage.enabled = false;
        enabled = false;
    }

	/// <summary>
	/// The cover is reset to transparent first, so a fade-in always starts from alpha 0 even if it
	/// was already showing.
	/// </summary>
	public void FadeIn(float delay = 0.1f, System.Action callback = null)
	{
        if(IsFading==true)
        {
			return;
        }

		if(coverImage.enabled == false)
		{
			coverImage.enabled=true;
		}

        enabled =true;
		IsFadeIn = true;
		IsFadeOut = false;

		IsFading=true;

		stateElapsed = 0;
		fadeDelay = delay;

        this.callback = callback;

        if(coverImage!=null)
        {
            coverImage.color=new Color(1,1,1,0);
        }
	}

	public void FadeOut(float delay = 0.1f, System.Action callback = null)
	{
        if (IsFading == true)
		{
			return;
		}

		if(coverImage.enabled == false)
		{
			coverImage.enabled=true;
		}
        
        enabled =true;
		IsFadeIn = false;
		IsFadeOut = true;

		IsFading=true;

		stateElapsed = 0;
		fadeDelay=delay;

        this.callback = callback;

        if(coverImage!=null)
        {
            coverImage.color=new Color(1,1,1,1);
        }
	}

	void Update()
	{
        if(IsFading==true)
        {
            // With fadeDelay 0.2 and 0.05 s frames, alpha steps 0.25, 0.5, 0.75, 1. With a zero
            // delay, the division gives infinity and the clamp below sets 1, so the fade finishes
            // on its first frame.
            if(stateElapsed <= fadeDelay)
            {
				stateElapsed += Time.deltaTime;
				float curValue = stateElapsed / fadeDelay;
				float curColor = 0;

                if(stateElapsed >= fadeDelay)
                {
                    curValue = 1;
                }

				if(IsFadeIn == true)
				{
					curColor = curValue;
				}
				else if(IsFadeOut == true)
				{
					curColor = 1 - curValue;
				}

                if(coverImage!=null)
                {
                    coverImage.color=new Color(1,1,1,curColor);
                }

                if(curValue == 1)
                {
					FadeFinish();
				}
            }
		}
	}

	private void FadeFinish()
	{
		// Flags and callback are cleared before the callback runs, so it can start a new fade. Only a
		// fade-out hides the image and disables the component, so a fade-in leaves the cover
		// opaque and running.
		IsFading = false;

		if(IsFadeOut == true)
		{
			coverImage.enabled=false;
            enabled = false;
		}

		IsFadeIn = false;
		IsFadeOut = false;

		System.Action finished = callback;
        callback = null;

		if (finished != null) {
			finished();
		}
	}
}
