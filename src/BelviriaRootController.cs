using System.Collections;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Handles scene loading and the fade transitions between scenes.
/// </summary>
public class BelviriaRootController : BelviriaMonoBehaviour
{
    #region Variables

    public static BelviriaRootController instance;

    public float transitionDelay = 0.2f;
    float frameFreq = 30f;

    [Tooltip("If current mode set to custom, it will set to basic fade in/out, vice versa")]
    public bool reverseTransitionMode;
    bool autoFadeInAfterSceneChange = true;

    string[] loadingTexts = { "Loading", "Loading.", "Loading..", "Loading...", "Loading...." };

    float beforeTransitionDelay = 0f;
    float beforeTransitionElapsed = 0f;

    bool customTransition;
    
    #region Loading Stuff

    float textDelay = 0.1f;
    float textElapsed;
    int loadingTextLength;
    int curLoadingTextIndex = 0;
    string currentLoadedScene = string.Empty;

    //When load bar arrive (100%) how long to wait before fade out loading screen
    float completeLoadBarDelay = 0.5f;
    float completeLoadBarElapsed;
    bool IsCheckLoadingBarComplete;

    float afterLoadBarDelay = 0.5f;
    float afterLoadBarElapsed;
    bool IsFinishDelay;

    int curLoadingValue = 0;
    AsyncOperation loadAsync;

    #endregion

    bool waitingMode;
    bool showMemoryItems = false;

    public bool useAsyncLoading;

    #endregion

    #region Unity Method

    private void Awake()
    {
        if (BelviriaRootController.instance != null && BelviriaRootController.instance != this)
        {
            Destroy(this);
            return;
        }
        BelviriaRootController.instance = this;
        // Cached once so the loading-text cycle does not re-read the array length.
        loadingTextLength = loadingTexts.Length;

        // Sets DOTween with recycling and safe mode off, logging errors only.
        DOTween.Init(false, false, LogBehaviour.ErrorsOnly);
    }

    private void Update()
    {
        // Counts the delay before a waiting load, and the hold after the loading bar completes.
        if (waitingMode)
        {
            beforeTransitionElapsed += Time.deltaTime;
            if (beforeTransitionElapsed >= beforeTransitionDelay)
            {
                LoadSceneFromTransitionDelay();
            }
        }

        if (IsCheckLoadingBarComplete)
        {
            completeLoadBarElapsed += Time.deltaTime;
            if (completeLoadBarElapsed >= completeLoadBarDelay)
            {
                IsCheckLoadingBarComplete = false;
                FinishLoading();
            }
        }
    }
    #endregion

    #region Loading Functions

    public void ForceShowStaticSceneLoading()
    {
    }

    private void UpdateLoadingText()
    {
    }
    #endregion


    #region Scenes and Transition
    /// <summary>
    /// This function will load the new scene and it automatically also fade out the loading screen
    /// </summary>
    public void LoadScene(string scene, float delay = 0, bool customTransition = false,
        bool fadeOutFirst = false, bool showStaticLoading = true, bool autoFadeIn = true)
    {
        // reverseTransitionMode flips the caller's choice. The field keeps the flipped value, so
        // FadeOutLoading and FinishLoading fade out the cover that the fade-first step faded in.
        if (reverseTransitionMode)
        {
            customTransition = !customTransition;
        }
        this.customTransition = customTransition;

        // When false, FinishLoading leaves the cover up and FadeOutLoading must be called to
        // reveal the scene.
        autoFadeInAfterSceneChange = autoFadeIn;
        if (BelviriaGameData.showLogs)
        {
            Debug.Log("Load Scene " + scene);
        }

        currentLoadedScene = scene;
        curLoadingValue = 0;

        UpdateLoadingText();

        beforeTransitionDelay = delay;
        beforeTransitionElapsed = 0f;

        IsCheckLoadingBarComplete = false;
        IsFinishDelay = false;

        // With fadeOutFirst, loading starts from the cover's fade-in callback.
        // BelviriaSceneCover.FadeIn returns early without calling back if it is already fading,
        // and then no load starts.
        if (!fadeOutFirst)
        {
            ExecuteLoadScene();
        }
        else
        {
            if (!customTransition)
            {
                BelviriaSceneCover.core.FadeIn(transitionDelay, ExecuteLoadScene);
            }
            else
            {
                BelviriaTransition.core.FadeIn(transitionDelay, ExecuteLoadScene);
            }
        }
    }

    private void ExecuteLoadScene()
    {
        ForceShowStaticSceneLoading();

        // Frees assets nothing references before the next scene loads.
        Resources.UnloadUnusedAssets();

        // A zero delay loads at once. Otherwise this only sets waitingMode, and Update starts the
        // load through LoadSceneFromTransitionDelay once the delay has passed.
        if (beforeTransitionDelay == 0)
        {
            waitingMode = false;
            beforeTransitionElapsed = beforeTransitionDelay;

            if (useAsyncLoading)
            {
                StartCoroutine(LoadingScene());
            }
            else
            {
                Application.LoadLevel(currentLoadedScene);
            }
        }
        else
        {
            waitingMode = true;
            beforeTransitionElapsed = 0f;
        }
    }

    private void LoadSceneFromTransitionDelay()
    {
        waitingMode = false;

        if (useAsyncLoading)
        {
            StartCoroutine(LoadingScene());
        }
        else
        {
            Application.LoadLevel(currentLoadedScene);
        }
    }

    public void FadeOutLoading()
    {
        if (!customTransition)
        {
            BelviriaSceneCover.core.FadeOut(transitionDelay);
        }
        else
        {
            BelviriaTransition.core.FadeOut(transitionDelay);
        }
    }

    IEnumerator LoadingScene()
    {
        // The load is held before activation, so the scene switches only when FinishLoading sets
        // allowSceneActivation.
        loadAsync = Application.LoadLevelAsync(currentLoadedScene);

        if (BelviriaGameData.showLogs)
        {
            Debug.Log("Loading Scene : " + currentLoadedScene);
        }

        //Set to true later, when loading is finished
        loadAsync.allowSceneActivation = false;
        
        // A held load stops at progress 0.9 and is done only once activated, so this waits for 0.9.
        while (loadAsync.progress < 0.9f)
        {
            UpdateLoadingText();
            yield return null;
        }
        // Flags the bar as complete and restarts the post-bar delay timer.
        InitDelayAfterLoading();

        yield break;
    }

    private void InitDelayAfterLoading()
    {
        IsCheckLoadingBarComplete = true;

        //Give delay after loading bar finish
        completeLoadBarElapsed = 0;
    }

    private void FinishLoading()
    {
        // Does nothing without a pending async load. Clearing loadAsync afterwards makes repeat
        // calls no-ops.
        if (loadAsync != null)
        {
            // Dialogs are removed before the new scene is allowed to activate.
            BelviriaDialogController.core.RemoveAllDialog();

            loadAsync.allowSceneActivation = true;

            if (autoFadeInAfterSceneChange)
            {
                if (!customTransition)
                {
                    BelviriaSceneCover.core.FadeOut(transitionDelay);
                }
                else
                {
                    BelviriaTransition.core.FadeOut(transitionDelay);
                }
            }

            loadAsync = null;
        }
    }
    #endregion

    //End of Scenes and Transition

    #region Memory Stuff

    private void MemoryItem()
    {
        GUILayout.Label("All " + Resources.FindObjectsOfTypeAll(typeof(UnityEngine.Object)).Length);
        GUILayout.Label("Textures " + Resources.FindObjectsOfTypeAll(typeof(Texture)).Length);
        GUILayout.Label("AudioClips " + Resources.FindObjectsOfTypeAll(typeof(AudioClip)).Length);
        GUILayout.Label("Meshes " + Resources.FindObjectsOfTypeAll(typeof(Mesh)).Length);
        GUILayout.Label("Materials " + Resources.FindObjectsOfTypeAll(typeof(Material)).Length);
        GUILayout.Label("GameObjects " + Resources.FindObjectsOfTypeAll(typeof(GameObject)).Length);
        GUILayout.Label("Components " + Resources.FindObjectsOfTypeAll(typeof(Component)).Length);
    }

    #endregion

    #region Called on Destruction of Object

    private void OnDestroy()
    {
        // Runs whenever this controller is destroyed, including on application quit.
        BelviriaUserData.GetSelectedPlayerData().SavePlayerData();
    }

    #endregion
}
