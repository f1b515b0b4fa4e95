/*
 * Scrolls the main texture offset of a UI Image's material over time, wrapping each axis into the
 * 0 to 1 range, and restores the starting offset when the object is disabled. Fades tween the
 * material's alpha, and FadeOut reports completion through OnFadeComplete.
 */
using UnityEngine;
using DG.Tweening;

public class BelviriaObjectQuadUIAutoScroll : MonoBehaviour
{
    public Vector2 speed = new Vector2(0.2f, 0.2f);
    private Vector2 startOffset;
    private float elapsed = 0;
    public delegate void FadeAction(BelviriaObjectQuadUIAutoScroll bg);
    public FadeAction OnFadeComplete;
    private Material material;

    /// <summary>
    /// Start captures the material and the start offset, so the members that use material depend on
    /// Start having run first.
    /// </summary>
    void Start()
    {
        if (material == null)
        {
            material = GetComponent<UnityEngine.UI.Image>().material;
        }
        startOffset = material.GetTextureOffset("_MainTex");
        elapsed = 0;
    }

    public void Activate()
    {
        gameObject.SetActive(true);
    }

    public void Deactivate()
    {
        gameObject.SetActive(false);
    }
    
    public void SetSpeed(Vector2 speed)
    {
        this.speed = speed;
    }
    
    public void SetBackground(Texture2D tex)
    {
        material.mainTexture = tex;
    }

    public void SetColor(Color color)
    {
        material.color = color;
    }

    private void LateUpdate()
    {
        elapsed += Time.deltaTime;
        
        // Repeat keeps the offset in [0,1). For example, 7 seconds elapsed at speed 0.2 gives 1.4,
        // which is stored as 0.4.
        float x = Mathf.Repeat(elapsed * speed.x, 1.0f);
        float y = Mathf.Repeat(elapsed * speed.y, 1.0f);
        Vector2 offset = new Vector2(x, y);
        material.SetTextureOffset("_MainTex", offset);
    }

    public void FadeIn(float time = 1)
    {
        material.DOFade(1, time);
    }

    public void FadeOut(float time = 1)
    {
        material.DOFade(0, time).OnComplete(() => { OnFadeComplete(this); });
    }

    private void OnDisable()
    {
        // Start does not run again when the object is re-enabled, so elapsed keeps its value and
        // scrolling resumes from the time already accumulated.
        material.SetTextureOffset("_MainTex", startOffset);
    }
}
