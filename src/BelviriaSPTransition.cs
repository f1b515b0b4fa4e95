/*
 * Plays a title-card transition with tweens. FadeIn drops the title from above into place,
 * optionally over a white background with a loading group that grows sideways, and FadeOut sends
 * the title back up and fades everything out. Both store the caller's action in one callback
 * field, which FadeInComplete or FadeOutComplete then invokes, so a second call before completion
 * replaces the first action. StartLoading fills the bar in random steps and calls its own action
 * once the bar is full. The static core is set by whichever instance woke last.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BelviriaSPTransition : BelviriaMonoBehaviour
{
    public static BelviriaSPTransition core;

    public Image background;
    public Image gameTitle;
    public Image loadingBG;
    public Image loadingBar;
    public CanvasGroup loadingGO;

    System.Action callback;

    private void Awake()
    {
        core = this;
    }

    public void FadeIn(bool showLoading = false, System.Action callback = null)
    {
        float fadeDuration = 0.55f;

        this.callback = callback;

        //Start
        gameTitle.color = Color.white;
        gameTitle.gameObject.SetActive(true);

        // Only one of the two entry tweens gets FadeInComplete, so the callback fires once. With
        // loading it fires when the group's scale ends (0.3 s delay plus 0.55 s); without loading
        // it fires when the title lands.
        if (showLoading)
        {
            // A previous FadeOut left the background and the loading group faded to 0.
            background.color = Color.white;
            background.gameObject.SetActive(true);
            loadingGO.alpha = 1f;
            loadingGO.transform.localScale = new Vector3(0, 1f, 1f);
            loadingGO.gameObject.SetActive(true);            

            loadingGO.transform.DOScaleX(1f, fadeDuration).SetDelay(0.3f).SetEase(Ease.OutBack).OnComplete(FadeInComplete);
        }
        else
        {
            loadingGO.gameObject.SetActive(false);
        }

        // The title starts off-screen above (y 828) and drops to y 50, or to y 115 when the
        // loading group needs room below it.
        gameTitle.rectTransform.anchoredPosition = new Vector2(0, 828f);

        if (!showLoading)
        {
            gameTitle.rectTransform.DOAnchorPosY(50f, fadeDuration).SetEase(Ease.OutBack).OnComplete(FadeInComplete);
        }else
        {
            gameTitle.rectTransform.DOAnchorPosY(115f, fadeDuration).SetEase(Ease.OutBack);
        }

        // The squash starts at 0.55 - 0.33 = 0.22 s and lasts 0.2 s, then BackScaleToNormal
        // returns the title to scale 1 over 0.15 s.
        gameTitle.rectTransform.DOScale(new Vector3(1.2f, 0.6f, 1f), 0.2f).SetDelay(fadeDuration-0.33f).OnComplete(BackScaleToNormal);
    }

    public void FadeOut(System.Action callback = null)
    {
        float fadeDuration = 0.5f;

        this.callback = callback;

        gameTitle.color = Color.white;

        gameTitle.rectTransform.DOAnchorPosY(828, fadeDuration).SetEase(Ease.InBack);

        gameTitle.DOFade(0, fadeDuration).SetDelay(fadeDuration - 0.2f);
        gameTitle.rectTransform.DOScale(new Vector3(1.2f, 0.6f, 1), 0.25f).OnComplete(BackScaleToNormal);

        if (loadingGO.gameObject.activeSelf)
        {
            loadingGO.DOFade(0, 0.3f);
        }

        // Both branches end after 0.7 s in FadeOutComplete, which deactivates the background, the
        // title and the loading group before calling back.
        if (background.gameObject.activeSelf)
        {
            background.DOFade(0, fadeDuration + 0.2f).OnComplete(FadeOutComplete);
        }
        else
        {
            // Invoke finds the method by its name string, so this text must match FadeOutComplete.
            Invoke("FadeOutComplete", fadeDuration + 0.2f);
        }
    }

    private void BackScaleToNormal()
    {
        gameTitle.rectTransform.DOScale(1, 0.15f);
    }

    public void FadeInComplete()
    {
        if (callback != null)
        {
            callback();
        }
    }

    public void FadeOutComplete()
    {
        background.gameObject.SetActive(false);
        gameTitle.gameObject.SetActive(false);
        loadingGO.gameObject.SetActive(false);

        if (callback != null)
        {
            callback();
        }
    }

    public void StartLoading(System.Action _callback)
    {
        loadingBar.fillAmount = 0;
        StartCoroutine(IEStartLoading(_callback));
    }

    IEnumerator IEStartLoading(System.Action _callback)
    {
        yield return new WaitForSeconds(0.2f);

        // Each step kills the running fill tween and starts a new one toward the current fill plus
        // 0.1 to 0.2 over 0.2 s, then waits 0.2 to 0.5 s. Image clamps fillAmount to 1, so the
        // loop ends once a step's tween reaches the top.
        while (loadingBar.fillAmount < 1)
        {
            float randFill = Random.Range(0.1f, 0.2f);
            if (DOTween.IsTweening(loadingBar))
            {
                loadingBar.DOKill();
            }
            loadingBar.DOFillAmount((loadingBar.fillAmount + randFill), 0.2f);

            if (loadingBar.fillAmount > 1)
            {
                loadingBar.fillAmount = 1;
            }

            yield return new WaitForSeconds(Random.Range(0.2f, 0.5f));
        }

        // The bar stays full for one second before the action runs.
        yield return new WaitForSeconds(1f);

        if (_callback != null)
        {
            _callback();
        }
    }
}
