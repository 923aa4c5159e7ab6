/*
 * Drives the game's on-screen interface: it tracks which main window is showing, opens and closes
 * pop-ups over it, and turns player button presses into calls on the other managers and on
 * EventManager. ChangeState and OpenModalWindow are the two ways windows switch. Each of them also
 * refreshes the bottom button row through SwitchDownButtons and starts or stops the gacha counter
 * through CheckGacha. Awake must find every manager before Start initialises the gacha and the
 * purchase buttons. Gameplay code then pushes scores, counters and tutorial prompts in through the
 * public Set, Prepare and Reset methods, which mostly set text and fire Animator triggers.
 */
using System.Collections;
using Scripts.Utilities;
using UnityEngine;
using UnityEngine.UI;

public class GuiManager : MonoBehaviour {

    private ShopManager shopManager;
    private AchivmentsManager achivmentsManager;
    private GachaControl gachaControl;
    private NativeShare nativeShare;
    private ParticlesManager particlesManager;
    private GameManager gameManager;
    private IAPManager iapManager;
    private CameraControl cameraControl;
    private GoldenShopControl goldenShopControl;
    private ScreenShooter screenShooter;


    [SerializeField] private RectTransform gamePlay, menu, always, weapons, achivments, about, comboTimerRect, goldenShop, language, downButtonGroup;
    [SerializeField] private Image weaponsButtonImage, achievementsButtonImage, fadeImage, smileImage;
    [SerializeField] private Color activeColor;
    [SerializeField] private Animator signWeaponsAnim, signAchivmentsAnim, buttonWeaponsAnim, buttonAchivmentsAnim, coinsAnim, turnCountAnim, arrowUpAnim, tutorAnim;
    [SerializeField] private Animator pricingAnim, comboTimerAnim, attemptsAnim, currentTextAnim, pointsAnim, currentNumberAnim, currentNumberCopyAnim, smileAnim, bestNumberAnim;
    [SerializeField] private GameObject boomParticles, newRecord, newRecordNotify, flash, shareReward, disclaimer, newRecordTextGo;
    [SerializeField] private GameObject weaponsPack1Button, weaponsPack2Button, weaponsPack3Button, weaponsPack4Button, weaponsPack5Button, weaponsPack6Button;
    [SerializeField] private GameObject weaponsPack1Okay, weaponsPack2Okay, weaponsPack3Okay, weaponsPack4Okay, weaponsPack5Okay, weaponsPack6Okay;
    [SerializeField] private Image[] attemptsImages;
    [SerializeField] private Text[] attemptsNumbers;
    [SerializeField] private Text[] buttonsText;
    [SerializeField] private Text gameModeText, coinsText, bestText, bestNumber, currentNumber, currentNumberAnimCopy, currentText, arrowUpText, pricingCount, pricingCombo, pointsText;
    [SerializeField] private Text nextModeButtonText, prevModeButtonText, recordText;
    [SerializeField] private Transform prevModeButton, nextModeButton;
    [SerializeField] private Transform rewardButton, aboutButton, leaderButton, shareButton;
    [SerializeField] private Transform collectButton, bagesButton, noAdsButton, restoreButton, restoreButton2;
    [SerializeField] private Transform arrowUp, droneMessage, arrowLeft, zenCombo, endlessPrize, targetChest;
    [SerializeField] private Transform fullTutor, popUpReviveToReward, popUpRestoreComplete;
    [SerializeField] private Transform starterPackBuyButton, starterPackOkay, endlessTakeShoot;
    [SerializeField] private Transform popUpNoConnection, popUpNewVersion;

    /// <summary>
    /// Handle to the running combo-bar coroutine, kept so that a new start or an exit can stop it
    /// first.
    /// </summary>
    private Coroutine comboTimer;
    /// <summary>
    /// Full width of the combo bar, captured in Awake before any shrink runs, so every restart
    /// begins from the full bar.
    /// </summary>
    private float startWidthComboTimer;

    /// <summary>
    /// These four flags record whether a sign or pulse trigger has already been sent, so the same
    /// trigger is not fired again while it is still showing.
    /// </summary>
    private bool weaponSigned = false;
    private bool weaponAnimated = false;
    private bool achievementSigned = false;
    private bool achievementAnimated = false;
    /// <summary>
    /// Set only by OpenModalWindow; while it is true, Escape closes the golden shop instead of
    /// acting on the current state.
    /// </summary>
    private bool modalWindowOpened = false;

    /// <summary>
    /// Together these two states form a one-step history: closing the weapons or achievements
    /// window goes back to prevGuiState.
    /// </summary>
    private GuiState curGuiState;
    private GuiState prevGuiState;

    void Awake()
    {
        shopManager = FindObjectOfType<ShopManager>();
        achivmentsManager = FindObjectOfType<AchivmentsManager>();
        gachaControl = FindObjectOfType<GachaControl>();
        nativeShare = FindObjectOfType<NativeShare>();
        particlesManager = FindObjectOfType<ParticlesManager>();
        gameManager = FindObjectOfType<GameManager>();
        iapManager = FindObjectOfType<IAPManager>();
        cameraControl = FindObjectOfType<CameraControl>();
        goldenShopControl = FindObjectOfType<GoldenShopControl>();
        screenShooter = FindObjectOfType<ScreenShooter>();
        // Read here, before ComboTimerOn has ever changed sizeDelta, so the stored value is the
        // bar's full width.
        startWidthComboTimer = comboTimerRect.rect.width;
    }

	void Start ()
	{
	    // Runs after every Awake in the scene, so gacha and purchase state are set up only once
	    // the manager references are found.
	    gachaControl.Init();
	    InitAdsButtons();
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // While the new-modes tutorial is running, Escape does nothing at all.
            if (gameManager.playerData.newModsTutor)
            {
                return;
            }

            if (modalWindowOpened)
            {
                // The golden shop is the only window opened through OpenModalWindow, so a modal
                // close is always a golden shop close.
                ButtonCloseGoldenShop();
                return;
            }

            // Menu and GoldenShop have no case here, so Escape in those states does nothing.
            switch (curGuiState)
            {
                case GuiState.GamePlay: ButtonHome(); break;
                case GuiState.Achivments: ButtonCloseAchivments(); break;
                case GuiState.Weapons: ButtonCloseWeapons(); break;
                case GuiState.About: ButtonHome(); break;
                case GuiState.Language: ButtonHome(); break;
            }
        }
    }

    //Init
    #region InitAds Methods

    public void InitAdsButtons()
    {
        // Sets purchase-dependent UI. Start calls it, and it is public so it can be called again
        // after purchases change.
        var removeAds = gameManager.IsNoAdsPurchased();
        var isStarterPackPurchase = gameManager.IsStarterPackPurchase();

        noAdsButton.gameObject.SetActive(!removeAds);

        // For each weapons pack, exactly one of the buy button and the owned marker is shown,
        // depending on whether the pack is owned.
        weaponsPack1Button.SetActive(!gameManager.playerData.weaponsPack1);
        weaponsPack1Okay.SetActive(gameManager.playerData.weaponsPack1);

        weaponsPack2Button.SetActive(!gameManager.playerData.weaponsPack2);
        weaponsPack2Okay.SetActive(gameManager.playerData.weaponsPack2);

        weaponsPack3Button.SetActive(!gameManager.playerData.weaponsPack3);
        weaponsPack3Okay.SetActive(gameManager.playerData.weaponsPack3);

        weaponsPack4Button.SetActive(!gameManager.playerData.weaponsPack4);
        weaponsPack4Okay.SetActive(gameManager.playerData.weaponsPack4);

        weaponsPack5Button.SetActive(!gameManager.playerData.weaponsPack5);
        weaponsPack5Okay.SetActive(gameManager.playerData.weaponsPack5);

        weaponsPack6Button.SetActive(!gameManager.playerData.weaponsPack6);
        weaponsPack6Okay.SetActive(gameManager.playerData.weaponsPack6);

        // The bottom row sits at y 20 when the no-ads purchase is owned (its button hidden) and at
        // 50 otherwise. When gotoNextModsTutor is set, the position is left unchanged.
        if (!gameManager.playerData.gotoNextModsTutor)
        {
            downButtonGroup.anchoredPosition = new Vector2(downButtonGroup.anchoredPosition.x, removeAds ? 20 : 50);
        }

        gameManager.GeneratorEndlessTVInit();
    }

    #endregion

    //GuiState And Show Windows

    #region Base Gui Act

    public void ChangeState(GuiState state)
    {
        // Returning on the same state keeps prevGuiState intact. Without this, re-entering a state
        // would make it its own "previous" and trap the close buttons.
        if (curGuiState == state)
        {
            return;
        }

        // prevGuiState must be updated before ShowWindow, because ShowWindow hides the window of
        // prevGuiState.
        prevGuiState = curGuiState;
        curGuiState = state;
        ShowWindow(GetWindow(curGuiState));
        SwitchDownButtons(state);
        CheckGacha();
    }

    private void ReturnState()
    {
        var tempState = prevGuiState;
        prevGuiState = curGuiState;
        curGuiState = tempState;
        ShowWindow(GetWindow(curGuiState));
    }

    /// <summary>
    /// Hides the window of prevGuiState and shows the given one, so callers must set both state
    /// fields first.
    /// </summary>
    private void ShowWindow(RectTransform rect)
    {
        GetWindow(prevGuiState).gameObject.SetActive(false);
        rect.gameObject.SetActive(true);
    }

    private RectTransform GetWindow(GuiState state)
    {
        // States without a case here, including any added later, fall back to the gameplay window.
        RectTransform needWindow = gamePlay;

        switch (state)
        {
            case GuiState.GamePlay:
                needWindow = gamePlay;
                break;
            case GuiState.Menu:
                needWindow = menu;
                break;
            case GuiState.Weapons:
                needWindow = weapons;
                break;
            case GuiState.Achivments:
                needWindow = achivments;
                break;
            case GuiState.About:
                needWindow = about;
                break;
            case GuiState.GoldenShop:
                needWindow = goldenShop;
                break;
            case GuiState.Language:
                needWindow = language;
                break;
        }

        return needWindow;
    }

    public GuiState GetCurrentGuiState()
    {
        return curGuiState;
    }

    public bool IsAnyModalWindowOpened()
    {
        return modalWindowOpened;
    }

    /// <summary>
    /// Overlays a window without touching curGuiState or prevGuiState. Opening shows the modal and
    /// hides the current window; closing (value false) reverses both. The down buttons follow the
    /// modal while it is open and the current state after it closes.
    /// </summary>
    private void OpenModalWindow(GuiState state, bool value = true)
    {
        GetWindow(state).gameObject.SetActive(value);
        GetWindow(curGuiState).gameObject.SetActive(!value);

        modalWindowOpened = value;
        SwitchDownButtons(value ? state : curGuiState);
        CheckGacha();
    }

    #endregion

    //Buttons

    #region Buttons Methods

    public void ButtonSwitchMode(bool next)
    {
        // Only raises the mode-switch event; mode labels change later, when SetMode is called.
        EventManager.SwitchMode(next);
        SoundTap();
    }

    public void ButtonPlay()
    {
        achievementsButtonImage.color = Color.white;
        weaponsButtonImage.color = Color.white;

        // Leaves any weapon preview off before gameplay starts; ButtonHome and ButtonCloseWeapons
        // also disable it.
        WeaponPreview3D.Instance.Disable();
        EventManager.GamePlay();
        SoundTap();
    }

    public void ButtonRestart()
    {
        EventManager.Restart();
    }

    public void ButtonHome()
    {
        achievementsButtonImage.color = Color.white;
        weaponsButtonImage.color = Color.white;

        EventManager.Menu();
        SoundTap();
        WeaponPreview3D.Instance.Disable();
        // Hides any tutorial prompt on the way back to the menu.
        SetTutor(string.Empty, false);
    }

    public void ButtonGoldenShop()
    {
        // Without a connection only the no-connection pop-up appears, and the shop is never
        // initialised.
        if (!gameManager.IsInternetAvaliable())
        {
            SetNoConnectionPopUp();
            return;
        }

        SetTutor(string.Empty, false);
        // The shop content is initialised before its window is shown.
        goldenShopControl.Init();
        OpenModalWindow(GuiState.GoldenShop);
        SoundTap();
    }

    public void ButtonCloseGoldenShop()
    {
        OpenModalWindow(GuiState.GoldenShop, false);
        SoundTap();
    }



    public void ButtonWeapons()
    {
        SetTutor(string.Empty, false);
        // Pressing the weapons button while already in weapons acts as a toggle and closes the
        // window.
        if (curGuiState == GuiState.Weapons)
        {
            ButtonCloseWeapons();
            return;
        }

        // Closes achievements first, with full false so no restart fires. Trace from Menu: opening
        // achievements gives prev Menu; this close returns to Menu (prev Achivments); then
        // ChangeState(Weapons) sets prev back to Menu. Closing weapons therefore lands on Menu,
        // not on achievements.
        if (curGuiState == GuiState.Achivments)
        {
            ButtonCloseAchivments(false);
        }

        weaponsButtonImage.color = activeColor;

        // Opening the weapons window clears its new-item sign and button pulse.
        SignWeapons(false);
        WeaponsButtonAnim(false);
        ChangeState(GuiState.Weapons);
        shopManager.InitShop();
        WeaponPreview3D.Instance.Enable();
        SoundTap();
    }

    /// <summary>
    /// With full false (used when switching straight to achievements), the window closes without a
    /// tap sound and without restarting the round.
    /// </summary>
    public void ButtonCloseWeapons(bool full=true)
    {
        weaponsButtonImage.color = Color.white;

        // Goes back to whatever state was active before this window opened.
        ChangeState(prevGuiState);
        WeaponPreview3D.Instance.Disable();
        cameraControl.SetParametrs(true);

        if (full)
        {
            SoundTap();
            EventManager.Restart();
        }
    }

    public void ButtonAchivments()
    {
        SetTutor(string.Empty, false);
        if (curGuiState == GuiState.Achivments)
        {
            ButtonCloseAchivments();
            return;
        }

        // Mirrors ButtonWeapons: a silent close of weapons first, so prevGuiState points at the
        // window before either panel.
        if (curGuiState == GuiState.Weapons)
        {
            ButtonCloseWeapons(false);
        }

        achievementsButtonImage.color = activeColor;

        ChangeState(GuiState.Achivments);
        achivmentsManager.InitAchivments();
        SoundTap();

        // Outside the menu, a SetWeapon event is also raised after the window opens.
        if (gameManager.gameState != GameState.Menu)
        {
            EventManager.SetWeapon();
        }
    }

    public void ButtonCloseAchivments(bool full = true)
    {
        achievementsButtonImage.color = Color.white;

        ChangeState(prevGuiState);
        cameraControl.SetParametrs(true);
        if (full)
        {
            SoundTap();
            EventManager.Restart();
        }
    }

    public void ButtonLeadersBoard()
    {
        SoundTap();
        // Pushes scores to the leaderboards before the board is shown.
        gameManager.PushLeadersBoards();
        SocialHelper.Instance.ShowLeaderBoard();
        AnalyticsManager.Instance.LeadersButtonEvent();
    }

    public void ButtonAbout()
    {
        ChangeState(GuiState.About);
        SoundTap();
    }

    public void ButtonLanguage()
    {
        ChangeState(GuiState.Language);
        SoundTap();
    }

    public void ButtonRestoreIAP()
    {
        SoundTap();
        iapManager.RestoreIAP();
    }

    public void RestoreComplete()
    {
        // Darkens the screen behind the restore-complete pop-up; ButtonRestoreIAPOK undoes both.
        FadeScreen();
        popUpRestoreComplete.gameObject.SetActive(true);
    }

    public void ButtonRestoreIAPOK()
    {
        SoundTap();
        FadeScreen(false);
        // The pop-up is not deactivated here; its Animator is sent an "exit" trigger.
        popUpRestoreComplete.GetComponent<Animator>().SetTrigger("exit");
    }

    public void ButtonRate()
    {
        // Like the social buttons below, this shows the no-connection pop-up and stops when there
        // is no connection, so the achievement is not granted.
        if (!gameManager.IsInternetAvaliable())
        {
            SetNoConnectionPopUp();
            return;
        }

        Application.OpenURL(GetAppLink());
        AchivmentsControl.Instance.Rate();
        SoundTap();
    }

    /// <summary>
    /// Single store-page link used by ButtonRate, ButtonShare and ButtonNewVersionYes.
    /// </summary>
    private string GetAppLink()
    {
        return "https://play.google.com/store/apps/details?id=com.VelsaZo.Knife";
    }

    public void ButtonGoToSite(string url)
    {
        Application.OpenURL(url);
    }

    public void ButtonFaceBook()
    {
        if (!gameManager.IsInternetAvaliable())
        {
            SetNoConnectionPopUp();
            return;
        }

        Application.OpenURL("https://www.facebook.com/VelsaZo/");
        AchivmentsControl.Instance.FaceBook();
        SoundTap();
    }

    public void ButtonTwitter()
    {
        if (!gameManager.IsInternetAvaliable())
        {
            SetNoConnectionPopUp();
            return;
        }

        Application.OpenURL("https://twitter.com/CalbeRex");
        AchivmentsControl.Instance.Twitter();
        SoundTap();
    }

    public void ButtonInstagram()
    {
        if (!gameManager.IsInternetAvaliable())
        {
            SetNoConnectionPopUp();
            return;
        }

        Application.OpenURL("https://www.instagram.com/flippyknife/");
        AchivmentsControl.Instance.Instagram();
        SoundTap();
    }

    public void ButtonShare()
    {
        // The share text depends on the current window. In any other state it stays empty, so only
        // a space and the store link are shared.
        var text = string.Empty;
        switch (curGuiState)
        {
            case GuiState.Menu: text = LocalizationManager.Instance.GetTextByKey("sh_mdescr"); break;  
            case GuiState.Achivments: text = LocalizationManager.Instance.GetTextByKey("sh_bdescr"); break;
            case GuiState.Weapons: text = LocalizationManager.Instance.GetTextByKey("sh_kdescr"); break;
        }

        // Shares a screenshot together with the text and the store link appended.
        nativeShare.ShareScreenshotWithText(text + " " + GetAppLink(), "FlippyKnife.png");
        SoundTap();
        AnalyticsManager.Instance.ShareButtonEvent();
    }

    #endregion

    //Buttons Notify
    #region DownButtons Methods

    private void SwitchButtonsText(bool value)
    {
        // Enables or disables every bottom-button label together.
        foreach (var text in buttonsText)
        {
            text.enabled = value;
        }
    }

    private void SwitchDownButtons(GuiState state)
    {
        // During the swipe tutorial, button visibility is left entirely to SetTutorButtons.
        if (gameManager.playerData.swipeTutor)
        {
            return;
        }

        switch (state)
        {
            case GuiState.Menu:
                SwitchButtonsText(true);
                prevModeButton.gameObject.SetActive(false);
                nextModeButton.gameObject.SetActive(false);
                collectButton.gameObject.SetActive(true);
                bagesButton.gameObject.SetActive(true);
                shareButton.gameObject.SetActive(true);
                leaderButton.gameObject.SetActive(true);
                rewardButton.gameObject.SetActive(true);
                aboutButton.gameObject.SetActive(true);
                break;

            case GuiState.GamePlay:
                SwitchButtonsText(true);
                prevModeButton.gameObject.SetActive(true);
                nextModeButton.gameObject.SetActive(true);
                collectButton.gameObject.SetActive(true);
                bagesButton.gameObject.SetActive(true);
                leaderButton.gameObject.SetActive(true);
                rewardButton.gameObject.SetActive(false);
                shareButton.gameObject.SetActive(false);
                aboutButton.gameObject.SetActive(false);
                break;

            case GuiState.Achivments:
            case GuiState.Weapons:
                SwitchButtonsText(true);
                prevModeButton.gameObject.SetActive(false);
                nextModeButton.gameObject.SetActive(false);
                collectButton.gameObject.SetActive(true);
                bagesButton.gameObject.SetActive(true);
                leaderButton.gameObject.SetActive(true);
                aboutButton.gameObject.SetActive(true);
                shareButton.gameObject.SetActive(true);
                rewardButton.gameObject.SetActive(false);
                break;

            // These states hide every bottom button but leave the label visibility as it was.
            case GuiState.About:
            case GuiState.GoldenShop:
            case GuiState.Language:
                prevModeButton.gameObject.SetActive(false);
                nextModeButton.gameObject.SetActive(false);
                collectButton.gameObject.SetActive(false);
                bagesButton.gameObject.SetActive(false);
                leaderButton.gameObject.SetActive(false);
                rewardButton.gameObject.SetActive(false);
                shareButton.gameObject.SetActive(false);
                aboutButton.gameObject.SetActive(false);
                break;



        }
    }


    /// <summary>
    /// Staged visibility for tutorials: 0 hides everything, 1 shows only collect, 2 adds the mode
    /// arrows, and 3 adds leaderboard and badges. Any other count changes nothing. Stages 1 to 3
    /// leave reward, share and about as they are.
    /// </summary>
    public void SetTutorButtons(int count)
    {
        switch (count)
        {
              case 0:
                  rewardButton.gameObject.SetActive(false);
                  shareButton.gameObject.SetActive(false);
                  aboutButton.gameObject.SetActive(false);
                  leaderButton.gameObject.SetActive(false);
                  bagesButton.gameObject.SetActive(false);
                  collectButton.gameObject.SetActive(false);
                  prevModeButton.gameObject.SetActive(false);
                  nextModeButton.gameObject.SetActive(false);
                  break;
                case 1:
                  leaderButton.gameObject.SetActive(false);
                  bagesButton.gameObject.SetActive(false);
                  collectButton.gameObject.SetActive(true);
                  prevModeButton.gameObject.SetActive(false);
                  nextModeButton.gameObject.SetActive(false);
                  break;
                case 2:
                  leaderButton.gameObject.SetActive(false);
                  bagesButton.gameObject.SetActive(false);
                  collectButton.gameObject.SetActive(true);
                  prevModeButton.gameObject.SetActive(true);
                  nextModeButton.gameObject.SetActive(true);
                  break;
                case 3:
                  leaderButton.gameObject.SetActive(true);
                  bagesButton.gameObject.SetActive(true);
                  collectButton.gameObject.SetActive(true);
                  prevModeButton.gameObject.SetActive(true);
                  nextModeButton.gameObject.SetActive(true);
                  break;

            }
    }

    #endregion

    #region Record And Share

    public void SetRecordText(int points, bool isNewRecord = true)
    {
        // SetRecordText writes the score; ButtonShareNewRecord later passes this same text to the
        // screenshot share.
        recordText.text = string.Format("{0}", points);
        newRecordTextGo.SetActive(isNewRecord);
    }

    public void SetNewRecordNotify(bool value = true)
    {
        newRecordNotify.SetActive(value);
        // The notify sound plays only during gameplay; the badge itself is shown in any state.
        if (value && curGuiState == GuiState.GamePlay)
        {
            SoundManager.Play("sharePhoto");
        }
    }

    public void ButtonNewRecordNotify()
    {
        SetNewRecord();
        newRecordNotify.SetActive(false);
    }

    public void ButtonShootEndlessRecord()
    {
        // Activates the flash object, has the game manager capture the endless record, and plays
        // the photo sound.
        flash.SetActive(true);
        gameManager.ShootEndlessRecord();
        SoundManager.Play("sharePhoto");
    }

    public void SetNewRecord()
    {
        SetTutor(string.Empty, false);
        FadeScreen();

        // The reward badge is shown only when the game manager says a share reward is due.
        // ButtonShareNewRecord uses that visibility as its gate.
        shareReward.SetActive(gameManager.NeedShareReward());
        newRecord.SetActive(true);
        SoundManager.Play("shareWindow");
    }

    public void ButtonCloseNewRecord()
    {
        FadeScreen(false);
        SoundManager.Play("shareWindowClose");
        // The window is not deactivated here; its Animator is sent an "exit" trigger.
        newRecord.GetComponent<Animator>().SetTrigger("exit");
    }

    public void ButtonShareNewRecord()
    {
        screenShooter.Share(recordText.text);
        // Coins are granted only if the reward badge was visible when the window opened.
        if (shareReward.activeSelf)
        {
            gameManager.SetMoney(gameManager.ShareNewRecordReward);
        }

        ButtonCloseNewRecord();
    }

    public void ButtonSetDisclaimer(bool value = true)
    {
        disclaimer.SetActive(value);
        // Both showing and hiding the disclaimer hide every bottom button (stage 0). Closing it
        // also starts gameplay.
        SetTutorButtons(0);
        if (!value)
        {
            SoundTap();
            EventManager.GamePlay();

        }
    }

    public bool IsNewRecordActive()
    {
        return newRecord.activeSelf;
    }

    #endregion

    //Game Events Animations
    #region Button Animations Methods

    public void SignWeapons(bool anim = true)
    {
        // If the Animator is not initialized, this returns before any trigger is sent, so the flag
        // stays unchanged.
        if (!signWeaponsAnim.isInitialized)
        {
            return;
        }

        // The sign is not shown while the weapons window is already open, and it is not
        // re-triggered while already shown. Clearing always sends "signNone".
        if (anim && !weaponSigned && curGuiState != GuiState.Weapons)
        {
            signWeaponsAnim.SetTrigger("sign");
            weaponSigned = true;
        }
        else if (!anim)
        {
            signWeaponsAnim.SetTrigger("signNone");
            weaponSigned = false;
        }
    }

    public void SignAchivments(bool anim = true)
    {
        if (!signAchivmentsAnim.isInitialized)
        {
            return;
        }

        if (anim && !achievementSigned && curGuiState != GuiState.Achivments)
        {
            signAchivmentsAnim.SetTrigger("sign");
            achievementSigned = true;
        }
        else if (!anim)
        {
            signAchivmentsAnim.SetTrigger("signNone");
            achievementSigned = false;
        }
    }

    public void WeaponsButtonAnim(bool anim = true)
    {
        if (!buttonWeaponsAnim.isInitialized)
        {
            return;
        }

        // The pulse is sent at most once until it is cleared with anim false; clearing always
        // resets the flag.
        if (anim && !weaponAnimated)
        {
            buttonWeaponsAnim.SetTrigger("anim");
            weaponAnimated = true;
        }
        else if (!anim)
        {
            buttonWeaponsAnim.SetTrigger("none");
            weaponAnimated = false;
        }
    }

    public void AchivmentsButtonAnim(bool anim = true)
    {
        if (!buttonAchivmentsAnim.isInitialized)
        {
            return;
        }

        if (anim && !achievementAnimated)
        {
            buttonAchivmentsAnim.SetTrigger("anim");
            achievementAnimated = true;
        }
        else if (!anim)
        {
            buttonAchivmentsAnim.SetTrigger("none");
            achievementAnimated = false;
        }
    }

    public void CoinsAnim()
    {
        coinsAnim.SetTrigger("anim");
    }

    private void SoundTap()
    {
        SoundManager.Play("guiTap");
    }


    /// <summary>
    /// Resets and saves player data, then quits the application.
    /// </summary>
    public void ResetSave()
    {
        var gm = FindObjectOfType<GameManager>();
        gm.ResetPlayerData();
        gm.SavePlayerData();

        Application.Quit();
        Debug.Log("RESET SAVES");
    }

    /// <summary>
    /// Marks no-ads as purchased and sets money to 279000.
    /// </summary>
    public void DebugNoAds()
    {
        var gm = FindObjectOfType<GameManager>();
        gm.NoAdsPurchased();
        gm.SetMoney(279000);
    }

    #endregion

    //Notify

    #region Notify Methods

    private void CheckGacha()
    {
        // Outside gameplay the gacha is re-initialised on every state or modal change; during
        // gameplay its counter is stopped.
        if (curGuiState != GuiState.GamePlay)
        {
            gachaControl.Init();
        }
        else
        {
            gachaControl.StopCounter();
        }
    }

    public void SetTutor(string trigger, bool value = true)
    {
        // The trigger string is used only when showing. Hiding sends "default" and leaves the
        // tutor object active.
        if (value)
        {
            tutorAnim.gameObject.SetActive(true);
            tutorAnim.SetTrigger(trigger);
        }
        else
        {
            tutorAnim.SetTrigger("default");
        }
    }

    public void ButtonEndlessMove(bool value)
    {
        // true moves the camera down and false moves it up; either way, the next-tap tutorial is
        // turned off.
        if (value)
        {
            cameraControl.ButtonMoveDown();
        }
        else
        {
            cameraControl.ButtonMoveUp();
        }

        gameManager.DisableNextTapTutor();
    }

    public void SetFullTutor()
    {
        fullTutor.gameObject.SetActive(true);
    }

    public void SkipFullTutorPart()
    {
        fullTutor.GetComponent<Animator>().SetTrigger("skip");
    }

    public void SetPopUpRevive(bool value = true)
    {
        if (value)
        {
            FadeScreen();
            popUpReviveToReward.gameObject.SetActive(true);
        }
        else
        {
            FadeScreen(false);
            popUpReviveToReward.GetComponent<Animator>().SetTrigger("exit");
        }
    }

    /// <summary>
    /// Each call starts a new Fade without keeping a handle, so the fade is not cancelled by a
    /// later call.
    /// </summary>
    public void FadeScreen(bool value = true)
    {
        StartCoroutine(Fade(value));
    }

    IEnumerator Fade(bool value)
    {
        // Alpha runs between 0 and 200 out of 255, so the overlay never becomes fully opaque.
        int start = value ? 0 : 200;
        int end = value ? 200 : 0;

        if (value)
        {
            fadeImage.enabled = true;
        }
        else
        {
            // On fade-out, raycasts are turned off at once so taps pass through while the overlay
            // fades.
            fadeImage.raycastTarget = false;
        }


        float timeSinceStarted = Time.time;
        while (Time.time - timeSinceStarted <= 1f)
        {
            // t is the seconds elapsed, so alpha grows linearly over one second; at 0.5 s a
            // fade-in gives 100.
            float current = Mathf.Lerp(start, end, Time.time - timeSinceStarted);
            fadeImage.color = new Color32(0, 0, 0, (byte)current);

            yield return null;
        }

        // After a fade-out the image is hidden and raycastTarget is restored, so the next fade-in
        // blocks input again.
        if (!value)
        {
            fadeImage.raycastTarget = true;
            fadeImage.enabled = false;
        }
    }

    public void SetPricing(int count, int combo = 0)
    {
        pricingCount.text = string.Format("{0}", count);
        // The multiplier appears only from 2 up: combo 3 shows "x3", while 0 or 1 leaves the label
        // blank.
        pricingCombo.text = combo >= 2 ? string.Format("x{0}", combo) : string.Empty;

        pricingAnim.SetTrigger("enter");
    }

    public void SetTargetAttempt(int index, int points)
    {
        // The index must be valid for both attemptsImages and attemptsNumbers. A score of 0 is
        // shown as "x", and the Animator trigger is the index itself, for example "2".
        attemptsImages[index].enabled = false;
        var pointsText = (points == 0) ? "x" : string.Format("{0}", points);

        attemptsAnim.SetTrigger(index.ToString());
        attemptsNumbers[index].text = pointsText;
    }

    public void PrepareTargetAttemt()
    {
        foreach (var attem in attemptsImages)
        {
            attem.enabled = enabled;
        }

        foreach (var number in attemptsNumbers)
        {
            number.text = string.Empty;
        }
    }

    /// <summary>
    /// Hides every attempt image and clears every attempt number.
    /// </summary>
    public void ResetTargetAttempt()
    {
        foreach (var attem in attemptsImages)
        {
            attem.enabled = false;
        }

        foreach (var number in attemptsNumbers)
        {
            number.text = string.Empty;
        }
    }

    public void PrepareTrees(bool value = true)
    {
        arrowUp.gameObject.SetActive(value);
        droneMessage.gameObject.SetActive(value);
    }

    public void PrepareZen(bool value = true)
    {
        zenCombo.gameObject.SetActive(value);
    }

    public void PrepareTarget(bool value = true)
    {
        targetChest.gameObject.SetActive(value);
    }

    /// <summary>
    /// The prize, left arrow and take-shot button are always shown or hidden together.
    /// </summary>
    public void PrepareEndless(bool value = true)
    {
        endlessPrize.gameObject.SetActive(value);
        arrowLeft.gameObject.SetActive(value);
        endlessTakeShoot.gameObject.SetActive(value);
    }

    public void SetTreesArrowUp(int value)
    {
        // Reads the current state of layer 0 so that "enter" and "exit" are sent only when they
        // would change what is shown.
        var arrowUpState = arrowUpAnim.GetCurrentAnimatorStateInfo(0);
        // Example: 3 sets "3" and enters if not already entered; a later 1 sets "1" and exits. A
        // value of 0 changes neither text nor animation, and negative values take the second
        // branch.
        if (value >= 2)
        {
            arrowUpText.text = string.Format("{0}", value);
            if (!arrowUpState.IsName("enter"))
            {
                arrowUpAnim.SetTrigger("enter");
            }
        }
        else if (value != 0)
        {
            arrowUpText.text = string.Format("{0}", value);
            if (arrowUpState.IsName("enter"))
            {
                arrowUpAnim.SetTrigger("exit");
            }
        }
    }

    public void SetMode()
    {
        // Sets the labels of the two mode arrows for each of the four generator modes. Any other
        // mode leaves the labels unchanged.
        switch (gameManager.GetGeneratorMode())
        {
            case GameMode.Endless: 
                prevModeButtonText.text = LocalizationManager.Instance.GetTextByKey("g_mod1");
                nextModeButtonText.text = LocalizationManager.Instance.GetTextByKey("g_mod3");
                break;
            case GameMode.Meditation:
                prevModeButtonText.text = LocalizationManager.Instance.GetTextByKey("g_mod4");
                nextModeButtonText.text = LocalizationManager.Instance.GetTextByKey("g_mod2");
                break;
           case GameMode.Trees: 
                prevModeButtonText.text = LocalizationManager.Instance.GetTextByKey("g_mod2");
                nextModeButtonText.text = LocalizationManager.Instance.GetTextByKey("g_mod4");
                break;
           case GameMode.Target: 
                prevModeButtonText.text = LocalizationManager.Instance.GetTextByKey("g_mod3");
                nextModeButtonText.text = LocalizationManager.Instance.GetTextByKey("g_mod1");
                break;
        }
    }

    /// <summary>
    /// As with the current number, a count of 0 (the knife landed) resets the counter instead of
    /// playing "boom".
    /// </summary>
    public void SetTurnCount(int count, int combo)
    {
        // The count is written to the first Text found under the turn-count Animator; combo is not
        // used.
        turnCountAnim.GetComponentInChildren<Text>().text = string.Format("{0}", count);
        turnCountAnim.SetTrigger(count == 0 ? "reset" : "boom");
    }

    public void SetComboTimer(bool value = true)
    {
        if (value)
        {
            comboTimerAnim.SetTrigger("enter");
            // Stops any running timer first, so only one coroutine ever resizes the bar.
            if (comboTimer != null)
            {
                StopCoroutine(comboTimer);
            }
            comboTimer = StartCoroutine(ComboTimerOn());
        }
        else
        {
            // Exit stops the shrink but leaves the bar at its current width; the next start resets
            // it, because the first frame of ComboTimerOn sets the width from
            // startWidthComboTimer.
            comboTimerAnim.SetTrigger("exit");
            if (comboTimer != null)
            {
                StopCoroutine(comboTimer);
            }
        }
    }

    IEnumerator ComboTimerOn()
    {
        float timeSinceStarted = Time.time;
        while (Time.time - timeSinceStarted <= 1f)
        {
            // The width shrinks linearly to zero over one second. With a full width of 300, it is
            // 225 at 0.25 s.
            float newWidth = Mathf.Lerp(startWidthComboTimer, 0, (Time.time - timeSinceStarted));

            comboTimerRect.sizeDelta = new Vector2(newWidth, comboTimerRect.rect.height);

            yield return null;
        }

        // Forces the bar to zero, because the last frame inside the loop can end slightly above
        // zero.
        comboTimerRect.sizeDelta = new Vector2(0, comboTimerRect.rect.height);
    }

    public void FailTurnCount()
    {
        turnCountAnim.SetTrigger("exit");
    }

    public void ResetTurnCount()
    {
        turnCountAnim.SetTrigger("reset");
    }

    public void SetPoints(int points)
    {
        // Shown with a leading plus, for example 15 becomes "+15".
        pointsText.text = string.Format("+{0}", points);
        pointsAnim.SetTrigger("enter");
    }

    /// <summary>
    /// The exit clip ends with PointsReciever.GetPoints, which adds the shown points to the current
    /// number.
    /// </summary>
    public void ApplyPoints()
    {
        pointsAnim.SetTrigger("exit");
    }

    public void ResetPoints()
    {
        pointsText.text = string.Empty;
        pointsAnim.SetTrigger("reset");
    }

    public void SetCoins(int coins)
    {
        coinsText.text = string.Format("{0}", coins);
        CoinsAnim();
        // Each coin update also pulses the coin label, emits the boom particles and plays the coin
        // sound.
        particlesManager.EmitSystem(boomParticles, true);
        SoundManager.Play("guiCoin");
    }

    public void SetBestNumber(int number, bool anim)
    {
        bestNumber.text = string.Format("{0}", number);
        // The best value always updates; it is animated only when requested and the Animator is
        // ready.
        if (anim && bestNumberAnim.isInitialized)
        {
            bestNumberAnim.SetTrigger("boom");
        }
    }

    public void SetBestText(string text)
    {
        bestText.text = text;
    }

    public void SetCurrentText(string text)
    {
        currentText.text = text;
        // An empty string sends "reset"; anything else sends "enter".
        currentTextAnim.SetTrigger(text == string.Empty ? "reset" : "enter");
    }

    public void SetCurrentNumber(int number, bool copy)
    {
        // Zero resets the counter animation; any other value plays "boom" if the Animator is
        // ready.
        if (number == 0)
        {
            SetActionCurrentNumber(false);
        }
        else
        {
            if (currentNumberAnim.isInitialized)
                currentNumberAnim.SetTrigger("boom");
        }

        currentNumber.text = string.Format("{0}", number);

        // The copy label is written only on a reset to zero with copy set, so it always shows "0"
        // when it plays.
        if (number == 0 && copy)
        {
            currentNumberAnimCopy.text = string.Format("{0}", number);

            if (currentNumberCopyAnim.isInitialized)
            {
                currentNumberCopyAnim.SetTrigger("action");
            }
        }
    }

    public void SetActionCurrentNumber(bool value = true)
    {
        if (!currentNumberAnim.isInitialized)
        {
            return;
        }

        if (value)
        {
            currentNumberAnim.SetTrigger("action");
        }
        else
        {
            currentNumberAnim.SetTrigger("reset");
        }
    }

    public void SetSmile(Sprite smile)
    {
        if (!smileAnim.isInitialized)
        {
            return;
        }

        smileImage.sprite = smile;
        // Random.Range with int arguments excludes the upper bound, so the smile tilts by a whole
        // number of degrees from -15 to 14.
        smileImage.transform.eulerAngles = new Vector3(0, 0, Random.Range(-15, 15));
        smileAnim.SetTrigger("enter");
    }

    public void ResetSmile()
    {
        if (!smileAnim.isInitialized)
        {
            return;
        }

        smileAnim.SetTrigger("reset");
    }

    public void SetNoConnectionPopUp()
    {
        // Uses the same one-second fade as FadeScreen; ButtonConnectionInfoOk fades back out and
        // sends the pop-up "exit".
        StartCoroutine(Fade(true));
        popUpNoConnection.gameObject.SetActive(true);
    }

    public void ButtonConnectionInfoOk()
    {
        SoundTap();
        popUpNoConnection.GetComponent<Animator>().SetTrigger("exit");
        StartCoroutine(Fade(false));
    }

    public void SetNewVersionPopUp()
    {
        StartCoroutine(Fade(true));
        popUpNewVersion.gameObject.SetActive(true);
    }

    public void ButtonNewVersionClose()
    {
        SoundTap();
        popUpNewVersion.GetComponent<Animator>().SetTrigger("exit");
        StartCoroutine(Fade(false));
    }

    public void ButtonNewVersionYes()
    {
        // Opens the store page, then closes the pop-up and its fade the same way the close button
        // does.
        Application.OpenURL(GetAppLink());
        ButtonNewVersionClose();
    }

    #endregion
}
