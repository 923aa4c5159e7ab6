/*
 * Connects the gold shop UI to purchases and grants. Init writes each store price into its label
 * through IAPManager, and the buy buttons play a tap sound and start an IAPManager purchase or a
 * rewarded video. The Set methods grant results: a fixed coin amount through SetPurchasedCoins, or
 * a list of weapon indexes through ShopManager.GetWeaponsPack plus a playerData pack flag. Every
 * grant refreshes the shop with InitShop and opens a popup over a faded screen, and each popup's
 * OK button fades back and plays its exit trigger.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Scripts.Utilities;

public class GoldenShopControl : MonoBehaviour
{
    [SerializeField] Text noAds, coins1, coins2, coins3, coins4, pack1, pack2, pack3, pack4, pack5, pack6;
    [SerializeField] GameObject popupEarnedGold, popupBuyGold, popupComplete;
    [SerializeField] Text earnedGold, buyGold;

    GameManager gameManager;
    IAPManager iapManager;
    ShopManager shopManager;
    GuiManager guiManager;

    #region -UnityMethods

    void Awake()
    {
        gameManager = FindObjectOfType<GameManager>();
        iapManager = FindObjectOfType<IAPManager>();
        shopManager = FindObjectOfType<ShopManager>();
        guiManager = FindObjectOfType<GuiManager>();
    }

    #endregion

    #region -UserMethods

    /// <summary>
    /// Needs iapManager from Awake; every price label is rewritten on each call.
    /// </summary>
    public void Init()
    {
        GetLocalizedPrice();
    }

    void GetLocalizedPrice()
    {
        pack1.text = iapManager.GetLocalizedPrice(Purchase.WeaponsPack1, true);
        pack2.text = iapManager.GetLocalizedPrice(Purchase.WeaponsPack2, true);
        pack3.text = iapManager.GetLocalizedPrice(Purchase.WeaponsPack3, true);
        pack4.text = iapManager.GetLocalizedPrice(Purchase.WeaponsPack4, true);
        pack5.text = iapManager.GetLocalizedPrice(Purchase.WeaponsPack5, true);
        pack6.text = iapManager.GetLocalizedPrice(Purchase.WeaponsPack6, true);
        noAds.text = iapManager.GetLocalizedPrice(Purchase.NoAds, true);
        coins1.text = iapManager.GetLocalizedPrice(Purchase.Coins1, true);
        coins2.text = iapManager.GetLocalizedPrice(Purchase.Coins2, true);
        coins3.text = iapManager.GetLocalizedPrice(Purchase.Coins3, true);
        coins4.text = iapManager.GetLocalizedPrice(Purchase.Coins4, true);
    }

    /// <summary>
    /// Shared refresh after every grant in this class.
    /// </summary>
    void InitShop()
    {
        shopManager.InitShop(false);
    }

    public void GetCoinsButton()
    {
        SoundManager.Play("guiTap");
        // GetCoinsReward runs only when ShowRewardedVideo invokes this callback.
        gameManager.ShowRewardedVideo(() =>
        {
            GetCoinsReward();
        });
    }

    public void ButtonNoAds()
    {
        SoundManager.Play("guiTap");
        iapManager.PurchaseNoAds();
        // The analytics event is sent right after the purchase request is made.
        Singleton<AnalyticsManager>.Instance.NoAdsEvent();
    }

    public void ButtonGetCoinsPack(int index)
    {
        SoundManager.Play("guiTap");
        iapManager.PurchaseCoins(index);
    }

    /// <summary>
    /// Each OK button undoes the FadeScreen(true) made when its popup opened.
    /// </summary>
    public void ButtonEarnedGoldOk()
    {
        SoundManager.Play("guiTap");
        guiManager.FadeScreen(false);
        popupEarnedGold.GetComponent<Animator>().SetTrigger("exit");
    }

    public void ButtonBuyGoldOk()
    {
        SoundManager.Play("guiTap");
        guiManager.FadeScreen(false);
        popupBuyGold.GetComponent<Animator>().SetTrigger("exit");
    }

    public void ButtonBuyComplete()
    {
        SoundManager.Play("guiTap");
        guiManager.FadeScreen(false);
        popupComplete.GetComponent<Animator>().SetTrigger("exit");
    }

    /// <summary>
    /// Grants a flat 100 coins and stamps lastShopGetCoins in local time (DateTime.Now), unlike the
    /// UTC dates the gacha timer uses; the popup text is the amount followed by the localized
    /// p_coins word.
    /// </summary>
    void GetCoinsReward()
    {
        TimeSpan howRecently = DateTime.Now - gameManager.playerData.lastShopGetCoins;

        int coins = 100;
        gameManager.SetMoney(coins);
        gameManager.playerData.lastShopGetCoins = DateTime.Now;
        InitShop();

        earnedGold.text = string.Format("{0} {1}", coins, Singleton<LocalizationManager>.Instance.GetTextByKey("p_coins"));
        guiManager.FadeScreen(true);
        popupEarnedGold.SetActive(true);
    }

    /// <summary>
    /// Each SetCoins method passes the same amount to SetPurchasedCoins and to the popup, so the
    /// two must change together.
    /// </summary>
    public void SetCoins1()
    {
        gameManager.SetPurchasedCoins(800);
        FinishSetCoins(800);
    }

    public void SetCoins2()
    {
        gameManager.SetPurchasedCoins(2500);
        FinishSetCoins(2500);
    }

    public void SetCoins3()
    {
        gameManager.SetPurchasedCoins(12000);
        FinishSetCoins(12000);
    }

    public void SetCoins4()
    {
        gameManager.SetPurchasedCoins(70000);
        FinishSetCoins(70000);
    }

    void FinishSetCoins(int coins)
    {
        InitShop();
        SetPopupBuyGold(coins);
    }

    void SetPopupBuyGold(int coins)
    {
        buyGold.text = string.Format("{0} {1}", coins, Singleton<LocalizationManager>.Instance.GetTextByKey("p_coins"));
        guiManager.FadeScreen(true);
        popupBuyGold.SetActive(true);
    }

    public void ButtonGetWeaponsPack(int index)
    {
        SoundManager.Play("guiTap");
        iapManager.PurchaseWeaponsPack(index);
    }

    /// <summary>
    /// The pack flag is set after FinishSetWeaponsPack, so the shop refresh and popup inside it run
    /// while the flag is still unchanged.
    /// </summary>
    public void SetWeaponsPack1()
    {
        int[] indexes = { 5, 12, 1, 4, 24, 8 };
        FinishSetWeaponsPack(indexes);
        gameManager.playerData.weaponsPack1 = true;
    }

    public void SetWeaponsPack2()
    {
        int[] indexes = { 19, 21, 23 ,13 ,16 ,20 ,14 ,22 ,18 ,15 ,17 };
        FinishSetWeaponsPack(indexes);
        gameManager.playerData.weaponsPack2 = true;
    }

    public void SetWeaponsPack3()
    {
        int[] indexes = { 26, 29, 10, 27 };
        FinishSetWeaponsPack(indexes);
        gameManager.playerData.weaponsPack3 = true;
    }

    public void SetWeaponsPack4()
    {
        int[] indexes = { 32, 9, 6, 30, 2 };
        FinishSetWeaponsPack(indexes);
        gameManager.playerData.weaponsPack4 = true;
    }

    public void SetWeaponsPack5()
    {
        int[] indexes = { 33, 34, 28, 31, 11, 7, 35 };
        FinishSetWeaponsPack(indexes);
        gameManager.playerData.weaponsPack5 = true;
    }

    public void SetWeaponsPack6()
    {
        int[] indexes = { 25, 36, 37 , 38 };
        FinishSetWeaponsPack(indexes);
        gameManager.playerData.weaponsPack6 = true;
    }

    /// <summary>
    /// Grants the listed weapon indexes, then refreshes the shop, then shows the completion popup.
    /// </summary>
    void FinishSetWeaponsPack(int[] indexes)
    {
        shopManager.GetWeaponsPack(indexes);
        InitShop();
        SetPopupBuyComplete();
    }

    void SetPopupBuyComplete()
    {
        guiManager.FadeScreen(true);
        popupComplete.SetActive(true);
    }

    #endregion
}
