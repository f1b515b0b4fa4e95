/*
 * Drives the main menu screen. Awake registers it as the static core, and Start initialises the
 * sub-options and sets the title elements to their starting poses. Activate either slides the
 * panel in with DOTween or, when returning from offline gameplay, reopens level selection on top
 * of the chapter menu. Button handlers play the select sound or hide the sub-options panel, then
 * open a menu and pass it the object to restore on close. Update maps Escape to closing the newest
 * dialog or menu, or to asking to quit. InitAnimation must run before Animate, which tweens from
 * the positions it sets.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MainMenu : BelviriaMonoBehaviour {
    /// <summary>
    /// Set in Awake to the instance that woke last, so a second MainMenu in the scene would replace
    /// the first for every caller.
    /// </summary>
    public static MainMenu core;

    public Camera mainMenuCamera;
    public Transform mainPanel;

    [Header("Controller")]
    public BelviriaGameMgr gameManager;

    [Header("Menu")]
    public BelviriaMenuShop shopMenu;
    public BelviriaMenuIA iaMenu;
    public BelviriaMenuCredits creditMenu;
    public BelviriaMenuChapter chapterMenu;
    public BelviriaMenuLevelSelection levelSelectionMenu;
    public BelviriaBuyChapterDialog buyChapterDialog;
    public BelviriaMenuFriend menuFriend;
    public BelviriaSubOptions subObtions;

    [Header("Buttons")]
    public RectTransform[] buttons;

    public RectTransform topPanelTransform;

    [Header("Game Title")]
    public Image floatingIsland;
    public Image bunny;
    public Image carrot;
    public Image cuteText;
    public Image munchText;
    public Image seagull1;
    public Image seagull2;
    public RectTransform friendTransform;

    void Awake()
    {
        core = this;
    }

    // Use this for initialization
    void Start()
    {
        // Without user data Start returns early, which leaves the sub-menus uninitialised and the
        // title elements at their editor positions.
        if(BelviriaUserData.core == null) {
            return;
        }
        subObtions.InitMenus();
        InitAnimation();
    }

    public void Activate()
    {
        mainMenuCamera.gameObject.SetActive(true);
        gameObject.SetActive(true);

        // An offline return skips the intro. The main panel is recorded as last deactivated and
        // the chapter menu is pushed onto the shared active-menu stack, so Escape and back steps
        // unwind through the chapter menu to the panel. An online return replays the normal intro
        // instead.
        if(BelviriaGameData.fromGameplay) {
            if(!gameManager.IsOnlineMode) {
                BelviriaMenu.lastDeactivateGO.Add(mainPanel.gameObject);

                BelviriaMenu.activeMenus.Add(chapterMenu);
                chapterMenu.UpdateChapterData();
                levelSelectionMenu.Activate(chapterMenu.gameObject);

            } else {
                InitAnimation();
                mainPanel.gameObject.SetActive(true);
                Animate();
            }

            // The flag is cleared here so that later Activate calls, the Escape handler and the
            // shop and coin buttons treat the menu as opened normally.
            BelviriaGameData.fromGameplay = false;
        } else {
            InitAnimation();
            Animate();
        }


        if(BelviriaResource.instance != null) {
            BelviriaResource.instance.PlayBGM(BelviriaResource.instance.mainMenuBGM);
        }

        // Re-enables the Escape handling in Update, which ignores the key while this flag is set.
        BelviriaMenu.freezeEscapeBtn = false;

        BelviriaServiceAnalytics.core.SendView("Scene_MainMenu");
    }

    public void Deactivate()
    {
        mainMenuCamera.gameObject.SetActive(false);
        gameObject.SetActive(false);
        mainPanel.gameObject.SetActive(false);
    }

    private void FadeOutSPTransition()
    {
        // Animate is handed to the transition's FadeOut as a callback, so the intro tweens start
        // when that call invokes it.
        BelviriaSPTransition.core.FadeOut(Animate);
    }

    public void OnStartGame()
    {
        Deactivate();
        gameManager.Activate();
        if(BelviriaResource.instance != null) {
            BelviriaResource.instance.PlaySelectSFX();
            BelviriaResource.instance.FadeOutBGM(0.5f, 0.5f);
            BelviriaResource.instance.PlayGameBGM(BelviriaResource.instance.gameBGM01);
        }
    }

    void ChangeToGamePlay()
    {
        Application.LoadLevel("GamePlay");
    }

    public void OnCreditTriggered()
    {
        // The select sound plays here only when the sub-options panel was not open; otherwise
        // hiding that panel takes the place of the click sound.
        if(subObtions.IsShowing) {
            subObtions.HideMenus();
        } else {
            if(BelviriaResource.instance != null) {
                BelviriaResource.instance.PlaySelectSFX();
            }
        }
        creditMenu.Activate(mainPanel.gameObject);
    }

    public void OnQuit()
    {
        if(BelviriaResource.instance != null) {
            BelviriaResource.instance.PlaySelectSFX();
        }
        // ExecuteQuit is passed as the confirm callback, and no cancel callback is given.
        BelviriaDialogController.core.AddDialog(DialogType.Dialog_OkCancel, "Confirmation", "Are you sure you want to exit?", 2, ExecuteQuit, null, "Ok", "Cancel");
    }

    void ExecuteQuit()
    {
        Application.Quit();
    }

    public void SelectStage(BelviriaMapStageBtn map, string id)
    {
    }

    public void InitAnimation()
    {
        // The top panel is parked 570 units up and, below, each button 575 units to the right, so
        // that Animate can slide them back to 0. The bunny and carrot are reset to fixed start
        // points.
        topPanelTransform.anchoredPosition = new Vector2(0, 570);

        bunny.GetComponent<RectTransform>().anchoredPosition = new Vector2(152, 45);
        carrot.GetComponent<RectTransform>().anchoredPosition = new Vector2(27.6f, 65f);

        BelviriaMenuBottom.core.InitAnimation(true, false, true);

        // Only x is changed, so each button keeps its own vertical place in the list.
        int length = buttons.Length;
        for(int i = 0; i < length; i++) {
            Vector2 pos = buttons[i].anchoredPosition;
            pos.x = 575;
            buttons[i].anchoredPosition = pos;
        }
    }

    public void Animate()
    {
        BelviriaMenuBottom.core.AnimateIn(true, false, true);

        // The tweens run side by side. The panel drops in over 0.5 s, the carrot falls with a
        // bounce after 0.3 s, and the bunny moves from (152,45) to (200,100) after 0.8 s.
        topPanelTransform.DOAnchorPosY(0, 0.5f).SetEase(Ease.OutBack);

        bunny.GetComponent<RectTransform>().DOAnchorPos(new Vector2(200, 100), 0.4f).SetDelay(0.8f);
        carrot.GetComponent<RectTransform>().DOAnchorPosY(-65.4f, 0.5f).SetEase(Ease.OutBounce).SetDelay(0.3f);

        // Each button starts 0.1 s after the one before it. For example, with four buttons the
        // last starts at 0.3 s and settles at 0.8 s.
        for (int i = 0; i < buttons.Length; i++) {
            buttons[i].DOAnchorPosX(0, 0.5f).SetEase(Ease.OutBack).SetDelay(i * 0.1f);
        }
    }

    public void AnimateOut()
    {
        BelviriaMenuBottom.core.AnimateOut(true, false, true);

        // The exit tweens are shorter, at 0.3 s. Buttons leave to the left at -575, the side
        // opposite where InitAnimation parks them, and the bunny and carrot are not moved.
        topPanelTransform.DOAnchorPosY(570, 0.3f);

        for (int i = 0; i < buttons.Length; i++) {
            buttons[i].DOAnchorPosX(-575, 0.3f);
        }
    }

    public void OnPlayButtonTriggered()
    {
        if(subObtions.IsShowing) {
            subObtions.HideMenus();
        } else {
            if(BelviriaResource.instance != null) {
                BelviriaResource.instance.PlaySelectSFX();
            }
        }
        // The main panel is passed as the object the chapter menu restores when it closes.
        AnimateOut();
        chapterMenu.Activate(mainPanel.gameObject);
    }

    public void OnBuildLevelTriggered()
    {
        if(BelviriaResource.instance != null) {
            BelviriaResource.instance.PlaySelectSFX();
        }
        BelviriaDialogController.core.AddDialog(DialogType.Dialog_Ok, string.Empty, "Coming Soon !!");
    }

    public void OnTimeAttackTriggered()
    {
        if(BelviriaResource.instance != null) {
            BelviriaResource.instance.PlaySelectSFX();
        }
        BelviriaDialogController.core.AddDialog(DialogType.Dialog_Ok, string.Empty, "Coming Soon !!");
    }

    public void OnPlusCoinTriggered()
    {
        if(subObtions.IsShowing) {
            subObtions.HideMenus();
        } else {
            if(BelviriaResource.instance != null) {
                BelviriaResource.instance.PlaySelectSFX();
            }
        }

        // The first visible screen is used as the return target for the coin-purchase menu. Shop,
        // chapter, level selection, chest reward and game over are checked in that order, and null
        // is passed when none of them is showing.
        if(shopMenu.gameObject.activeSelf) {
            iaMenu.Activate(shopMenu.gameObject);
        } else if(chapterMenu.gameObject.activeSelf) {
            iaMenu.Activate(chapterMenu.gameObject);
        } else if(levelSelectionMenu.gameObject.activeSelf) {
            iaMenu.Activate(levelSelectionMenu.gameObject);
        } else if(gameManager.chestRewardWindow.gameObject.activeSelf) {
            iaMenu.Activate(gameManager.chestRewardWindow.gameObject);
        } else if(gameManager.gameOver.gameObject.activeSelf) {
            // On the game-over screen after gameplay, the return target is the game-over light
            // effect object; otherwise it is the main panel.
            if(BelviriaGameData.fromGameplay) {
                iaMenu.Activate(BelviriaGameMgr.core.gameOver.lightFx);
            } else {
                iaMenu.Activate(mainPanel.gameObject);
            }
        } else {
            iaMenu.Activate(null);
        }
    }

    public void OnShopTriggered()
    {
        if(subObtions.IsShowing) {
            subObtions.HideMenus();
        } else {
            if(BelviriaResource.instance != null) {
                BelviriaResource.instance.PlaySelectSFX();
            }
        }

        // After gameplay the shop returns to the game-over light effect object instead of the main
        // panel.
        if(BelviriaGameData.fromGameplay) {
            shopMenu.Activate(BelviriaGameMgr.core.gameOver.lightFx);
        } else {
            shopMenu.Activate(mainPanel.gameObject);
        }
    }

    public void OnLeaderboardTriggered()
    {
        if(BelviriaResource.instance != null) {
            BelviriaResource.instance.PlaySelectSFX();
        }
        BelviriaServiceCenter.core.ShowLeaderBoardByID("YOUR_LEADERBOARD_ID");
        BelviriaServiceAnalytics.core.Log("Open_Leaderboard", "-");
    }

    public void OnAchievementTriggered()
    {
        if(BelviriaResource.instance != null) {
            BelviriaResource.instance.PlaySelectSFX();
        }
        BelviriaServiceCenter.core.ShowAchievement();
        BelviriaServiceAnalytics.core.Log("Open_Achievement", "-");
    }

    public void OnShareBtnTriggered()
    {
        if(BelviriaResource.instance != null) {
            BelviriaResource.instance.PlaySelectSFX();
        }
        // The flag is set before leaving for the share screen so that OnApplicationPause can thank
        // the player on return.
        BelviriaGameData.shareButtonTriggered = true;
        BelviriaServiceSocialNetwork.core.ShareFB();
        BelviriaServiceAnalytics.core.Log("OnClick_Share_Facebook", "-");
    }

    public void OnShareTwitterBtnTriggered()
    {
        if(BelviriaResource.instance != null) {
            BelviriaResource.instance.PlaySelectSFX();
        }
        BelviriaGameData.shareButtonTriggered = true;
        BelviriaServiceSocialNetwork.core.ShareTwitter();
        BelviriaServiceAnalytics.core.Log("OnClick_Share_Twitter", "-");
    }

    void OnApplicationPause(bool cond)
    {
        // Unity passes false here when the app resumes. The flag is cleared first, so the
        // thank-you dialog appears once per share click and only after a share button set it.
        if(!cond) {
            if(BelviriaGameData.shareButtonTriggered) {
                BelviriaGameData.shareButtonTriggered = false;
                BelviriaDialogController.core.AddDialog(DialogType.Dialog_Ok, string.Empty, "Thank you for Sharing !! ");
                if(BelviriaResource.instance != null) {
                    BelviriaResource.instance.PlaySelectSFX();
                }
            }
        }
    }

    public void OnWatchAdsTriggered()
    {
        if(BelviriaResource.instance != null) {
            BelviriaResource.instance.PlaySelectSFX();
        }
        // WatchAdsComplete is handed to the video service as the completion callback.
        BelviriaServiceVideoAds.core.PlayVideo(true, WatchAdsComplete, string.Empty);
        BelviriaServiceAnalytics.core.Log("OnClick_WatchVideoAds", "-");
    }

    public void OnFriendButtonTriggered()
    {
        if(BelviriaResource.instance != null) {
            BelviriaResource.instance.PlaySelectSFX();
        }
        menuFriend.Activate();
        BelviriaServiceAnalytics.core.Log("OnClick_FriendButton", "-");
    }

    void WatchAdsComplete(int coin)
    {
        BelviriaSavePlayer userData = BelviriaUserData.GetSelectedPlayerData();
        // The fixed bonus is added to the selected player's coins and saved before the labels
        // refresh, so every coin display reads the stored total.
        userData.coins += BelviriaGameData.WATCH_ADS_COIN_BONUS;
        userData.SavePlayerData();

        RefreshAllCoinInfo();

        BelviriaDialogController.core.AddDialog(DialogType.Dialog_Ok, string.Empty, "Thank you for watching\nYou have rewarded " + BelviriaGameData.WATCH_ADS_COIN_BONUS + " coins");

        if(BelviriaResource.instance != null) {
            BelviriaResource.instance.PlaySE(BelviriaResource.instance.getCoinSfx);
        }
        BelviriaServiceAnalytics.core.Log("WatchVideoAds_Complete", "-");
    }

    public void RefreshAllCoinInfo()
    {
        // Every screen that shows a coin count is updated together, so a change made from any one
        // of them appears on all of them.
        shopMenu.RefreshCoinInfo();
        iaMenu.RefreshCoinInfo();
        chapterMenu.RefreshCoinInfo();
        levelSelectionMenu.RefreshCoinInfo();
        gameManager.RefreshCoinInfo();
    }

    void Update()
    {
        // Escape is handled only while no dialog is queued and not on a return from gameplay. The
        // buy-chapter dialog is closed first, then the friend menu, then the newest entry on the
        // active-menu stack. When nothing is open, an exit prompt appears instead.
        if (BelviriaDialogController.core != null && BelviriaDialogController.core.GetDialogLength() == 0) {
            if (Input.GetKeyUp(KeyCode.Escape) && !BelviriaGameData.fromGameplay) {
                bool exitPromptShown = false;
                // While freezeEscapeBtn is set, the key press is ignored entirely.
                if (!BelviriaMenu.freezeEscapeBtn) {
                    if (buyChapterDialog.gameObject.activeSelf) {
                        buyChapterDialog.Deactivate();
                    } else if (menuFriend.gameObject.activeSelf) {
                        menuFriend.Deactivate();
                    } else {
                        if (BelviriaMenu.activeMenus.Count > 0) {
                            BelviriaMenu menu = BelviriaMenu.activeMenus[BelviriaMenu.activeMenus.Count - 1];
                            menu.Deactivate();
                        } else {
                            exitPromptShown = true;
                            // The notification service is switched on together with the exit
                            // prompt, and CancelExitGame switches it off if the player stays.
                            BelviriaServiceNotification.core.ActivateNotif();
                            BelviriaDialogController.core.AddDialog(DialogType.Dialog_OkCancel, string.Empty, "Exit Game ?", 2, ExitGame, CancelExitGame);
                        }
                    }
                }

                // The select sound plays here only for the exit prompt; closing the buy-chapter
                // dialog gets its sound from that dialog's own Deactivate.
                if (exitPromptShown == true) {
                    if (BelviriaResource.instance != null) {
                        BelviriaResource.instance.PlaySelectSFX();
                    }
                }
            }
        }
    }

    void ExitGame()
    {
        Application.Quit();
    }

    void CancelExitGame()
    {
        BelviriaServiceNotification.core.DeactivateNotif();
    }
}
