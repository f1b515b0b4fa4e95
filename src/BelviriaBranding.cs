using UnityEngine;

/// <summary>
/// The logo shown at start. It survives the load of NextScene, which it starts when its sequence
/// ends.
/// </summary>
public class BelviriaBranding : BelviriaMonoBehaviour
{
	public float preBrandDelay = 0.5f;
	public float fadeInDelay = 0.5f;
	public float showDelay = 1.0f;
	public float fadeOutDelay = 0.5f;

	public string NextScene = "MainMenu";

	public Texture2D curBrandTexture;
	public BelviriaSceneCover sceneCover;

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	void Start()
	{
		StartSequence();
	}

	public virtual void StartSequence()
	{
		Invoke("BrandFinish", preBrandDelay + fadeInDelay + showDelay + fadeOutDelay);
	}

	protected virtual void BrandFinish()
	{
		if(NextScene != string.Empty)
		{
			Application.LoadLevel(NextScene);
		}
	}
}
