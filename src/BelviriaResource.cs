/*
 * Holds the scene's shared assets (tile arrays, item sprites, audio clips and effect transforms)
 * and the audio sources that play them, reached through a static instance set in Awake. Each of
 * the two music sources starts a new clip with a fade-in from silence, and its fade-out stops the
 * source and clears its clip when the tween ends. Sound effects go through PlaySE, which uses a
 * short countdown run in Update to drop a repeat of the same clip. Name lookups scan a list or
 * array in order, while numeric tile lookups index the arrays directly.
 */
using System.Collections.Generic;
using DG.Tweening;
using PathologicalGames;
using UnityEngine;
using UnityEngine.Audio;

public class BelviriaResource : BelviriaMonoBehaviour
{
    #region Variables

    /// <summary>
    /// Set by the first instance to run Awake; a later instance destroys only its own component,
    /// not its GameObject.
    /// </summary>
    public static BelviriaResource instance;

    [Header("Tiles")]
    public BelviriaPlatformTile[] platformTiles;

    [Header("Tile Object")]
    public BelviriaTileObject[] platformTileObjects;

    [Header("Sprites")]
    public Sprite[] gameItemSprites;

    [Header("BGM and Audios")]
    [Header("Attributes")]

    public AudioClip mainMenuBGM;
    public AudioClip gameBGM01;
    public AudioClip selectSfx;
    public AudioClip hoverSfx;
    public AudioClip rouletteItemSfx;
    public AudioClip getItemSFX;
    public AudioClip tileBreakSFX;
    public AudioClip fanfareSFX;
    public AudioClip fanfareSFX2;
    public AudioClip fallSfx;
    public AudioClip getCoinSfx;
    public AudioClip teleportSfx;
    public AudioClip getSingleCoinSfx;

    [Header("Basic Visual Effects")]

    [Header("Basic Weapon Sound Effects")]

    public Transform confettiEffect;
    public Transform pickupEffect;
    public Transform confusedEffect;

    [Header("Audio Sources")]
    public AudioSource bgmSource;
    public AudioSource gameBgmSource;
    public AudioSource sfxSource;
    public AudioSource voiceFxSource;
    public AudioSource ambienceSource;

    public AudioMixer masterMixer;

    public List<AudioClip> allChatAudio;

    /// <summary>
    /// Window in seconds for dropping a repeated clip in PlaySE(AudioClip). With a frame time above
    /// it, for example 0.016 s, the next Update drives the countdown below zero and clamps it, so
    /// only repeats within the same frame are dropped.
    /// </summary>
    private float sfxDelay = 0.002f;
    private float sfxElapsed;
    /// <summary>
    /// Last clip passed to PlaySE(AudioClip); only a repeat of this clip can be dropped.
    /// </summary>
    private AudioClip lastSEClip;

    /// <summary>
    /// Looked up once in Awake from the pool registry under the name "UI".
    /// </summary>
    private SpawnPool uiPool;
    #endregion

    private void Awake()
    {
        if (BelviriaResource.instance != null && BelviriaResource.instance != this)
        {
            Destroy(this);
            return;
        }
        BelviriaResource.instance = this;

        uiPool = PoolManager.Pools["UI"];
    }

    private void Update()
    {
        // The countdown is clamped to exactly zero because PlaySE tests for sfxElapsed != 0.
        if (sfxElapsed > 0)
        {
            sfxElapsed -= Time.deltaTime;
            if (sfxElapsed <= 0)
            {
                sfxElapsed = 0;
            }
        }
    }

    /// <summary>
    /// Asking for the clip that is already assigned returns without restarting it or touching the
    /// volume. A new clip first kills any tween on the source, such as a fade-out whose completion
    /// would otherwise stop the source and clear the new clip. It then plays from volume 0 and
    /// fades to 1 over one second.
    /// </summary>
    public void PlayBGM(AudioClip clip)
    {
        if (bgmSource.clip != clip)
        {
            if (DOTween.IsTweening(bgmSource))
            {
                bgmSource.DOKill();
            }
            bgmSource.Stop();
            bgmSource.clip = clip;
        }
        else
        {
            return;
        }
        bgmSource.Play();
        bgmSource.volume = 0f;
        bgmSource.DOFade(1f, 1f);
    }

    /// <summary>
    /// Same steps as PlayBGM on the game music source, with a 1.5 second fade-in.
    /// </summary>
    public void PlayGameBGM(AudioClip clip)
    {
        if (gameBgmSource.clip != clip)
        {
            if (DOTween.IsTweening(gameBgmSource))
            {
                gameBgmSource.DOKill();
            }
            gameBgmSource.Stop();
            gameBgmSource.clip = clip;
        }
        else
        {
            return;
        }
        gameBgmSource.Play();
        gameBgmSource.volume = 0f;
        gameBgmSource.DOFade(1f, 1.5f);
    }

    /// <summary>
    /// Stops the source and clears its clip when the fade ends, even if targetVolume is above zero.
    /// Clearing the clip lets a later PlayBGM with the same clip start again instead of returning
    /// early.
    /// </summary>
    public void FadeOutBGM(float targetVolume = 0f, float duration = 0.5f)
    {
        bgmSource.DOFade(targetVolume, duration).OnComplete(FadeOutBGMComplete);
    }

    public void FadeOutGameBGM(float targetVolume = 0f, float duration = 0.5f)
    {
        gameBgmSource.DOFade(targetVolume, duration).OnComplete(FadeOutGameBGMComplete);
    }

    private void FadeOutBGMComplete()
    {
        bgmSource.Stop();
        bgmSource.clip = null;
    }

    private void FadeOutGameBGMComplete()
    {
        gameBgmSource.Stop();
        gameBgmSource.clip = null;
    }

    /// <summary>
    /// Without fading the volume changes at once; with fading it moves over 0.3 s and leaves the
    /// clip assigned.
    /// </summary>
    public void SetBGMVolume(float volume, bool fading = false)
    {
        if (!fading)
        {
            bgmSource.volume = volume;
        }
        else
        {
            bgmSource.DOFade(volume, 0.3f);
        }
    }

    /// <summary>
    /// A call is dropped only while the window is open and the clip equals the last one. A
    /// different clip always plays and restarts the window.
    /// </summary>
    public void PlaySE(AudioClip clip)
    {
        if (sfxElapsed != 0 && clip == lastSEClip)
        {
            return;
        }
        sfxElapsed = sfxDelay;
        lastSEClip = clip;
        sfxSource.PlayOneShot(clip);
    }

    public void PlayVoice(AudioClip clip)
    {
        voiceFxSource.PlayOneShot(clip);
    }

    /// <summary>
    /// Plays the first entry of allChatAudio whose name equals id on the voice source; with no
    /// match nothing plays.
    /// </summary>
    public void PlayChatSE(string id)
    {
        int totalChatSE = allChatAudio.Count;
        for (int i = 0; i < totalChatSE; i++)
        {
            AudioClip ac = allChatAudio[i];

            if (id == ac.name)
            {
                voiceFxSource.PlayOneShot(ac);
                break;
            }
        }
    }

    /// <summary>
    /// Same name lookup over allChatAudio, but it plays on the effects source and skips the repeat
    /// window.
    /// </summary>
    public void PlaySE(string id)
    {
        int totalChatSE = allChatAudio.Count;
        for (int i = 0; i < totalChatSE; i++)
        {
            AudioClip ac = allChatAudio[i];

            if (id == ac.name)
            {
                sfxSource.PlayOneShot(ac);
                break;
            }
        }
    }

    /// <summary>
    /// Returns the first sprite whose name equals id, skipping empty slots, or null when none
    /// matches.
    /// </summary>
    public Sprite GetItemSprite(string id)
    {
        int totalSprite = gameItemSprites.Length;

        for (int i = 0; i < totalSprite; i++)
        {
            Sprite res = gameItemSprites[i];

            if (res == null)
            {
                continue;
            }

            if (res.name == id)
            {
                return res;
            }
        }

        return null;
    }

    public void PlaySelectSFX()
    {
        PlaySE(selectSfx);
    }

    public void PlayHoverSFX()
    {
        PlaySE(hoverSfx);
    }

    /// <summary>
    /// Indexes directly, so tileID must be within the array.
    /// </summary>
    public BelviriaPlatformTile GetPlatformTile(int tileID)
    {
        return platformTiles[tileID];
    }

    /// <summary>
    /// Object IDs are 1-based: 0 means no object and returns null, and ID n reads slot n-1, so ID 1
    /// gives the first element.
    /// </summary>
    public BelviriaTileObject GetPlatformTileObject(int tileID)
    {
        if (tileID == 0)
        {
            return null;
        }
        return platformTileObjects[tileID - 1];
    }

    public SOTilePack GetTilePack(string id)
    {
        // Resources.Load returns null for a missing asset, and the as cast also yields null if the
        // asset is not an SOTilePack.
        return Resources.Load(HGC.RESOURCE_TILE_PATH + "/" + id, typeof(SOTilePack)) as SOTilePack;
    }
}
