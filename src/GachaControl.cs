/*
 * Runs a timed gacha chest. A countdown of gachaSpan (four hours) from the saved lastGachaSpinDate
 * drives the button animation and the two time labels. Once the span has passed, a tap opens the
 * chest, rolls the prize, saves, and plays a tap-driven sequence that reveals either coins or one
 * weapon. Init and the TimeGacha coroutine restart each other until the span elapses, and GetStuff
 * sets stuffAmount, which ButtonTapGacha, SpawnStuff and GachaFinishClose all read. Coin prizes
 * build up in additionalCoins and are credited on collect, a rewarded video can cut the wait by
 * thirty minutes, and all screen darkening goes through Fade on fadeImage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Scripts.Utilities;

public class GachaControl : MonoBehaviour
{
    [SerializeField] Animator gachaButtonAnim;
    [SerializeField] Text gachaSpanTextH, gachaSpanTextM;
    [SerializeField] Image fadeImage;
    [SerializeField] RawImage renderImage;
    [SerializeField] GameObject gachaPack, tapToScreen;
    [SerializeField] Animator boxAnimator;
    [SerializeField] GameObject[] coins;
    [SerializeField] Transform gachaWeapons;
    [SerializeField] int minCoins;
    [SerializeField] Transform coinsParticles;
    [SerializeField] TextMesh coinsCountText;
    [SerializeField] int coinCost;
    [SerializeField] AnimationCurve curve;
    [SerializeField] Transform coinsTarget;
    [SerializeField] Transform popUpRemind, popUpSkip;
    [SerializeField] Color32 upColor, downColor;

    [SerializeField] ParticleSystem boomParticles;
    [SerializeField] GameObject gachaGameplayNotify;

    ParticleSystem coinsParticleSystem;
    Coroutine coinsCountCoroutine;
    /// <summary>
    /// additionalCoins is the coin total of the current chest, credited by CoinsCollet and zeroed
    /// in GachaFinishClose; curCoins is the value the counter text currently shows.
    /// </summary>
    int additionalCoins, curCoins;
    /// <summary>
    /// Wait between opens, always compared with UtcNow minus the saved spin date; it is also handed
    /// to the push-notification schedule in ButtonYes.
    /// </summary>
    TimeSpan gachaSpan = new TimeSpan(4, 0, 0);
    /// <summary>
    /// Time of the curve's last key, set in Awake; the curve-driven animations here run for one or
    /// two multiples of it.
    /// </summary>
    float curveLength;
    Coroutine timeGacha, gameplayGachaNotify;

    GameManager gameManager;
    ShopManager shopManager;
    GuiManager guiManager;
    PushNotificationManager pushNotificationManager;

    #region -UnityMethods

    void Awake()
    {
        gameManager = FindObjectOfType<GameManager>();
        shopManager = FindObjectOfType<ShopManager>();
        guiManager = FindObjectOfType<GuiManager>();
        pushNotificationManager = FindObjectOfType<PushNotificationManager>();
        coinsParticleSystem = coinsParticles.GetComponent<ParticleSystem>();
        // Needs at least one key on the curve, since an empty curve would make the index -1.
        curveLength = curve.keys[curve.length - 1].time;
    }

    #endregion

    #region -UserMethods

    public TimeSpan GetGachaSpan()
    {
        return gachaSpan;
    }

    /// <summary>
    /// Stops the on-screen countdown and, unless the alarm has already played, replaces it with the
    /// slower five-second poll that only shows gachaGameplayNotify; the notify object is hidden
    /// either way.
    /// </summary>
    public void StopCounter()
    {
        if(timeGacha != null)
            StopCoroutine(timeGacha);

        if (!isAlarmed)
        {
            if (gameplayGachaNotify != null)
                StopCoroutine(gameplayGachaNotify);
            gameplayGachaNotify = StartCoroutine(GamePlayCheckTimeGacha());
        }

        gachaGameplayNotify.SetActive(false);
    }

    /// <summary>
    /// Re-evaluates the timer from the saved date. When ready, the first call plays "alarm" and
    /// later calls play "ready", with isAlarmed remembering which; the labels show 00 00 and
    /// canOpenGacha allows opening. When not ready, "idle" plays, isAlarmed clears so the next
    /// ready plays "alarm" again, and a fresh countdown starts. Triggers and isAlarmed change only
    /// when the animator is initialized.
    /// </summary>
    public void Init()
    {
        if (gameplayGachaNotify != null)
            StopCoroutine(gameplayGachaNotify);

        DateTime tempDate = DateTime.UtcNow;
        TimeSpan howRecently = tempDate - gameManager.playerData.lastGachaSpinDate;

        if (howRecently >= gachaSpan)
        {
            if (gachaButtonAnim.isInitialized && !isAlarmed)
            {
                gachaButtonAnim.SetTrigger("alarm");
                isAlarmed = true;
            }
            else if(gachaButtonAnim.isInitialized && isAlarmed)
            {
                gachaButtonAnim.SetTrigger("ready");
            }

            canOpenGacha = true;
            gachaSpanTextH.text = GetVerifyValue(0);
            gachaSpanTextM.text = GetVerifyValue(0);

            if(timeGacha != null)StopCoroutine(timeGacha);
        }
        else
        {
            if (gachaButtonAnim.isInitialized)
            {
                gachaButtonAnim.SetTrigger("idle");
                isAlarmed = false;
            }
            if(timeGacha != null)StopCoroutine(timeGacha);
            timeGacha = StartCoroutine(TimeGacha());
        }
    }

    bool canOpenGacha;
    /// <summary>
    /// Refreshes the labels every second: with an hour or more left they show hours and minutes,
    /// under an hour minutes and seconds. Example: 3h12m40s left gives 03 12, and 7m05s left gives
    /// 07 05. When the remainder is no longer positive it calls Init, which then takes the ready
    /// branch.
    /// </summary>
    IEnumerator TimeGacha()
    {
        canOpenGacha = false;

        // MaxValue only forces the first pass through the loop.
        var value = TimeSpan.MaxValue;
        while (value.TotalSeconds > 0)
        {
            value =  gachaSpan - (DateTime.UtcNow - gameManager.playerData.lastGachaSpinDate);

            if (value.Hours == 0)
            {
                gachaSpanTextH.text = GetVerifyValue(value.Minutes);
                gachaSpanTextM.text = GetVerifyValue(value.Seconds);
            }
            else
            {
                gachaSpanTextH.text = GetVerifyValue(value.Hours);
                gachaSpanTextM.text = GetVerifyValue(value.Minutes);
            }            

            yield return wait1s;
        }

        Init();
    }

    /// <summary>
    /// Polls every five seconds without touching the labels; when the wait ends it shows the notify
    /// only if the GUI is in GamePlay or GameOver at that moment, and does not check again.
    /// </summary>
    IEnumerator GamePlayCheckTimeGacha()
    {
        var value = TimeSpan.MaxValue;

        while (value.TotalSeconds > 0)
        {
            value = gachaSpan - (DateTime.UtcNow - gameManager.playerData.lastGachaSpinDate);
            yield return wait5s;
        }

        if (guiManager.GetCurrentGuiState() == GuiState.GamePlay ||
            guiManager.GetCurrentGuiState() == GuiState.GameOver)
        {
            gachaGameplayNotify.SetActive(true);
        }
    }

    public void ButtonGacha()
    {
        SoundManager.Play("guiTap");

        // Before the timer is up, a tap offers the rewarded skip instead of opening.
        if (!canOpenGacha)
        {
            ActivateSkip();
            return;
        }

        DateTime tempDate = DateTime.UtcNow;
        TimeSpan howRecently = tempDate - gameManager.playerData.lastGachaSpinDate;
        // Second check against the saved date: if the span has not passed, nothing opens, the spin
        // date is set to now and Init restarts the full countdown.
        if (howRecently < gachaSpan)
        {
            gameManager.playerData.lastGachaSpinDate = DateTime.UtcNow;
            canOpenGacha = false;
            Init();
            return;
        }

        canOpenGacha = false;

        gachaButtonAnim.SetTrigger("open");

        // Date and open count are written before GetStuff, which reads the incremented count (the
        // first open sees 1); the save comes after GetStuff so a weapon it counts is saved too.
        gameManager.playerData.lastGachaSpinDate = DateTime.UtcNow;
        gameManager.playerData.gachaOpenCount++;         

        gachaPack.SetActive(true);
        renderImage.enabled = true;

        GetStuff();

        gameManager.SavePlayerData();

        StartCoroutine(GachaAction());
    }

    /// <summary>
    /// Sets stuffAmount: 1 means a weapon, otherwise the number of coin piles, from minCoins to
    /// coins.Length inclusive because the int Random.Range excludes its max. By open number: 1
    /// gives coins; 2-4 with no weapon yet give a weapon 49% of the time (0-99 above 50); 5 gives a
    /// sure weapon if none yet; 6-14 with exactly one weapon give 29%; 15 gives a sure weapon if
    /// exactly one; after 15 the chance is 4%. Other cases give coins.
    /// </summary>
    void GetStuff()
    {
        int openCount = gameManager.playerData.gachaOpenCount;
        int weaponsCount = gameManager.playerData.gachaWeaponsCount;

        if (openCount == 1)
        {
            stuffAmount = UnityEngine.Random.Range(minCoins, coins.Length + 1);
        }
        else
        if (openCount > 1 && openCount < 5)
        {
            if (weaponsCount == 0)
            {
                int randomValue = UnityEngine.Random.Range(0, 100);
                if (randomValue > 50)
                    stuffAmount = 1;
                else
                    stuffAmount = UnityEngine.Random.Range(minCoins, coins.Length + 1);
            }
            else
            {
                stuffAmount = UnityEngine.Random.Range(minCoins, coins.Length + 1);
            }
        }
        else
        if (openCount == 5)
        {
            if (weaponsCount == 0)
                stuffAmount = 1;
            else
                stuffAmount = UnityEngine.Random.Range(minCoins, coins.Length + 1);
        }
        else
        if (openCount > 5 && openCount < 15)
        {
            if (weaponsCount == 1)
            {
                int randomValue = UnityEngine.Random.Range(0, 100);
                if (randomValue > 70)
                    stuffAmount = 1;
                else
                    stuffAmount = UnityEngine.Random.Range(minCoins, coins.Length + 1);
            }
            else
            {
                stuffAmount = UnityEngine.Random.Range(minCoins, coins.Length + 1);
            }
        }
        else
        if (openCount == 15)
        {
            if (weaponsCount == 1)
                stuffAmount = 1;
            else
                stuffAmount = UnityEngine.Random.Range(minCoins, coins.Length + 1);
        }
        else
        if (openCount > 15)
        {
            int randomValue = UnityEngine.Random.Range(0, 100);
            if (randomValue > 95)
                stuffAmount = 1;
            else
                stuffAmount = UnityEngine.Random.Range(minCoins, coins.Length + 1);
        }

        // The weapon count rises at roll time, before SpawnStuff chooses which weapon.
        if(stuffAmount == 1)
            gameManager.playerData.gachaWeaponsCount++;
    }

    WaitForSeconds wait5s = new WaitForSeconds(5f);
    WaitForSeconds wait1s = new WaitForSeconds(1f);
    WaitForSeconds wait05s = new WaitForSeconds(.5f);

    /// <summary>
    /// Chest drop, then a one-second darkening; taps are ignored until it ends, and the tap hint
    /// shows only for the first three opens.
    /// </summary>
    IEnumerator GachaAction()
    {        
        yield return wait05s;
        boxAnimator.SetTrigger("falling");
        SoundManager.Play("chestFall");
        yield return Fade();

        canTapGacha = true;

        if (gameManager.playerData.gachaOpenCount < 4)
            tapToScreen.SetActive(true);
    }

    int tapIndex = 0;
    bool isAlarmed;
    bool canTapGacha;
    bool canTapStuffGacha;
    int stuffAmount;
    /// <summary>
    /// The first tap opens the chest, taps 1 to stuffAmount each reveal one item, and the tap after
    /// that collects. Example with stuffAmount 3: open, coins[0], coins[1], coins[2], then
    /// CoinsCollet. With a weapon (1): open, weapon, then SetGachaClose. The state then resets so
    /// the next chest starts at tap 0.
    /// </summary>
    public void ButtonTapGacha()
    {
        if(!canTapGacha) return;

        if (tapIndex > stuffAmount)
        {
            if (stuffAmount == 1)
                SetGachaClose();
            else
                StartCoroutine(CoinsCollet());
            canTapGacha = false;
            canTapStuffGacha = false;
            tapIndex = 0;
            return;
        }

        if (tapIndex == 0)
        {
            boxAnimator.SetTrigger("open");
            SoundManager.Play("chestOpen");
            canTapStuffGacha = true;
            tapIndex++;
            return;
        }

        // canTapStuffGacha is set by the opening tap, so items never spawn before the chest opens.
        if(tapIndex <= stuffAmount && canTapStuffGacha ){
            boxAnimator.SetTrigger("coins");
            SpawnStuff();
            tapIndex++;
        }
    }

    /// <summary>
    /// Coin prizes show pile tapIndex-1, so tap 1 shows coins[0] and the counter rises by coinCost.
    /// </summary>
    void SpawnStuff()
    {
        if (stuffAmount > 1)
        {
            coins[tapIndex - 1].SetActive(true);
            SoundManager.Play("chestCoin");
            CoinsCountUp();
        }
        else
        {
            int weaponsCount = gachaWeapons.childCount;

            int index = UnityEngine.Random.Range(0, weaponsCount);

            int j = 1;
            // Rerolls while the weapon is already owned, up to weaponsCount tries in total; if
            // every try, the last one included, hits an owned weapon, the prize switches to the
            // full coin set instead.
            while (shopManager.Exists(index) && (j < weaponsCount))
            {
                index = UnityEngine.Random.Range(0, weaponsCount);
                j++;
                if (j == weaponsCount && shopManager.Exists(index))
                {
                    // The recursive call runs with tapIndex still 1, so coins[0] appears now and
                    // the later taps reveal the remaining piles up to coins.Length.
                    stuffAmount = coins.Length;
                    SpawnStuff();
                    return;
                }
            }

            // Index 0 is gachaWeapons itself, so wps[1] is the first descendant returned; it is
            // switched off before the new weapon shows.
            Transform[] wps = gachaWeapons.GetComponentsInChildren<Transform>();
            if (wps.Length > 1)
                wps[1].gameObject.SetActive(false);

            SoundManager.Play("chestPrize");

            gachaWeapons.GetChild(index).gameObject.SetActive(true);
            gachaWeapons.gameObject.SetActive(true);

            shopManager.SetNew(index);

            Singleton<AchivmentsControl>.Instance.WinWeapon();
        }
    }

    void CoinsCountUp()
    {
        if (coinsCountCoroutine != null)
            StopCoroutine(coinsCountCoroutine);
        coinsCountCoroutine = StartCoroutine(CoinsCount());
    }

    /// <summary>
    /// Each coin tap restarts this pulse. The text first shows the old total, additionalCoins grows
    /// by coinCost, and the text scales between 1 and 1.5 along the curve for twice curveLength.
    /// After curveLength the new total replaces it in upColor, and on later frames the colour turns
    /// downColor. Example with coinCost 10 on the second pile: 10 shows, then 20.
    /// </summary>
    IEnumerator CoinsCount()
    {
        int startSize = 1;
        float endSize = 1.5f;
        var coinsCountTextTransform = coinsCountText.transform;

        coinsCountText.text = string.Format("{0}", additionalCoins);
        curCoins = additionalCoins;
        additionalCoins += coinCost;
        coinsCountText.color = upColor;

        float timer = Time.time;
        while (Time.time - timer <= curveLength * 2)
        {
            float newValue = Mathf.Lerp(startSize, endSize, curve.Evaluate(Time.time - timer));
            coinsCountTextTransform.localScale = new Vector2(newValue, newValue);

            if (Time.time - timer >= curveLength && curCoins != additionalCoins)
            {
                curCoins = additionalCoins;
                coinsCountText.text = string.Format("{0}", additionalCoins);
            }
            else if(Time.time - timer >= curveLength)
            {
                coinsCountText.color = downColor;
            }

            yield return null;
        }
    }

    /// <summary>
    /// Bursts the particles and flashes white, shrinks the counter away over curveLength and waits
    /// a second. It then pulls each live coin particle to coinsTarget along the curve, hides them
    /// with zero alpha, credits additionalCoins and closes the chest.
    /// </summary>
    IEnumerator CoinsCollet()
    {
        yield return wait05s;

        coinsParticles.gameObject.SetActive(true);
        SoundManager.Play("chestBoom");
        StartCoroutine(WhiteFade());

        var coinsCountTextTransform = coinsCountText.transform;
        float timer = Time.time;
        while (Time.time - timer <= curveLength)
        {
            yield return null;
            float newValue = Mathf.Lerp(1, 0, curve.Evaluate(Time.time - timer));
            coinsCountTextTransform.localScale = new Vector2(newValue, newValue);
        }
        coinsCountText.text = string.Empty;

        yield return wait1s;

        // Start positions are captured once, so every frame lerps from the same points.
        ParticleSystem.Particle[] m_Particles = new ParticleSystem.Particle[coinsParticleSystem.main.maxParticles];
        int numParticlesAlive = coinsParticleSystem.GetParticles(m_Particles);
        Vector3[] startPos = new Vector3[numParticlesAlive];
        for (int i = 0; i < numParticlesAlive; i++)
        {
            startPos[i] = m_Particles[i].position;
        }
        timer = Time.time;
        while (Time.time - timer <= curveLength)
        {
            yield return null;
            for (int i = 0; i < numParticlesAlive; i++)
            {
                m_Particles[i].position = Vector3.Lerp(startPos[i], coinsTarget.localPosition, curve.Evaluate(Time.time - timer));
            }
            coinsParticleSystem.SetParticles(m_Particles, numParticlesAlive);
        }
        for (int i = 0; i < numParticlesAlive; i++)
        {
            m_Particles[i].startColor = new Color32(255, 255, 255, 0);
        }
        coinsParticleSystem.SetParticles(m_Particles, numParticlesAlive);

        gameManager.SetMoney(additionalCoins);
        SetGachaClose();
    }

    /// <summary>
    /// lastGachaSpinDate was set at open, so the span has normally not passed and the reminder
    /// popup follows; only if it has does the chest close straight away.
    /// </summary>
    private void SetGachaClose()
    {
        tapToScreen.SetActive(false);
        boxAnimator.SetTrigger("close");

         TimeSpan howRecently = DateTime.UtcNow - gameManager.playerData.lastGachaSpinDate;
         if (howRecently >= gachaSpan)
         {
             StartCoroutine(GachaFinishClose());
         }
         else
         {
             StartCoroutine(WaitToActiveRemind());
         }
    }

    IEnumerator WaitToActiveRemind()
    {
        yield return new WaitForSeconds(1.8f);
        popUpRemind.gameObject.SetActive(true);
        SoundManager.Play("guiReminderGacha");
    }

    /// <summary>
    /// Both answers close the reminder the same way; No clears any scheduled gacha notification,
    /// and Yes schedules one after gachaSpan.
    /// </summary>
    public void ButtonNo()
    {
        pushNotificationManager.ClearGachaShedule();
        ButtonRemind();
    }

    public void ButtonYes()
    {
        pushNotificationManager.GachaShedule(gachaSpan);
        ButtonRemind();
    }

    void ButtonRemind()
    {
        SoundManager.Play("guiTap");
        popUpRemind.GetComponent<Animator>().SetTrigger("exit");
        // false skips the one-second lead-in of GachaFinishClose.
        StartCoroutine(GachaFinishClose(false));
    }    

    /// <summary>
    /// Darkens the screen and shows the skip offer; each way out goes through ButtonSkip, which
    /// fades back.
    /// </summary>
    void ActivateSkip()
    {
        StartCoroutine(Fade());
        popUpSkip.gameObject.SetActive(true);
        SoundManager.Play("guiReminderGacha");
    }

    public void ButtonSkipNo()
    {
        ButtonSkip();
    }

    /// <summary>
    /// With no ad loaded, the offer closes and the no-connection popup shows; otherwise GetReward
    /// runs only from the ad's callback.
    /// </summary>
    public void ButtonSkipYes()
    {
        if (gameManager.IsRewardedVideoLoaded())
        {
            gameManager.ShowRewardedVideo(() =>
            {
                GetReward();
            });
        }
        else
        {
            ButtonSkip();
            guiManager.SetNoConnectionPopUp();
        }
    }

    void GetReward()
    {
        // Moving the saved date 30 minutes earlier cuts the remaining wait by 30 minutes, so 1h10m
        // left becomes 40m; Init then redraws the labels or, if that reaches zero, makes the chest
        // ready.
        gameManager.playerData.lastGachaSpinDate = gameManager.playerData.lastGachaSpinDate.AddMinutes(-30);
        Init();
        ButtonSkip();
    }

    void ButtonSkip()
    {
        SoundManager.Play("guiTap");
        popUpSkip.GetComponent<Animator>().SetTrigger("exit");
        StartCoroutine(Fade(false));
    }

    /// <summary>
    /// Fades back, hides the render view and opens the weapons screen when the prize was a weapon.
    /// After a second it hides the chest, restarts the timer via Init and zeroes the coin totals
    /// for the next chest.
    /// </summary>
    IEnumerator GachaFinishClose(bool wait = true)
    {
        if(wait)
            yield return wait1s;

        yield return Fade(false);
        renderImage.enabled = false;
        if (stuffAmount == 1)
            guiManager.ButtonWeapons();

        yield return wait1s;

        gachaPack.SetActive(false);
        Init();

        coinsParticles.gameObject.SetActive(false);
        additionalCoins = 0;
        curCoins = 0;
    }

    /// <summary>
    /// Two-digit label text: negatives clamp to 0 and single digits get a leading zero, so 7 gives
    /// 07, -3 gives 00 and 12 gives 12.
    /// </summary>
    string GetVerifyValue(int value)
    {
        if (value < 0) value = 0;

        if (value >= 10)
            return string.Format("{0}", value);
        else
            return string.Format("0{0}", value);
    }

    /// <summary>
    /// Keeps the current alpha and moves the colour from black to white along the curve over twice
    /// curveLength.
    /// </summary>
    IEnumerator WhiteFade()
    {
        float timer = Time.time;
        float a = fadeImage.color.a;
        while (Time.time - timer <= curveLength * 2)
        {
            Color col = Color.Lerp(Color.black, Color.white, curve.Evaluate(Time.time - timer));
            fadeImage.color = new Color(col.r, col.g, col.b, a);
            yield return null;
        }
    }

    /// <summary>
    /// Darkens (true) or clears (false) fadeImage between alpha 0 and 200 of 255 over one second,
    /// using elapsed seconds as the lerp factor, so 0.5 s into a darkening gives 100. Darkening
    /// enables the image first, and clearing disables it at the end.
    /// </summary>
    IEnumerator Fade(bool value = true)
    {
        int start = value ? 0 : 200;
        int end = value ? 200 : 0;

        float timer = Time.time;

        if (value)
        {
            fadeImage.color = new Color32(0, 0, 0, 0);
            fadeImage.enabled = true;
        }

        while (Time.time - timer <= 1)
        {
            float alpha = Mathf.Lerp(start, end, Time.time - timer);
            fadeImage.color = new Color32(0, 0, 0, (byte)alpha);

            yield return null;
        }

        if (!value)
            fadeImage.enabled = false;
    }

    /// <summary>
    /// From the in-game notify: go to the home screen, then act as a normal gacha button tap.
    /// </summary>
    public void ButtonGamePlayNotification()
    {
        guiManager.ButtonHome();
        ButtonGacha();
    }

    #endregion
}
