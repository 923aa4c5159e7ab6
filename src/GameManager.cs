/*
 * Central round controller for a knife-throwing game with four modes: Endless, Meditation, Trees
 * and Target. It finds its scene collaborators in Awake, loads the persisted PlayerData, and then
 * reacts to EventManager events (swipe, turn, thrust, target hit, game over, restart, mode switch,
 * weapon change). Each event updates scores, coins, combo state and tutorial flags, then tells the
 * GUI, sound and ad managers what to show. Coroutines handle delayed steps such as auto-restart,
 * the 5 s no-landing fallback, banking Meditation points and the golden-rush countdown.
 * StopAllCoroutines in Restart, Revive, SetWeapon and ChangeWeapon cancels every pending step at
 * once. PlayerData is saved on returning to the menu, on losing focus and after a no-ads purchase.
 */
using Assets.Scripts.Utilities;
using Scripts.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    #region Fields

    /// <summary>
    /// Current phase of the round; it decides whether swipes count, which smile logic runs and
    /// whether a weapon change re-activates the weapon.
    /// </summary>
    [HideInInspector] public GameState gameState;

    #region Serialize fields

    [SerializeField] private bool DEMONSTRATION;
    /// <summary>
    /// Indexed by weapon number minus one in ChangeWeapon, so weapon 1 is element 0.
    /// </summary>
    [SerializeField] private Transform[] weapons;
    [SerializeField] private Sprite[] goodSmiles;
    [SerializeField] private Sprite[] badSmiles;
    [SerializeField] private Sprite[] veryBadSmiles;
    /// <summary>
    /// Seconds without a throw before IdleTutor shows the per-mode hint; turned into waitIdleTutor
    /// in Start.
    /// </summary>
    [SerializeField] private float idleTutorPause;
    /// <summary>
    /// Minimum Trees height (in CurrentNumberStat units) at which AutoRestart offers a revive
    /// instead of restarting.
    /// </summary>
    [SerializeField] private int treesReviveAvailableHeight;
    [SerializeField] private int shareNewRecordReward;
    [SerializeField] private Material goldMaterial;
    [SerializeField] private Material standartMaterial;
    [SerializeField] private Material unlitMaterial;
    [SerializeField] private ZenComboCounterBarControl zenComboCounterBarControl;
    [SerializeField] private EndlessPrizeCounterControl endlessPrizeCounterControl;
    [SerializeField] private TargetChestCounterControl targetChestCounterControl;
    [SerializeField] private GoldenRushControl goldenRushControl;
    [SerializeField] private PointsControl pointsControl;
    [SerializeField] private GameObject clickDetector;
    [SerializeField] private DroneControl droneControl;

    #endregion

    private Transform curWeapon;
    private Rigidbody curWeaponRig;
    private Renderer curWeaponRender;
    private GameObject curGoldenRushParticlesGo;
    private KnifeControl curWeaponKnifecontrol;
    /// <summary>
    /// Root renderer plus all skinned child renderers of the current weapon; SetCurWeaponMaterial
    /// swaps the material on every entry.
    /// </summary>
    private List<Renderer> curWeaponSwapedRenderers;

    private GuiManager guiManager;
    private Generator generator;
    private ShopManager shopManager;
    private AdsManager adsManager;
    private CameraControl cameraControl;
    private ParticlesManager particlesManager;
    private SoundController soundController;
    private ScreenShooter screenShooter;
    private RecordShootCameraControl recordShootCameraControl;
    private ParseMain parseMain;

    /// <summary>
    /// Cached yield instructions reused by the coroutines so no new wait object is built per call.
    /// </summary>
    private WaitForSeconds wait5s = new WaitForSeconds(5);
    private WaitForSeconds wait3s = new WaitForSeconds(3);
    private WaitForSeconds wait2s = new WaitForSeconds(2);
    private WaitForSeconds wait1s = new WaitForSeconds(1);
    private WaitForSeconds wait05s = new WaitForSeconds(0.5f);
    /// <summary>
    /// Built in Start rather than here because it depends on the serialized idleTutorPause.
    /// </summary>
    private WaitForSeconds waitIdleTutor;

    [HideInInspector] public PlayerData playerData;
    private DataManager dataManager;
    private string playerDataPath;

    private Coroutine comboECoroutine;
    private Coroutine idleTutorCoroutine;
    /// <summary>
    /// Pending 5 s fallback that ends the round when a swiped knife never lands; cancelled by any
    /// thrust, target hit, restart or menu.
    /// </summary>
    private Coroutine antiBugCoroutine;
    private Coroutine comboBarsCoroutine;
    private Coroutine setPointsCoroutine;

    /// <summary>
    /// Pose saved on each Trees thrust; ReviveReward puts the weapon back here.
    /// </summary>
    private Vector3 lastKnifePos;
    private Quaternion lastKnifeRot;

    private bool inZenCombo;
    /// <summary>
    /// False after Restart and after a target hit, so TurnKnife ignores spins until the player
    /// swipes again.
    /// </summary>
    private bool afterRestartKnifeSwiped;
    private bool completeDrag;
    /// <summary>
    /// Set when a new-version prompt arrives at a bad moment; IsNeedNewVersionPopUp shows it later
    /// from Menu.
    /// </summary>
    private bool needNewVersion;
    private int countToNextTapTutor;
    private int countToGoNextModeTutor;
    private int reviveCount;

    /// <summary>
    /// Snapshot of actualCurrentNumberStat taken on each swipe and when points are banked;
    /// Meditation records and game-over payouts use this value.
    /// </summary>
    private int lastCurrentNumberStat;
    /// <summary>
    /// Score that feeds records (Trees height, Target combo, Meditation series); CurrentNumberStat
    /// is the displayed value and can be reset separately.
    /// </summary>
    private int actualCurrentNumberStat;
    private int price;
    /// <summary>
    /// Number of ShowAds calls still to skip before the next ad.
    /// </summary>
    private int adsCD;
    /// <summary>
    /// World units per height step in Trees: a thrust at y = 95 gives 95 / 30 = 3 in integer
    /// division.
    /// </summary>
    public const float coordToHeightRatio = 30;
    private int points;
    private int combo;
    private int comboRatio;
    /// <summary>
    /// Golden-rush bars in Meditation; reaching 8 starts StartComboBars.
    /// </summary>
    private int comboBars;
    private int sessionMaxHeight;
    private int attempt;
    /// <summary>
    /// 1, 2 or 3 from the weapon's CoinsRatio; multiplies points, turn rewards and target scores.
    /// </summary>
    private int coinsMultiplier;
    private int knifeTurn;
    private int currentNumberStat;
    /// <summary>
    /// Consecutive game overs since the last SetSmile call during gameplay; drives the bad and very
    /// bad smile choices.
    /// </summary>
    private int smileGameOverCount;

    /// <summary>
    /// Labels passed to guiManager.SetBestText for each mode.
    /// </summary>
    private string meditationBestText = "best series";
    private string endlessBestText = "total";
    private string treesBestText = "best height";
    private string targetBestText = "best score";

    #endregion

    #region Properties

    public int ShareNewRecordReward { get { return shareNewRecordReward; } }

    /// <summary>
    /// Setting a new value also pushes it to the chest counter; assigning the same value does
    /// nothing.
    /// </summary>
    public int Attempt
    {
        get { return attempt; }
        set
        {
            if (value != attempt)
            {
                attempt = value;
                targetChestCounterControl.SetChestCounter(attempt);
            }
        }
    }

    /// <summary>
    /// Replacing one nonzero price with another nonzero price first credits the old one: price 5
    /// set to 8 adds 5 coins. Setting it to 0 credits nothing.
    /// </summary>
    private int Price
    {
        get { return price; }
        set
        {

            if (price != 0 && value != 0)
                Coins += price;
            price = value;
        }
    }

    /// <summary>
    /// A zero value is stored without a GUI update, so resets leave the shown points untouched
    /// until guiManager.ResetPoints.
    /// </summary>
    private int Points
    {
        get { return points; }
        set
        {
            points = value;

            if (value != 0)
                guiManager.SetPoints(points);
        }
    }

    private int ComboBars
    {
        get { return comboBars; }
        set
        {
            comboBars = value;
            zenComboCounterBarControl.SetComboCounter(comboBars);
        }
    }

    /// <summary>
    /// Writes of the current value are ignored. Outside gameplay the GUI shows a failed turn count
    /// instead of the turn and combo.
    /// </summary>
    private int KnifeTurn
    {
        get { return knifeTurn; }
        set
        {
            if (value == knifeTurn) { return; }
            
            knifeTurn = value;
            if (gameState == GameState.GamePlay)
            {
                guiManager.SetTurnCount(KnifeTurn, combo);
            }
            else
            {
                guiManager.FailTurnCount();
            }
        }
    }

    /// <summary>
    /// Backed by playerData, so changes persist with the next save. Every write refreshes the coin
    /// display and the shop's affordability.
    /// </summary>
    public int Coins
    {
        get { return playerData.coins; }
        set
        {
            playerData.coins = value;
            guiManager.SetCoins(value);
            shopManager.RecalcAvailable(value);
        }
    }

    /// <summary>
    /// The flag passed to the GUI only means the value changed. Writing the backing field first, as
    /// GameOver and ResetStats do, makes the next assignment report false.
    /// </summary>
    public int CurrentNumberStat
    {
        get { return currentNumberStat; }
        set
        {
            var newRecord = false;
            if (currentNumberStat != value)
                newRecord = true;
            currentNumberStat = value;
            guiManager.SetCurrentNumber(currentNumberStat, newRecord);
        }
    }

    public float TreesFlagHeight
    {
        get
        {
            return playerData.treesFlagHeight;
        }
        set
        {
            // Changes playerData only when the height actually differs.
            if (value != playerData.treesFlagHeight)
                playerData.treesFlagHeight = value;
        }
    }

    public bool CompleteDrag
    {
        get { return completeDrag; }
        set { completeDrag = value; }
    }

    #endregion

    #region Start / Update

    /// <summary>
    /// Collaborators are looked up once here, so they must already exist in the scene. The event
    /// subscriptions are undone in OnDestroy.
    /// </summary>
    private void Awake()
    {
        guiManager = FindObjectOfType<GuiManager>();
        generator = FindObjectOfType<Generator>();
        shopManager = FindObjectOfType<ShopManager>();
        adsManager = FindObjectOfType<AdsManager>();
        cameraControl = FindObjectOfType<CameraControl>();
        particlesManager = FindObjectOfType<ParticlesManager>();
        soundController = FindObjectOfType<SoundController>();
        screenShooter = FindObjectOfType<ScreenShooter>();
        recordShootCameraControl = FindObjectOfType<RecordShootCameraControl>();
        parseMain = FindObjectOfType<ParseMain>();

        EventManager.onGamePlay += GameStart;
        EventManager.onSetWeapon += SetWeapon;
        EventManager.onGameOver += OnGameOverCollider;
        EventManager.onRestart += Restart;
        EventManager.onMenu += Menu;

        EventManager.onKnifeTurned += TurnKnife;
        EventManager.onChangeWeapon += ChangeWeapon;
        EventManager.onFirstGeneration += PrepareWeapon;
        EventManager.onSwitchMode += SwitchMode;
        EventManager.onKnifeTarget += KnifeTarget;
        EventManager.onKnifeThrusted += KnifeThrusted;
        EventManager.onContinueTarget += CalcTargetStats;
        EventManager.onKnifeSwiped += OnKnifeSwiped;
        EventManager.onFullTutorFinished += Tutor;
        EventManager.onKnifeRevive += Revive;

        gameState = GameState.Menu;

        var eventSystem = FindObjectOfType<EventSystem>();
        if (eventSystem != null)
            eventSystem.pixelDragThreshold = 15 * (int)Screen.dpi / 210;

        Input.multiTouchEnabled = false;
		// Must run after the generator lookup, because loading hands endless parameters to the
		// generator.
		LoadPlayerData ();

		// A save whose swipe tutorial is still pending is treated as a fresh start: defaults are
		// written and read back.
		if (playerData.swipeTutor) {
			ResetPlayerData ();
			SavePlayerData ();
			LoadPlayerData ();
        }
        // One visit per launch; ShowAds picks the ad type by this count.
        playerData.gameVisit++;
        AnalyticsManager.Instance.Init();
        curWeaponSwapedRenderers = new List<Renderer>();
        needNewVersion = false;
    }

    private void Start()
    {
        // Assigning through the setter pushes the loaded balance to the GUI and shop.
        Coins = playerData.coins;
        waitIdleTutor = new WaitForSeconds(idleTutorPause);

        // The disclaimer is shown only while the first tutorial has not been completed.
        if (playerData.swipeTutor)
            guiManager.ButtonSetDisclaimer(true);

        CheckLanguage();
    }

    #endregion

    #region Events

    /// <summary>
    /// Leaving a round: the click detector is disabled, pending fallbacks, combo and banking
    /// coroutines are stopped, the weapon is hidden, and data is saved. Assumes a weapon has
    /// already been set by ChangeWeapon.
    /// </summary>
    private void Menu()
    {
        SetClickDetector(false);
        StopAntiBugRestart();
        StopCombobarsCoroutine();
        StopAutoSetPoints();
        guiManager.ChangeState(GuiState.Menu);
        gameState = GameState.Menu;
        curWeapon.gameObject.SetActive(false);
        particlesManager.SetContainers(null);
        // A new-version prompt deferred during play is shown now that the menu is active.
        IsNeedNewVersionPopUp();
        SavePlayerData();
    }

    /// <summary>
    /// Entry into a round from the menu. Mode GUI is prepared before stats reset so that the best
    /// value shown matches the mode.
    /// </summary>
    private void GameStart()
    {
        if (guiManager.GetCurrentGuiState() != GuiState.GamePlay)
        {
            guiManager.ChangeState(GuiState.GamePlay);
            gameState = GameState.GamePlay;
        }

        SetModeParams();

        cameraControl.SetParametrs(true);
        particlesManager.SetContainers(generator.mode);
        ResetStats(true);
        SetStats();
        generator.GenerateStart();
        Tutor();
        FullTutor();
        SetIdleTutor();
        StopCombobarsCoroutine();
        CheckWeaponMaterial();
        // Counts toward the ad cooldown on every round start.
        ShowAds();
        SetClickDetector(true);

        GC.Collect();
    }

    /// <summary>
    /// Runs once per round; later calls in the GameOver state return at once, so repeated collider
    /// hits cannot double-pay.
    /// </summary>
    private void GameOver()
    {
        if (gameState == GameState.GameOver) { return; }

        gameState = GameState.GameOver;
        SetSmile();

        switch (generator.mode)
        {
            case GameMode.Endless:
                break;
            case GameMode.Meditation:
                SaveStats();
                // Meditation pays coins equal to the series snapshot taken at the last swipe.
                SetMoney(lastCurrentNumberStat);
                // Zeroing the field first makes the next assignment report no change to the GUI
                // when the series was empty.
                if (lastCurrentNumberStat == 0) { currentNumberStat = 0; }
                CurrentNumberStat = 0;
                actualCurrentNumberStat = 0;
                break;
            case GameMode.Trees:
                SaveStats();
                break;
            case GameMode.Target:
                SaveStats();
                // Only the backing field is cleared, so the GUI is not told about this reset.
                currentNumberStat = 0;
                break;
            default:
                break;
        }

        // Runs in the GameOver state, so the KnifeTurn setter shows a failed turn count when the
        // value changes.
        KnifeTurn = 0;
        Points = 0;
        guiManager.ResetPoints();

        StopCombobarsCoroutine();
        CheckWeaponMaterial();
        StopAntiBugRestart();
        StartCoroutine(AutoRestart());
        NextModeTutor();
    }

    /// <summary>
    /// After 0.5 s a Trees round that reached treesReviveAvailableHeight gets a revive offer, up to
    /// three times, if a rewarded video is ready. Every other case raises the global Restart event.
    /// </summary>
    private IEnumerator AutoRestart()
    {
        yield return wait05s;

        if (generator.mode == GameMode.Trees &&
            CurrentNumberStat >= treesReviveAvailableHeight &&
            reviveCount < 3 && IsRewardedVideoLoaded())
        {
            ReviveToReward();
        }
        else
        {
            EventManager.Restart();
        }
    }

    /// <summary>
    /// A one-second pause after a scoring target hit before the next attempt; the event is handled
    /// by CalcTargetStats.
    /// </summary>
    private IEnumerator ContinueTarget()
    {
        yield return wait1s;
        EventManager.ContinueTarget();
    }

    /// <summary>
    /// StopAllCoroutines cancels every pending step on this component, including auto-restart,
    /// banking, golden rush and idle hints. The Menu check comes after so a stale restart still
    /// stops them.
    /// </summary>
    private void Restart()
    {
        StopAntiBugRestart();
        StopAllCoroutines();
        if (gameState == GameState.Menu) { return; }

        guiManager.ChangeState(GuiState.GamePlay);
        gameState = GameState.GamePlay;
        reviveCount = 0;
        afterRestartKnifeSwiped = false;

        switch (generator.mode)
        {
            case GameMode.Endless:
                // Endless keeps its running stat across restarts; the other modes start from zero.
                ResetStats(false);
                break;
            case GameMode.Meditation:
                ResetStats(true);
                break;
            case GameMode.Trees:
                ResetStats(true);
                // The current stat was just reset, so the arrow shows the full distance to the
                // best height.
                guiManager.SetTreesArrowUp((int)playerData.treesMaxHeight - currentNumberStat);
                break;
            case GameMode.Target:
                ResetStats(true);
                guiManager.PrepareTargetAttemt();
                break;
        }

        // true lets the buy-new-knife tutorial step appear, which NextTutor otherwise skips.
        NextTutor(true);
        SetIdleTutor();

        GC.Collect();
    }

    /// <summary>
    /// Mode GUI is rebuilt before Restart, and SetStats runs afterward so the new mode's best value
    /// is displayed.
    /// </summary>
    private void SwitchMode(bool next)
    {
        guiManager.ResetTurnCount();
        guiManager.ResetSmile();
        guiManager.SetNewRecordNotify(false);

        cameraControl.SetParametrs(true);

        SetModeParams();
        ResetStats(true);
        Restart();
        SetStats();

        StopCombobarsCoroutine();
        StopAutoSetPoints();
        CheckWeaponMaterial();
        // Switching modes drops the pending buy-new-knife tutorial step for good.
        DisableModsTapTutor();
        Tutor();
        SetIdleTutor();
        ShowAds();
    }

    /// <summary>
    /// All four mode panels are turned off before the active one is turned on, so only one stays
    /// visible.
    /// </summary>
    private void SetModeParams()
    {
        var mode = generator.mode;

        particlesManager.SetContainers(mode);

        guiManager.ResetTargetAttempt();
        guiManager.PrepareTrees(false);
        guiManager.PrepareZen(false);
        guiManager.PrepareEndless(false);
        guiManager.PrepareTarget(false);

        switch (mode)
        {
            case GameMode.Meditation:
                guiManager.PrepareZen(true);
                guiManager.SetBestText(meditationBestText);
                break;
            case GameMode.Endless:
                guiManager.PrepareEndless(true);
                guiManager.SetBestText(endlessBestText);
                // Tells the generator whether rewarded ads may be offered in Endless.
                GeneratorEndlessTVInit();
                break;
            case GameMode.Trees:
                guiManager.PrepareTrees(true);
                guiManager.SetBestText(treesBestText);
                break;
            case GameMode.Target:
                guiManager.PrepareTargetAttemt();
                guiManager.PrepareTarget(true);
                guiManager.SetBestText(targetBestText);
                break;
            default:
                break;
        }

        guiManager.SetMode();
        soundController.SwitchSoundMode(mode);
    }

    /// <summary>
    /// A swipe cancels the combo timer and any hint, and arms the 5 s fallback that ends the round
    /// if the knife never lands. It also cancels pending Meditation banking, so a throw within 3 s
    /// continues the series.
    /// </summary>
    private void OnKnifeSwiped()
    {
        CheckComboTime();
        DisableTutor();
        StartAntiBugRestart();
        StopAutoSetPoints();
        afterRestartKnifeSwiped = true;
        playerData.firstSwipeKnife = false;
        // Snapshot used by GameOver and SaveStats for Meditation.
        lastCurrentNumberStat = actualCurrentNumberStat;
    }

    /// <summary>
    /// Landing handler: it cancels the fallback, scores by mode, then zeroes the turn count and
    /// re-arms the idle hint. newTrust false in Endless means a repeat landing that earns nothing.
    /// </summary>
    private void KnifeThrusted(Vector3 pos, bool newTrust)
    {
        StopAntiBugRestart();

        switch (generator.mode)
        {
            case GameMode.Endless:
                if (newTrust == false) { combo = 1; }
                else
                {
                    // The generator decides how many objects this landing is worth; the value is
                    // added straight to the persistent Endless total.
                    int reward = generator.GetThrustRange();

                    pointsControl.SpawnText(curWeapon.position, curWeaponRender.bounds.center,
                        curWeaponRig.angularVelocity.z, reward, PoinsType.Thrust, generator.mode);

                    endlessPrizeCounterControl.SetPrizeCounter(true);

                    playerData.endlessTotalObjects += reward;
                    SaveStats();
                    SetSmile();
                    GeneratorEndlessTVInit();
                }
                break;
            case GameMode.Meditation:

                guiManager.ApplyPoints();
                pointsControl.SpawnText(curWeapon.position, curWeaponRender.bounds.center,
                    curWeaponRig.angularVelocity.z, coinsMultiplier * comboRatio, PoinsType.Thrust, generator.mode);

                // A record screenshot is taken only once the mode tutorial has finished.
                if (actualCurrentNumberStat > playerData.meditationMaxThrust &&
                    playerData.newModsTutor == false)
                {
                    recordShootCameraControl.PrepareCamera();
                    guiManager.SetRecordText(actualCurrentNumberStat, true);
                    screenShooter.TakeScreenshoot(doubleSave: true);
                }

                combo = 1;
                CheckComboBars();
                // Starts the 3 s countdown that banks the series unless the next swipe comes
                // first.
                AutoSetPoints();
                SetSmile();

                break;
            case GameMode.Trees:

                // Converts landing height to steps: pos.y 95 gives 3. With actualCurrentNumberStat
                // at 1, heightToSpawn is 2.
                int actualHeight = Mathf.RoundToInt(pos.y) / (int)coordToHeightRatio;
                var heightToSpawn = actualHeight - actualCurrentNumberStat;

                // Points pop up only for a new session maximum, so landing again at a lower or
                // equal height shows nothing.
                if (heightToSpawn > 0 && sessionMaxHeight < actualHeight)
                {
                    pointsControl.SpawnText(curWeapon.position, curWeaponRender.bounds.center,
                        curWeaponRig.angularVelocity.z, heightToSpawn, PoinsType.Thrust, generator.mode);
                    sessionMaxHeight = actualHeight;

                    if (actualCurrentNumberStat > playerData.treesMaxHeight)
                    {
                        recordShootCameraControl.PrepareCamera();
                        guiManager.SetRecordText(actualCurrentNumberStat, true);
                        screenShooter.TakeScreenshoot(doubleSave: true);
                    }
                }

                SetSmile();
                guiManager.SetTreesArrowUp((int)playerData.treesMaxHeight - currentNumberStat);

                // Saved for ReviveReward, which puts the knife back on the last landing spot.
                lastKnifePos = curWeapon.position;
                lastKnifeRot = curWeapon.rotation;
                break;
            case GameMode.Target:
                break;
            default:
                break;
        }
        KnifeTurn = 0;
        NextTutor();
        SetIdleTutor();
    }

    /// <summary>
    /// Plays the turn sound in every mode once the knife has been swiped in gameplay, but only
    /// Meditation counts turns and shows a reward.
    /// </summary>
    private void TurnKnife()
    {
        if (gameState != GameState.GamePlay) { return; }
        if (!afterRestartKnifeSwiped) { return; }
        SoundManager.Play(SfxClips.pointsTurn);

        if (generator.mode == GameMode.Meditation)
        {
            KnifeTurn++;
            pointsControl.SpawnText(curWeapon.position, curWeaponRender.bounds.center,
                curWeaponRig.angularVelocity.z, coinsMultiplier * comboRatio, PoinsType.Turn, generator.mode);
        }
    }

    #endregion

    #region Stats / Points / Coins

    /// <summary>
    /// Shows the stored best for the current mode; anim asks the GUI to animate the change.
    /// </summary>
    private void SetStats(bool anim = false)
    {
        switch (generator.mode)
        {
            case GameMode.Endless:
                guiManager.SetBestNumber(playerData.endlessTotalObjects, anim);
                break;
            case GameMode.Meditation:
                guiManager.SetBestNumber(playerData.meditationMaxThrust, anim);
                break;
            case GameMode.Trees:
                guiManager.SetBestNumber((int)playerData.treesMaxHeight, anim);
                break;
            case GameMode.Target:
                guiManager.SetBestNumber(playerData.targetMaxCombo, anim);
                break;
            default:
                break;
        }

    }

    /// <summary>
    /// Endless only refreshes the display, since its total is accumulated on each landing.
    /// Meditation compares the swipe snapshot, and Trees and Target compare
    /// actualCurrentNumberStat. The new-record notice is suppressed while newModsTutor is pending.
    /// </summary>
    private void SaveStats()
    {
        switch (generator.mode)
        {
            case GameMode.Endless:
                SetStats(true);
                break;
            case GameMode.Meditation:
                if (lastCurrentNumberStat > playerData.meditationMaxThrust)
                {
                    playerData.meditationMaxThrust = lastCurrentNumberStat;
                    SetStats(true);
                    if (playerData.newModsTutor == false)
                        guiManager.SetNewRecordNotify(true);
                }
                break;
            case GameMode.Trees:
                if (actualCurrentNumberStat > playerData.treesMaxHeight)
                {
                    playerData.treesMaxHeight = actualCurrentNumberStat;
                    SetStats(true);
                    if (playerData.newModsTutor == false)
                        guiManager.SetNewRecordNotify(true);
                }
                break;
            case GameMode.Target:
                if (actualCurrentNumberStat > playerData.targetMaxCombo)
                {
                    playerData.targetMaxCombo = actualCurrentNumberStat;
                    SetStats(true);
                    if (playerData.newModsTutor == false)
                        guiManager.SetNewRecordNotify(true);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// knifeTurn is reset through its field, not the setter, so the GUI turn count is not updated
    /// here. false keeps the current stat and attempt counter, which Endless and Target use to
    /// carry progress.
    /// </summary>
    private void ResetStats(bool resetCurrentNumberStat = true)
    {
        knifeTurn = 0;
        combo = 0;
        Points = 0;
        ComboBars = 0;
        comboRatio = 1;
        sessionMaxHeight = 0;

        if (resetCurrentNumberStat)
        {
            // Zeroing the field first means the GUI is told the zero is not a change.
            currentNumberStat = 0;
            CurrentNumberStat = 0;
            actualCurrentNumberStat = 0;
            Attempt = 0;
        }

        guiManager.SetCurrentText(string.Empty);
    }

    /// <summary>
    /// Adds the pending price to coins, then clears it; setting 0 through the Price setter credits
    /// nothing a second time.
    /// </summary>
    public void SetPricing()
    {
        Coins += Price;
        Price = 0;
    }

    /// <summary>
    /// Moves accumulated points into the displayed stat and clears them.
    /// </summary>
    public void SetPoints()
    {
        CurrentNumberStat += Points;
        Points = 0;
    }

    /// <summary>
    /// No smile is shown during the buy-new-knife tutorial step. In gameplay a good smile appears
    /// on request, after five or more game overs without a gameplay call, or at a nonzero multiple
    /// of 10 such as 20, and the game-over streak is then cleared. In GameOver the streak grows and
    /// picks very bad or bad smiles.
    /// </summary>
    public void SetSmile(bool playGood = false)
    {
        if (playerData.buyNewKnifeTutor) { return; }

        var mode = generator.mode;

        if (gameState == GameState.GamePlay)
        {
            if (playGood || smileGameOverCount >= 5 || (currentNumberStat % 10 == 0 && currentNumberStat != 0))
            {
                guiManager.SetSmile(goodSmiles[UnityEngine.Random.Range(0, goodSmiles.Length)]);
                SoundManager.Play(SfxClips.smileGood);
            }

            smileGameOverCount = 0;
        }
        else if (gameState == GameState.GameOver)
        {
            smileGameOverCount++;

            // Very bad on every tenth consecutive game over, or when a non-Meditation round ended
            // above 30.
            if (smileGameOverCount % 10 == 0 || ((mode != GameMode.Meditation && CurrentNumberStat > 30)))
            {
                guiManager.SetSmile(veryBadSmiles[UnityEngine.Random.Range(0, veryBadSmiles.Length)]);
                SoundManager.Play(SfxClips.smileVeryBad);
            }
            else if (smileGameOverCount == 5 ||
                    ((mode != GameMode.Meditation && CurrentNumberStat > 10) ||
                    mode == GameMode.Meditation && ComboBars == 7))
            {
                guiManager.SetSmile(badSmiles[UnityEngine.Random.Range(0, badSmiles.Length)]);
                SoundManager.Play(SfxClips.smileBad);
            }
        }
    }

    /// <summary>
    /// Adds to the displayed stat; ignored once the round is over.
    /// </summary>
    public void SetSinglePoint(int singlePoint)
    {
        if (gameState == GameState.GameOver) { return; }
        CurrentNumberStat += singlePoint;
    }

    /// <summary>
    /// Adds to the record stat; ignored once the round is over.
    /// </summary>
    public void ApplySinglePoint(int singlePoint)
    {
        if (gameState == GameState.GameOver) { return; }
        actualCurrentNumberStat += singlePoint;
    }

    public int GetActualNumberStat()
    {
        return actualCurrentNumberStat;
    }

    public bool InZenCombo()
    {
        return inZenCombo;
    }

    #endregion

    #region ZenCombo

    /// <summary>
    /// Outside a golden rush each Meditation landing adds a bar and resets the ratio to 1. The
    /// eighth bar starts the rush, and bars do not grow during it.
    /// </summary>
    private void CheckComboBars()
    {
        if (inZenCombo == false)
        {
            ComboBars++;
            zenComboCounterBarControl.SetShootAnim(ComboBars);
            comboRatio = 1;
        }

        if (inZenCombo == false && ComboBars == 8)
            comboBarsCoroutine = StartCoroutine(StartComboBars());
    }

    /// <summary>
    /// The weapon material is not restored here. GameStart, GameOver, SwitchMode, SetWeapon and
    /// PrepareWeapon call CheckWeaponMaterial right after.
    /// </summary>
    private void StopCombobarsCoroutine()
    {
        if (comboBarsCoroutine != null)
            StopCoroutine(comboBarsCoroutine);

        if (inZenCombo == true)
        {
            soundController.PlayGoldenRushTheme(false, false);
            curGoldenRushParticlesGo.SetActive(false);
            zenComboCounterBarControl.GoldenRushAnim(false);
            inZenCombo = false;
        }
    }

    /// <summary>
    /// A golden rush doubles comboRatio and turns the weapon gold, then drains one bar per second.
    /// Starting from 8 bars it lasts about 8 s before the normal material and ratio return.
    /// </summary>
    private IEnumerator StartComboBars()
    {
        goldenRushControl.SetGoldenRush();

        inZenCombo = true;
        comboRatio = 2;
        SetCurWeaponMaterial(ref goldMaterial);

        curGoldenRushParticlesGo.SetActive(true);
        zenComboCounterBarControl.GoldenRushAnim(true);
        soundController.PlayGoldenRushTheme(true, true);

        while (ComboBars > 0)
        {
            yield return wait1s;
            ComboBars--;
            SoundManager.Play(SfxClips.counterDecrease);
        }

        soundController.PlayGoldenRushTheme(false, true);
        zenComboCounterBarControl.GoldenRushAnim(false);
        curGoldenRushParticlesGo.SetActive(false);
        SetCurWeaponMaterial(ref standartMaterial);

        comboRatio = 1;
        inZenCombo = false;
    }

    #endregion

    #region Points

    /// <summary>
    /// Each call extends the combo. Calls 1 and 2 get a 1 s window at ratio 1, call 3 a 0.5 s
    /// window at ratio 2, and call 4 onward 0.5 s at ratio 3. If the window expires, Combo resets
    /// the count.
    /// </summary>
    private void SetCombo()
    {
        combo++;
        if (combo <= 2)
        {
            comboECoroutine = StartCoroutine(Combo(wait1s));
            comboRatio = 1;
        }
        else if (combo == 3)
        {
            comboECoroutine = StartCoroutine(Combo(wait05s));
            comboRatio = 2;
        }
        else
        {
            comboECoroutine = StartCoroutine(Combo(wait05s));
            comboRatio = 3;
        }
    }

    /// <summary>
    /// Stops the pending combo reset so the count survives into the next landing; the timer GUI is
    /// hidden only at combo 2.
    /// </summary>
    private void CheckComboTime()
    {
        if (combo == 2)
            guiManager.SetComboTimer(false);
        if (comboECoroutine != null)
            StopCoroutine(comboECoroutine);
    }

    private IEnumerator Combo(WaitForSeconds wait)
    {
        yield return wait;
        combo = 0;
    }

    #endregion

    #region Money

    /// <summary>
    /// Only Meditation earns points, scaled by weapon multiplier and combo or rush ratio.
    /// </summary>
    private void AddPoints()
    {
        if (generator.mode != GameMode.Meditation) { return; }
        Points += coinsMultiplier * comboRatio;
    }

    #endregion

    public GameMode GetGeneratorMode()
    {
        return generator.mode;
    }

    public GuiState GetGuiState()
    {
        return guiManager.GetCurrentGuiState();
    }

    #region Money

    /// <summary>
    /// A zero amount is skipped so the GUI and shop are not refreshed for nothing.
    /// </summary>
    public void SpendMoney(int money)
    {
        if (money == 0) { return; }
        Coins -= money;
    }

    public void SetMoney(int money)
    {
        if (money == 0) { return; }

        Coins += money;
    }

    #endregion

    /// <summary>
    /// A target hit: it cancels the fallback and blocks turn counting until the next swipe. It also
    /// logs this attempt's score before advancing the counter. A hit worth 0 ends the round; any
    /// other value continues after 1 s.
    /// </summary>
    private void KnifeTarget(ref int points)
    {
        StopAntiBugRestart();
        afterRestartKnifeSwiped = false;
        pointsControl.SpawnText(curWeapon.position, curWeaponRender.bounds.center,
            curWeaponRig.angularVelocity.z, coinsMultiplier * points, PoinsType.Thrust, generator.mode);
        SetSmile();

        guiManager.SetTargetAttempt(Attempt, coinsMultiplier * points);
        // The Attempt setter also updates the chest counter.
        Attempt++;
        targetChestCounterControl.SetShootAnim(Attempt);

        if (actualCurrentNumberStat > playerData.targetMaxCombo)
        {
            recordShootCameraControl.PrepareCamera();
            guiManager.SetRecordText(actualCurrentNumberStat, true);
            screenShooter.TakeScreenshoot(doubleSave: true);
        }

        // Eight attempts complete a full set, which earns a good smile and an analytics event.
        if (Attempt == 8)
        {
            SetSmile(true);
            AnalyticsManager.Instance.SetTargetCompleteAllAttempts();
        }

        if (points == 0)
            GameOver();
        else
            StartCoroutine(ContinueTarget());
        SetIdleTutor();
    }

    #region SetPoints

    /// <summary>
    /// Handle kept so the next swipe or a menu return can cancel the banking.
    /// </summary>
    private void AutoSetPoints()
    {
        setPointsCoroutine = StartCoroutine(AutoSetPointsCoroutine());
    }

    private void StopAutoSetPoints()
    {
        if (setPointsCoroutine != null)
            StopCoroutine(setPointsCoroutine);

        guiManager.SetActionCurrentNumber(false);
    }

    /// <summary>
    /// Waits 2 s, shows the GUI action, waits 1 s more, then banks: it snapshots the series, saves
    /// any record, pays coins equal to the series and zeroes both counters.
    /// </summary>
    private IEnumerator AutoSetPointsCoroutine()
    {
        yield return wait2s;

        guiManager.SetActionCurrentNumber(true);
        yield return wait1s;

        lastCurrentNumberStat = actualCurrentNumberStat;
        SaveStats();
        SetMoney(lastCurrentNumberStat);

        CurrentNumberStat = 0;
        actualCurrentNumberStat = 0;
    }

    /// <summary>
    /// After a full set of eight attempts the counter and GUI start over. ResetStats(false) keeps
    /// the combo stat so it grows across attempts.
    /// </summary>
    private void CalcTargetStats()
    {
        if (Attempt == 8)
        {
            Attempt = 0;
            guiManager.PrepareTargetAttemt();
        }

        ResetStats(false);
    }

    #endregion

    #region Screenshot

    /// <summary>
    /// Captures a screenshot labelled with the Endless total rather than a per-throw record.
    /// </summary>
    public void ShootEndlessRecord()
    {
        recordShootCameraControl.PrepareCamera();
        guiManager.SetRecordText(playerData.endlessTotalObjects, false);
        screenShooter.TakeScreenshoot();
        guiManager.SetNewRecord();
    }

    #endregion

    /// <summary>
    /// Only Endless limits rewards, to one per 30 minutes. The stamp moves on every Endless call,
    /// even refused ones, so calls 20 minutes apart keep being refused.
    /// </summary>
    public bool NeedShareReward()
    {
        var rewarded = true;

        if (GetGeneratorMode() == GameMode.Endless)
        {
            if ((DateTime.UtcNow - playerData.lastEndlessNewRecordShare).TotalMinutes < 30)
                rewarded = false;
            playerData.lastEndlessNewRecordShare = DateTime.UtcNow;
        }

        return rewarded;
    }

    private void SetClickDetector(bool value = true)
    {
        clickDetector.SetActive(value);
    }

    /// <summary>
    /// In Trees a tap starts the drone; other modes ignore it.
    /// </summary>
    public void ClickDetectorPointerDown()
    {
        if (generator.mode == GameMode.Trees)
            droneControl.DroneStart();
    }

    #region Language

    private void CheckLanguage()
    {
        LocalizationManager.Init();

        // An empty stored language means first run: a supported system language is used by its
        // enum name, and anything else falls back to English.
        if (playerData.language == string.Empty)
        {
            var lang = Application.systemLanguage;
            switch (lang)
            {
                case (SystemLanguage.Czech):
                case (SystemLanguage.Dutch):
                case (SystemLanguage.English):
                case (SystemLanguage.French):
                case (SystemLanguage.German):
                case (SystemLanguage.Greek):
                case (SystemLanguage.Hungarian):
                case (SystemLanguage.Italian):
                case (SystemLanguage.Japanese):
                case (SystemLanguage.Korean):
                case (SystemLanguage.Latvian):
                case (SystemLanguage.Polish):
                case (SystemLanguage.Portuguese):
                case (SystemLanguage.Russian):
                case (SystemLanguage.Spanish):
                case (SystemLanguage.Turkish):
                case (SystemLanguage.Ukrainian):
                case (SystemLanguage.ChineseSimplified):
                case (SystemLanguage.ChineseTraditional):
                case (SystemLanguage.Arabic):
                case (SystemLanguage.Belarusian):
                    {
                        SetLanguage(lang.ToString());
                        break;
                    }
                default:
                    SetLanguage(SystemLanguage.English.ToString());
                    break;
            }
        }
        else
        {
            SetLanguage(playerData.language);
        }
    }

    /// <summary>
    /// The choice is stored in playerData and persists with the next save.
    /// </summary>
    public void SetLanguage(string language)
    {
        LocalizationManager.Instance.SetLanguage(language);
        playerData.language = language;
    }

    #endregion

    public bool IsInternetAvaliable()
    {
        var reachable = true;
        if (Application.internetReachability == NetworkReachability.NotReachable)
            reachable = false;
        return reachable;
    }

    /// <summary>
    /// Shows a deferred new-version prompt only in the menu, with no modal open and the mode
    /// tutorial done, then clears the flag so it shows once.
    /// </summary>
    private void IsNeedNewVersionPopUp()
    {
        if (needNewVersion && guiManager.GetCurrentGuiState() == GuiState.Menu &&
            !guiManager.IsAnyModalWindowOpened() && !playerData.newModsTutor)
        {
            guiManager.SetNewVersionPopUp();
            needNewVersion = false;
        }
    }

    /// <summary>
    /// Shows the prompt now if the menu is idle; otherwise it sets the flag for Menu to pick up
    /// later.
    /// </summary>
    public void NeedNewVersion()
    {
        if (guiManager.GetCurrentGuiState() == GuiState.Menu &&
            !guiManager.IsAnyModalWindowOpened() && !playerData.newModsTutor)
            guiManager.SetNewVersionPopUp();
        else
            needNewVersion = true;
    }

    #region Weapon

    /// <summary>
    /// Trees uses the unlit material, and every other mode uses the standard one.
    /// </summary>
    private void CheckWeaponMaterial()
    {
        if (generator.mode == GameMode.Trees)
            SetCurWeaponMaterial(ref unlitMaterial);
        else
            SetCurWeaponMaterial(ref standartMaterial);
    }

    /// <summary>
    /// Applies the material to the root and skinned child renderers collected in ChangeWeapon.
    /// </summary>
    private void SetCurWeaponMaterial(ref Material material)
    {
        foreach (var item in curWeaponSwapedRenderers)
            item.material = material;
    }

    /// <summary>
    /// Handles onSetWeapon, raised by ChangeWeapon outside the menu. Stats are saved before the
    /// reset so a record made with the old weapon is kept, and then the level is rebuilt.
    /// </summary>
    private void SetWeapon()
    {
        StopAllCoroutines();
        StopCombobarsCoroutine();
        CheckWeaponMaterial();
        SaveStats();
        ResetStats(true);
        generator.GenerateStart();
        if (generator.mode == GameMode.Target)
            guiManager.PrepareTargetAttemt();
    }

    private void ChangeWeapon(int index, CoinsRatio ratio)
    {
        // An unlisted ratio leaves the previous multiplier in place.
        switch (ratio)
        {
            case CoinsRatio.x1:
                coinsMultiplier = 1;
                break;
            case CoinsRatio.x2:
                coinsMultiplier = 2;
                break;
            case CoinsRatio.x3:
                coinsMultiplier = 3;
                break;
            default:
                break;
        }

        StopAllCoroutines();

        if (curWeapon != null)
            curWeapon.gameObject.SetActive(false);

        // index is 1-based: weapon 1 is weapons[0].
        curWeapon = weapons[index - 1];
        curWeaponRig = curWeapon.GetComponent<Rigidbody>();
        curWeaponRender = curWeapon.GetComponent<Renderer>();
        curWeaponKnifecontrol = curWeapon.GetComponent<KnifeControl>();
        // The golden-rush particles are expected as the sixth child of the weapon.
        curGoldenRushParticlesGo = curWeapon.GetChild(5).gameObject;
        curWeaponSwapedRenderers.Clear();
        curWeaponSwapedRenderers.Add(curWeaponRender);

        var childRenderers = curWeapon.GetComponentsInChildren<SkinnedMeshRenderer>();
        curWeaponSwapedRenderers.AddRange(childRenderers);

        // In the menu the weapon stays hidden; during play it is shown and the level is rebuilt
        // through the SetWeapon event.
        if (gameState != GameState.Menu)
        {
            curWeapon.gameObject.SetActive(true);
            EventManager.SetWeapon();
        }
    }

    /// <summary>
    /// Called on the generator's first generation to place the weapon on the start platform; Trees
    /// rotates it by -90.
    /// </summary>
    private void PrepareWeapon(Transform tr)
    {
        curWeapon.gameObject.SetActive(true);
        int adjust = generator.mode == GameMode.Trees ? -90 : 0;
        curWeaponKnifecontrol.SpawnAtPlatform(tr, adjust);

        StopCombobarsCoroutine();
        CheckWeaponMaterial();
    }

    public Transform[] GetAllWeapons()
    {
        return weapons;
    }

    public float GetKnifePositionX()
    {
        return curWeapon.position.x;
    }

    public float GetKnifePositionY()
    {
        return curWeapon.position.y;
    }

    public float GetKnifeVelocityY()
    {
        return curWeaponRig.velocity.y;
    }

    public int GetKnifeCoinsMultiplier()
    {
        return coinsMultiplier;
    }

    public KnifeControl GetCurrentKnifeControl()
    {
        return curWeaponKnifecontrol;
    }

    #endregion

    #region Revive

    /// <summary>
    /// Resumes the same round after a rewarded revive: pending coroutines are cancelled and the GUI
    /// returns to gameplay, but scores are kept.
    /// </summary>
    private void Revive()
    {
        StopAntiBugRestart();
        StopAllCoroutines();
        if (gameState == GameState.Menu) { return; }

        guiManager.ChangeState(GuiState.GamePlay);
        gameState = GameState.GamePlay;
        guiManager.SetCurrentText(string.Empty);
        guiManager.ResetSmile();
        SetIdleTutor();
    }

    private void ReviveToReward()
    {
        guiManager.SetPopUpRevive(true);
    }

    public void ButtonReviveYes()
    {
        SoundManager.Play(SfxClips.guiTap);
        ShowRewardedVideo(() =>
        {
            ReviveReward();
        });
    }

    /// <summary>
    /// Restores the last Trees landing pose. reviveCount caps revives at three per restart and is
    /// reset in Restart.
    /// </summary>
    private void ReviveReward()
    {
        guiManager.SetPopUpRevive(false);

        curWeapon.position = lastKnifePos;
        curWeapon.rotation = lastKnifeRot;

        EventManager.KnifeRevive();
        reviveCount++;
    }

    /// <summary>
    /// Declining the revive ends the round with a normal restart.
    /// </summary>
    public void ButtonReviveNo()
    {
        SoundManager.Play(SfxClips.guiTap);
        guiManager.SetPopUpRevive(false);
        EventManager.Restart();
    }

    #endregion

    #region Tutors

    /// <summary>
    /// Advances the one-time tutorial chain; each step clears its flag once shown. Steps run in
    /// order: combo hint in Meditation, then buy-knife hint, then three shop hints in the weapons
    /// screen, then the new-modes hint. The last step counts Meditation rounds and shows the tap
    /// hint on the third.
    /// </summary>
    public void NextTutor(bool buyNewKnife = false)
    {
        if (playerData.nextTapTutor == false) { return; }

        var mode = generator.mode;

        if (mode == GameMode.Meditation && playerData.collectComboTutor &&
            GetGuiState() == GuiState.GamePlay)
        {
            guiManager.SetTutor("full2", true);
            playerData.collectComboTutor = false;
        }
        else if (mode == GameMode.Meditation && playerData.buyNewKnifeTutor &&
            GetGuiState() == GuiState.GamePlay && buyNewKnife)
        {
            guiManager.SetTutor("full3", true);
            guiManager.SetTutorButtons(1);
            playerData.buyNewKnifeTutor = false;
        }
        else if (playerData.shopFirstTutor && !playerData.buyNewKnifeTutor &&
            GetGuiState() == GuiState.Weapons)
        {
            guiManager.SetTutor("full4", true);
            playerData.shopFirstTutor = false;
        }
        else if (playerData.shopSecondTutor && !playerData.shopFirstTutor &&
            GetGuiState() == GuiState.Weapons)
        {
            guiManager.SetTutor("full5", true);
            playerData.shopSecondTutor = false;
        }
        else if (playerData.shopThirdTutor && !playerData.shopSecondTutor &&
            GetGuiState() == GuiState.Weapons)
        {
            guiManager.SetTutor("full5.5", true);
            playerData.shopThirdTutor = false;
        }
        else if (playerData.newModsTutor && GetGuiState() == GuiState.GamePlay &&
            !playerData.shopThirdTutor)
        {
            guiManager.SetTutor("full6", true);
            guiManager.SetTutorButtons(2);
            playerData.newModsTutor = false;
            playerData.swipeTutor = false;
            // In demonstration builds, finishing the new-modes step grants coins, a weapon pack,
            // the starter pack and no-ads.
            if (DEMONSTRATION)
            {
                SetMoney(1000000);
                shopManager.FinishBuyUSD(Purchase.FantasyWeapon);
                StarterPackPurchased();
                NoAdsPurchased();
            }
        }
        else if (playerData.nextTapTutor && !playerData.newModsTutor && GetGuiState() == GuiState.GamePlay)
        {
            if (guiManager.IsAnyModalWindowOpened() || guiManager.IsNewRecordActive()) { return; }
            // The tutor buttons are set for any mode; only Meditation goes on to count toward the
            // tap hint.
            guiManager.SetTutorButtons(3);
            if (mode != GameMode.Meditation) { return; }

            countToNextTapTutor++;

            if (countToNextTapTutor == 3)
            {
                guiManager.SetTutor("nextTap", true);
                playerData.nextTapTutor = false;
            }
        }
    }

    private void DisableModsTapTutor()
    {
        if (playerData.buyNewKnifeTutor)
            playerData.buyNewKnifeTutor = false;
    }

    public void DisableNextTapTutor()
    {
        DisableTutor();
        playerData.nextTapTutor = false;
    }

    /// <summary>
    /// Shows the full tutorial once and clears its flag.
    /// </summary>
    private void FullTutor()
    {
        if (playerData.fullTutor == false) { return; }
        guiManager.SetFullTutor();
        playerData.fullTutor = false;
    }

    /// <summary>
    /// Chooses the hint for the current mode. It hides everything when no mode flag is set, and
    /// shows the first-swipe or locked-mode hint during the opening tutorial. A mode whose own flag
    /// is clear while others are set gets "default".
    /// </summary>
    private void Tutor()
    {
        if (!playerData.endlessTutor &&
            !playerData.mediationTutor &&
            !playerData.treesTutor &&
            !playerData.targetTutor)
        {
            guiManager.SetTutor(string.Empty, false);
            return;
        }

        if (playerData.swipeTutor && playerData.shopThirdTutor)
        {
            guiManager.SetTutor("full1",true);
            return;
        }

        if (playerData.newModsTutor && !playerData.shopThirdTutor)
        {
            guiManager.SetTutor("lockMediation", true);
            return;
        }

        var mode = generator.mode;
        var tutorName = "default";

        switch (mode)
        {
            case GameMode.Endless:
                if (playerData.endlessTutor)
                    tutorName = "endless";
                break;
            case GameMode.Meditation:
                if (playerData.mediationTutor)
                    tutorName = "mediation";
                break;
            case GameMode.Trees:
                if (playerData.treesTutor)
                    tutorName = "trees";
                break;
            case GameMode.Target:
                if (playerData.targetTutor)
                    tutorName = "target";
                break;
            default:
                break;
        }

        guiManager.SetTutor(tutorName, true);
    }

    /// <summary>
    /// Runs on each game over in gameplay with no modal open. The go-to-next-mode hint shows on the
    /// 5th, 10th and 15th, and the flag is cleared after that.
    /// </summary>
    private void NextModeTutor()
    {
        if (playerData.gotoNextModsTutor == false) { return; }

        if (playerData.newModsTutor || guiManager.GetCurrentGuiState() != GuiState.GamePlay ||
            guiManager.IsAnyModalWindowOpened() || guiManager.IsNewRecordActive()) { return; }

        countToGoNextModeTutor++;

        if (countToGoNextModeTutor == 5 || countToGoNextModeTutor == 10 || countToGoNextModeTutor == 15)
            guiManager.SetTutor("gotoNextMode", true);
        else if (countToGoNextModeTutor > 15)
            playerData.gotoNextModsTutor = false;
    }

    /// <summary>
    /// Restarts the idle countdown; no idle hints run while the new-modes tutorial is pending.
    /// </summary>
    private void SetIdleTutor()
    {
        if (playerData.newModsTutor == true) { return; }

        if (idleTutorCoroutine != null)
            StopCoroutine(idleTutorCoroutine);
        idleTutorCoroutine = StartCoroutine(IdleTutor());
    }

    /// <summary>
    /// If the GUI is busy when the pause ends, the countdown re-arms. A mode whose flag is already
    /// set returns, since its hint is pending. Otherwise the flag is set and the hint shown.
    /// </summary>
    private IEnumerator IdleTutor()
    {
        yield return waitIdleTutor;

        if (guiManager.GetCurrentGuiState() != GuiState.GamePlay ||
            guiManager.IsAnyModalWindowOpened() || guiManager.IsNewRecordActive())
        {
            SetIdleTutor();
            yield break;
        }

        var mode = generator.mode;

        switch (mode)
        {
            case GameMode.Endless:
                if (playerData.endlessTutor) yield break;
                playerData.endlessTutor = true;
                break;
            case GameMode.Meditation:
                if (playerData.mediationTutor) yield break;
                playerData.mediationTutor = true;
                break;
            case GameMode.Trees:
                if (playerData.treesTutor) yield break;
                playerData.treesTutor = true;
                break;
            case GameMode.Target:
                if (playerData.targetTutor) yield break;
                playerData.targetTutor = true;
                break;
            default:
                break;
        }

        // The hint is removed on the next swipe. The handler is subscribed once, and unsubscribes
        // itself only once all four mode flags are clear.
        EventManager.onKnifeSwiped -= DisableTutor;
        EventManager.onKnifeSwiped += DisableTutor;
        Tutor();
    }

    /// <summary>
    /// During the new-modes tutorial a swipe shows the locked hint instead of clearing anything.
    /// Otherwise the hint is hidden, the idle countdown stopped and this mode's flag cleared.
    /// </summary>
    private void DisableTutor()
    {
        if (playerData.newModsTutor)
        {
            guiManager.SetTutor("lockDefault", true);
            return;
        }

        guiManager.SetTutor(string.Empty, false);

        if (idleTutorCoroutine != null)
            StopCoroutine(idleTutorCoroutine);

        switch (generator.mode)
        {
            case GameMode.Endless:
                playerData.endlessTutor = false;
                break;
            case GameMode.Meditation:
                playerData.mediationTutor = false;
                break;
            case GameMode.Trees:
                playerData.treesTutor = false;
                break;
            case GameMode.Target:
                playerData.targetTutor = false;
                break;
            default:
                break;
        }

        if (!playerData.endlessTutor &&
            !playerData.mediationTutor &&
            !playerData.treesTutor &&
            !playerData.targetTutor)
        {
            EventManager.onKnifeSwiped -= DisableTutor;
        }
    }

    #endregion

    #region AntiBug Restart

    /// <summary>
    /// Only one fallback runs at a time; each swipe restarts the 5 s window.
    /// </summary>
    private void StartAntiBugRestart()
    {
        StopAntiBugRestart();
        antiBugCoroutine = StartCoroutine(AntiBug());
    }

    private void StopAntiBugRestart()
    {
        if (antiBugCoroutine != null)
            StopCoroutine(antiBugCoroutine);
    }

    /// <summary>
    /// Raises the global game-over event after 5 s, which reaches GameOver through
    /// OnGameOverCollider unless a landing stopped this first.
    /// </summary>
    private IEnumerator AntiBug()
    {
        yield return wait5s;
        var col = new Collider();
        EventManager.GameOver(ref col);
    }

    #endregion

    #region Ads

    /// <summary>
    /// Shows an ad on the first call and then on every fifth call. Visit 3 gets an interstitial.
    /// Visits 4 to 9 get a skippable video when loaded. From visit 10 a coin flip picks a rewarded
    /// video worth 1 coin or a skippable one, with an interstitial as fallback. Visits 1 and 2
    /// still reset the cooldown.
    /// </summary>
    public void ShowAds()
    {
        if (playerData.noAds) { return; }

        if (adsCD != 0)
        {
            adsCD--;
            return;
        }

        adsCD = 4;

        if (playerData.gameVisit > 2 && playerData.gameVisit <= 3)
            adsManager.ShowInterstitial();
        else if (playerData.gameVisit > 3 && playerData.gameVisit < 10)
        {
            if (adsManager.IsSkipableVideoLoaded())
                adsManager.ShowSkipableVideo();
            else
                adsManager.ShowInterstitial();
        }
        else if (playerData.gameVisit >= 10)
        {
            var rand = UnityEngine.Random.Range(0, 2);
            if (rand == 0 && adsManager.IsRewardedVideoLoaded())
                adsManager.ShowRewardVideo(() => { SetMoney(1); });
            else if (rand == 1 && adsManager.IsSkipableVideoLoaded())
                adsManager.ShowSkipableVideo();
            else
                adsManager.ShowInterstitial();
        }
    }

    #endregion

    #region Purchases

    /// <summary>
    /// Saved immediately so the purchase survives a crash before the next save.
    /// </summary>
    public void NoAdsPurchased()
    {
        playerData.noAds = true;

        adsManager.OffBaner();

        guiManager.InitAdsButtons();
        SavePlayerData();
    }

    /// <summary>
    /// Grants 5000 coins and refreshes the shop's video-cost weapons and listing.
    /// </summary>
    public void StarterPackPurchased()
    {
        playerData.starterPack = true;
        SetMoney(5000);
        shopManager.GetVideoCostWeapons();
        shopManager.InitShop(false);
    }

    /// <summary>
    /// purchasedCoins keeps a running total of bought coins that CheckCoinsPurchased compares
    /// against.
    /// </summary>
    public void SetPurchasedCoins(int coins)
    {
        if (coins == 0) { return; }

        playerData.purchasedCoins += coins;

        SetMoney(coins);
    }

    /// <summary>
    /// Grants only the shortfall against an external total: stored 500 and 1200 reported gives 700.
    /// A lower report clamps to 0, and SetPurchasedCoins ignores that.
    /// </summary>
    public void CheckCoinsPurchased(int coins)
    {
        if (coins != playerData.purchasedCoins)
        {
            var diff = coins - playerData.purchasedCoins;
            diff = (int)Mathf.Clamp(diff, 0, int.MaxValue);
            SetPurchasedCoins(diff);
        }
    }

    #endregion

    #region ParseData & LeaderBoards
    #endregion

    public bool IsStarterPackPurchase()
    {
        return playerData.starterPack;
    }

    public bool IsNoAdsPurchased()
    {
        return playerData.noAds;
    }

    public void ShowRewardedVideo(Action callback)
    {
        adsManager.ShowRewardVideo(callback);
    }

    public bool IsRewardedVideoLoaded()
    {
        return adsManager.IsRewardedVideoLoaded();
    }

    /// <summary>
    /// Rewarded offers in Endless need ads enabled and a video ready.
    /// </summary>
    public void GeneratorEndlessTVInit()
    {
        generator.EndlessTVInit(IsNoAdsPurchased() == false && IsRewardedVideoLoaded());
    }

    /// <summary>
    /// Reports each mode's best to the leaderboards, skipping zero scores.
    /// </summary>
    public void PushLeadersBoards()
    {
        if (playerData.treesMaxHeight != 0)
            Scripts.Utilities.Singleton<SocialHelper>.Instance.ReportScore((int)playerData.treesMaxHeight, GameMode.Trees);
        if (playerData.endlessTotalObjects != 0)
            Scripts.Utilities.Singleton<SocialHelper>.Instance.ReportScore(playerData.endlessTotalObjects, GameMode.Endless);
        if (playerData.meditationMaxThrust != 0)
            Scripts.Utilities.Singleton<SocialHelper>.Instance.ReportScore(playerData.meditationMaxThrust, GameMode.Meditation);
        if (playerData.targetMaxCombo != 0)
            Scripts.Utilities.Singleton<SocialHelper>.Instance.ReportScore(playerData.targetMaxCombo, GameMode.Target);
    }

    #region PlayerData

    /// <summary>
    /// Reads playerData from persistentDataPath/playerData, falling back to defaults when loading
    /// fails, then hands endless state to the generator.
    /// </summary>
    private void LoadPlayerData()
    {
        dataManager = new DataManager();
        playerDataPath = string.Format("{0}/playerData", Application.persistentDataPath);
        var loaded = dataManager.TryLoad<PlayerData>(playerDataPath, out playerData);
        if (loaded == false) { ResetPlayerData(); }
        generator.LoadEndlessParams(playerData);
    }

    /// <summary>
    /// The generator writes its endless state into playerData first, so the saved file includes it.
    /// </summary>
    public void SavePlayerData()
    {
        generator.SaveEndlessParams(playerData);
        dataManager.Save(playerDataPath, playerData);
    }

    public void ResetPlayerData()
    {
        // Fresh defaults: 100 coins and the first weapon selected. Every tutorial flag is on, and
        // an empty language means CheckLanguage will detect the system language. The generator's
        // own state is cleared as well.
        playerData = new PlayerData();

        playerData.lastGachaSpinDate = DateTime.MinValue;
        playerData.lastBeesFalling = DateTime.MinValue;
        playerData.lastShopGetCoins = DateTime.MinValue;
        playerData.lastNewSale = DateTime.MinValue;
        playerData.lastEndlessNewRecordShare = DateTime.MinValue;

        playerData.gachaOpenCount = 0;
        playerData.gachaWeaponsCount = 0;

        playerData.coins = 100;
        playerData.purchasedCoins = 0;

        playerData.treesMaxHeight = 0;
        playerData.treesFlagHeight = 0;
        playerData.endlessTotalObjects = 0;
        playerData.meditationMaxThrust = 0;
        playerData.targetMaxCombo = 0;

        playerData.basicWeapons = new List<int>();
        playerData.allWeapons = new List<int>();
        playerData.throws = 0;
        playerData.meditationThrows = 0;
        playerData.treesThrows = 0;
        playerData.endleesThrows = 0;
        playerData.targetThrows = 0;
        playerData.rowThrows = 0;
        playerData.gameVisit = 0;

        playerData.weaponStates = new List<ItemState>();
        playerData.weaponStates.Add(ItemState.Selected);
        playerData.weaponsNovelty = new List<bool>();
        playerData.weaponsNovelty.Add(false);
        playerData.weaponsSale = new List<bool>();
        playerData.weaponsSale.Add(false);
        playerData.weaponsAdsPrice = new List<float>();
        playerData.achivmentStates = new List<AchivmentState>();

        playerData.noAds = false;
        playerData.starterPack = false;
        playerData.weaponsPack1 = false;
        playerData.weaponsPack2 = false;
        playerData.weaponsPack3 = false;
        playerData.weaponsPack4 = false;
        playerData.weaponsPack5 = false;
        playerData.weaponsPack6 = false;

        playerData.mediationTutor = true;
        playerData.endlessTutor = true;
        playerData.treesTutor = true;
        playerData.targetTutor = true;
        playerData.buyNewKnifeTutor = true;
        playerData.collectComboTutor = true;
        playerData.nextTapTutor = true;
        playerData.fullTutor = true;
        playerData.shopFirstTutor = true;
        playerData.shopSecondTutor = true;
        playerData.shopThirdTutor = true;
        playerData.newModsTutor = true;
        playerData.gotoNextModsTutor = true;
        playerData.swipeTutor = true;
        playerData.firstSwipeKnife = true;

        playerData.lastEndlessThrustedPlatformName = string.Empty;
        playerData.activePoolEndlessPos = new List<SerializableVector3>();
        playerData.activePoolEndlessName = new List<string>();
        playerData.endlessGoldenBagPlatformsName = new List<string>();

		playerData.language = string.Empty;

        generator.ResetData();
    }

    #endregion

    #region Events

    private void OnApplicationQuit()
    {
    }

    /// <summary>
    /// Also removes DisableTutor, which IdleTutor may have subscribed.
    /// </summary>
    private void OnDestroy()
    {
        EventManager.onGamePlay -= GameStart;
        EventManager.onSetWeapon -= SetWeapon;
        EventManager.onGameOver -= OnGameOverCollider;
        EventManager.onRestart -= Restart;
        EventManager.onMenu -= Menu;

        EventManager.onKnifeTurned -= TurnKnife;
        EventManager.onChangeWeapon -= ChangeWeapon;
        EventManager.onFirstGeneration -= PrepareWeapon;
        EventManager.onSwitchMode -= SwitchMode;
        EventManager.onKnifeTarget -= KnifeTarget;
        EventManager.onKnifeThrusted -= KnifeThrusted;
        EventManager.onContinueTarget -= CalcTargetStats;
        EventManager.onKnifeSwiped -= OnKnifeSwiped;
        EventManager.onFullTutorFinished -= Tutor;
        EventManager.onKnifeRevive -= Revive;
        EventManager.onKnifeSwiped -= DisableTutor;
    }

    private void OnApplicationPause(bool pause)
    {
    }

    /// <summary>
    /// Losing focus is the save point for backgrounding: data is written and bests are sent to the
    /// leaderboards.
    /// </summary>
    private void OnApplicationFocus(bool focus)
    {
        if (!focus)
        {
            SavePlayerData();
            PushLeadersBoards();
        }
    }

    /// <summary>
    /// Adapts the collider-based game-over event to GameOver; the collider itself is not used.
    /// </summary>
    private void OnGameOverCollider(ref Collider col)
    {
        GameOver();
    }

    #endregion
}
