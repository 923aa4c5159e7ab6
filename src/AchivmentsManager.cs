/*
 * Runs an achievements screen. Achievement records are loaded from a Resources asset, their states
 * are overwritten from the player's saved list, and each child toggle of a group is bound to the
 * record at the same index. InitAchivments paints every toggle by its state and collects the Open
 * records into notRewarded. If there are any, it fades the screen and shows a popup, and each call
 * to NextReward shows the next queued record. RewardButton pays the current record, marks it
 * Rewarded and saves. When the queue runs out, NextReward hides the popup and calls InitAchivments
 * again, and NewAchivment turns a Closed record Open from outside.
 */
using UnityEngine;
using UnityEngine.UI;
using Scripts.Utilities;
using System.Collections.Generic;
using System.Collections;

public class AchivmentsManager : MonoBehaviour {

    #region Serialize Fiel

    [SerializeField] private BetterToggleGroup toggleGroup; //группа с ачивками
    [SerializeField] private Transform group; //группа тогглов

    [SerializeField] private Button rewardButton; //ваша наград
    [SerializeField] private Text rewardText; //кол-во монет

    [SerializeField] private Text popUpDiscription; //текст анонс
    [SerializeField] private Image popUpPreview; //превью анонс

    [SerializeField] private Text discription; //текст
    [SerializeField] private Image preview; //превью

    [SerializeField] private Image fadeImage; //фэйд

    [SerializeField] private Animator popUpAnim; //анимик открытия окошка
    [SerializeField] private Transform popUpUnlocked; //тень под окошком будущим
    [SerializeField] private Transform popUp; //окошко

    [SerializeField] private Toggle rateToggle; //тоггл с рэйтом
    [SerializeField] private Toggle fbToggle; //тоггл с ФБ
    [SerializeField] private Toggle instToggle; //тоггл с Инстой
    [SerializeField] private Toggle twToggle; //тогл с твитером

    [SerializeField] ParticleSystem rewardParticles; //партикл при награде

    #endregion

    AchivmentsItems achivmentsData; //ДатаБэйз с ачивками
    Achivment curAchivment; //Текущий выбраный ачив
    /// <summary>
    /// Queue for the reward popup. NextReward takes records from index 0, and InitAchivments clears
    /// and refills it from the Open records on every run.
    /// </summary>
    List<Achivment> notRewarded = new List<Achivment>(); //Лист ачивок которые НЕ НАГРОЖДЕНЫ
    GameManager gameManager; //ГеймМанагер
    GuiManager guiManager; //ГуйМанагер
    ParticlesManager particlesManager; //Менеджер Партиклов

    /// <summary>
    /// Cursor into achivmentsData for InitGroup. It is set to 0 in Awake and is never reset here,
    /// so the first run binds the first child to record 0, the second child to record 1, and so on.
    /// </summary>
    int initIndex; //Индекс инициализации

    //--------------------------------------------------
	void Awake () {
        gameManager = FindObjectOfType<GameManager>();
        guiManager = FindObjectOfType<GuiManager>();
        particlesManager = FindObjectOfType<ParticlesManager>();

        // User taps reach TglGroupOnChange with both sound and description on. The group raises
        // OnChange only when a toggle turns on.
        toggleGroup.OnChange += delegate (Toggle newActive) {
            TglGroupOnChange(newActive, true, true);
        };

        initIndex = 0;
    }
    //--------------------------------------------------
    void Start()
    {
        // The data has to be loaded before InitGroup indexes it. Start runs after every Awake, so
        // gameManager is already set here.
        LoadAchivmentsData();
        InitGroup(group);
    }

    //--------------------------------------------------
    /// <summary>
    /// Загрузка данных с датабэйза + сохранение
    /// </summary>
    void LoadAchivmentsData()
    {
        achivmentsData = (AchivmentsItems)Resources.Load("Achivments/AchivmentsItems");

        List<AchivmentState> states = gameManager.playerData.achivmentStates;

        // The loop is bounded by the saved list, so on a first run with an empty list the states
        // stored in the asset stay as they are. The saved list must not be longer than the
        // achievement list.
        for (int i = 0; i < states.Count; i++)
        {
            achivmentsData[i].state = states[i];
        }
    }

    //--------------------------------------------------
    /// <summary>
    /// Загрузка данных в датабэйз + сохранение
    /// </summary>
    void SaveAchivmentsData()
    {
        List<AchivmentState> states = gameManager.playerData.achivmentStates;

        // An empty list means nothing was saved yet, so it is filled in asset order. Otherwise
        // entries are overwritten by index, which needs at least achivmentsData.Length of them.
        if (states.Count > 0)
        {
            for (int i = 0; i < achivmentsData.Length; i++)
            {
                states[i] = achivmentsData[i].state;
            }
        }
        else
        {
            for (int i = 0; i < achivmentsData.Length; i++)
            {
                states.Add(achivmentsData[i].state);
            }
        }

        gameManager.SavePlayerData();
    }

    //--------------------------------------------------
    /// <summary>
    /// Инициализация группы
    /// </summary>
    /// <param name="group">группа тогглов</param>
    void InitGroup(Transform group)
    {
        // Binding follows sibling order, so a toggle's position under the group decides its
        // record. Each child must have a "New" child and a "Background" holding "Icon" and
        // "Checkmark", because the Find results are used without checks.
        foreach (Transform item in group)
        {
            Achivment achivment = achivmentsData[initIndex];

            achivment.toggle = item.GetComponent<Toggle>();
            achivment.isNewImage = item.Find("New").GetComponent<Image>();

            Transform back = item.Find("Background");

            achivment.stateImage = back.Find("Icon").GetComponent<Image>();
            achivment.checkImage = back.Find("Checkmark").GetComponent<Image>();

            initIndex++;
        }
    }

    //--------------------------------------------------
    /// <summary>
    /// Инициализация ачивок
    /// </summary>
    public void InitAchivments()
    {
        // Re-run after every reward round and after a social button: notRewarded is rebuilt from
        // the Open achievements each time this runs.
        notRewarded.Clear();
        for (int i = 0; i < achivmentsData.Length; i++)
        {
            Achivment achivment = achivmentsData[i];

            // Rewarded records get the opened sprite and the available color, and Closed records
            // get the unavailable color. Open records are only queued, and their images are left
            // as they are.
            switch (achivment.state)
            {
                case AchivmentState.Rewarded:
                    achivment.stateImage.sprite = achivment.imageOpened;
                    achivment.checkImage.color = achivmentsData.availableColor;
                    break;
                case AchivmentState.Open:
                    notRewarded.Add(achivment);
                    break;
                case AchivmentState.Closed:
                    achivment.checkImage.color = achivmentsData.nonAvailableColor;
                    break;
            }

            if (achivment.isNew)
            {
                achivment.isNewImage.enabled = true;
            }
            else
            {
                achivment.isNewImage.enabled = false;
            }

            // Refreshes the preview and description for the toggle that is already on, without the
            // tap sound.
            if (achivment.toggle.isOn)
            {
                TglGroupOnChange(achivment.toggle, false, true);
            }
        }

        // The popup starts only when at least one record was queued above.
        PrepareForReward();
    }

    //--------------------------------------------------
    /// <summary>
    /// Что будет происходить при изменении тоггла
    /// </summary>
    /// <param name="newActive"></param>
    /// <param name="sound"></param>
    /// <param name="description"></param>
    void TglGroupOnChange(Toggle newActive, bool sound = true, bool description = true)
    {
        Achivment achivment = achivmentsData.GetAchivment(newActive);

        // The preview copies whatever sprite the icon shows right now, which InitAchivments sets
        // for Rewarded records.
        preview.sprite = achivment.stateImage.sprite;

        if (description)
        {
            discription.text = LocalizationManager.Instance.GetTextByKey(achivment.name);
            discription.fontStyle = achivment.descriptionFontStyle;
            discription.color = achivment.descriptionFontColor;
        }
        else
        {
            // The popup path passes false here, so the text under the preview is empty while the
            // popup is up.
            discription.text = string.Empty;
        }

        // RewardButton pays this record and DescriptionButton tests its toggle, so the last toggle
        // change decides both.
        curAchivment = achivment;

        if (sound)
        {
            SoundManager.Play("guiTap");
        }
    }

    //--------------------------------------------------
    void PrepareForReward()
    {
        if (notRewarded.Count == 0) return;

        StartCoroutine(Fade(true));

        popUpUnlocked.gameObject.SetActive(true);
        popUp.gameObject.SetActive(true);

        NextReward();
    }
    //--------------------------------------------------
    public void NextReward()
    {
        if (notRewarded.Count == 0) // Если нет не награжденных ачивок - закрываем всю лавочку
        {
            // Fades out, hides the popup and clears the achievements sign, then repaints. Any
            // record still Open at this point is queued again by InitAchivments, and the popup
            // reopens.
            StartCoroutine(Fade(false));

            popUp.gameObject.SetActive(false);
            popUpUnlocked.gameObject.SetActive(false);

            guiManager.SignAchivments(false);

            InitAchivments();
        }
        else //Иначе - открываем новые 
        {
            // The first queued record is removed and also selected as current, so the reward
            // button pays this one.
            Achivment achivment = notRewarded[0]; 

            notRewarded.Remove(achivment);

            TglGroupOnChange(achivment.toggle, false, false);
            
            popUpDiscription.text = LocalizationManager.Instance.GetTextByKey(achivment.name); //устанавливаем текст
            popUpPreview.sprite = achivment.imageOpened; //превью
            rewardText.text = string.Format("{0}", achivment.reward); //награда

            popUpAnim.SetTrigger("open"); //Анимация попа

            SoundManager.Play("guiAchOpen");
        }
    }

    //--------------------------------------------------
    public void RewardButton()
    {
        // Passes the current record's reward to the game manager before the state change and the
        // save.
        gameManager.SetMoney(curAchivment.reward);

        curAchivment.state = AchivmentState.Rewarded;

        rewardButton.interactable = false;
        SoundManager.Play("guiAchGet");
        Singleton<AnalyticsManager>.Instance.RewardEvent(curAchivment.name);

        // Saves right after marking Rewarded, so the new state is kept even if the screen closes
        // during the close animation.
        SaveAchivmentsData();

        popUpAnim.SetTrigger("close");

        particlesManager.EmitCoins(rewardParticles);

        // The achievements button animation is switched off only when no record in the data is
        // still Open.
        if (achivmentsData.GetAchivment(AchivmentState.Open) == null)
        {
            guiManager.AchivmentsButtonAnim(false);
        }
    }

    //--------------------------------------------------
    /// <summary>
    /// Новая ачивка, вызывается отдельно по идее
    /// </summary>
    /// <param name="index"></param>
    public void NewAchivment(int index, bool showNotification = true)
    {
        // The index follows the same order as the saved states and the bound toggles.
        Achivment achivment = achivmentsData[index];

        // Only a Closed record changes. Calls for an Open or Rewarded record play no sound and
        // save nothing.
        if(achivment.state == AchivmentState.Closed)
        {
            achivment.state = AchivmentState.Open;

            if (showNotification)
            {
                TextNotificationManager.Instance.Add(LocalizationManager.Instance.GetTextByKey(achivment.name), true);
            }

            SoundManager.Play("guiAchive");

            SaveAchivmentsData();
            guiManager.SignAchivments(true);
            guiManager.AchivmentsButtonAnim(true);
        }
    }

    //--------------------------------------------------
    IEnumerator Fade(bool value = true)
    {
        // Ramps the overlay alpha linearly over 0.5 s, between 0 and 200 out of 255. For example,
        // 0.25 s in gives t = 0.5 and alpha 100.
        float time = Time.time;

        if (value)
        {
            fadeImage.enabled = true;

            while (Time.time - time <= 0.5f)
            {
                float fade = Mathf.Lerp(0.0f, 200.0f, (Time.time - time) * 2);

                fadeImage.color = new Color32(0, 0, 0, (byte)fade);

                yield return null;
            }
        }
        else
        {
            while (Time.time - time <= 0.5f)
            {
                float fade = Mathf.Lerp(200.0f, 0.0f, (Time.time - time) * 2);

                fadeImage.color = new Color32(0, 0, 0, (byte)fade);

                yield return null;
            }

            // The image is disabled only after the fade-out finishes, so it blocks the view until
            // it is fully transparent.
            fadeImage.enabled = false;
        }
    }

    //--------------------------------------------------
    public void DescriptionButton()
    {
        // If the current record's toggle is one of the four social toggles, the matching link
        // button runs. InitAchivments then repaints and sends any record that is Open by then
        // through the reward popup.
        bool linkOpened = false;

        if(curAchivment.toggle == rateToggle) { ///Если это рэйт
            guiManager.ButtonRate();
            linkOpened = true;
        }
        else if(curAchivment.toggle == fbToggle) { //FaceBook
            guiManager.ButtonFaceBook();
            linkOpened = true;
        }
        else if(curAchivment.toggle == twToggle) { //twitter
            guiManager.ButtonTwitter();
            linkOpened = true;
        }
        else if(curAchivment.toggle == instToggle) { //instagram
            guiManager.ButtonInstagram();
            linkOpened = true;
        }

        if (linkOpened)
        {
            InitAchivments();
        }
    }
}
