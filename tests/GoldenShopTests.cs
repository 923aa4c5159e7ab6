/*
 * Drives the golden shop and the ads through the built scene and the host's commands, and checks
 * prices, free coins, the purchase grants, the ad pacing and a store that never initialised. The
 * helpers find scene objects on every access and read private fields through Scene.Get, so values
 * read after a restart come from the current scene. Approve completes a purchase by finding the
 * full product id in IAPManager's store controller from its last dotted part. Every test starts
 * the game before using a helper. Purchases that are only clicked change no coins, item states or
 * flags until they are approved.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class GoldenShopTests
{
    static IAPManager Iap => Object.FindObjectOfType<IAPManager>();
    static AdsManager Ads => Object.FindObjectOfType<AdsManager>();
    /// <summary>
    /// Items reads ShopManager's private shopData field and casts it, so a wrong field name fails
    /// here.
    /// </summary>
    static ShopItems Items => (ShopItems)Scene.Get(Object.FindObjectOfType<ShopManager>(), "shopData");
    /// <summary>
    /// A new array on each read, so a snapshot taken before an action can be compared with one
    /// taken after.
    /// </summary>
    static ItemState[] States => Enumerable.Range(0, Items.Length).Select(i => Items[i].state).ToArray();
    /// <summary>
    /// Shown is true only for an object that is active in the hierarchy, so an object under an
    /// inactive parent counts as hidden.
    /// </summary>
    static bool Shown(string name) => Engine.Objects.Any(g => g.name == name && g.activeInHierarchy);
    /// <summary>
    /// First throws when no object has the name, so a missing label fails the test rather than
    /// reading as empty.
    /// </summary>
    static string Text(string name) => Engine.Objects.First(g => g.name == name).GetComponent<Text>().text;

    // The test's own approval, of the product named by the last part of its id.
    static void Approve(string product) => StandInStore.ApprovePurchase(((IStoreController)Scene.Get(Iap, "controller"))
        .products.all.First(p => p.definition.id.EndsWith("." + product)).definition.id);

    // The tutorial done: a save written during it is wiped on the next start.
    static string Start(string save = null)
    {
        save = Play.Start(save);
        Play.Game.playerData.swipeTutor = false;
        Play.Game.playerData.newModsTutor = false;
        return save;
    }

    [Fact]
    public void GoldenShopPricesFreeCoinsUnpaidPurchasesRestoreAndClose()
    {
        // Offline, the shop button must bring up the no-connection popup instead of the shop.
        Play.Start(online: false);
        Play.Do("click GuiManager.ButtonGoldenShop");
        Assert.True(Shown("popUpNoConnection"));
        Assert.False(Shown("goldenShop"));
        Play.Do("click GuiManager.ButtonConnectionInfoOk", "wait 0.5");
        Assert.False(Shown("popUpNoConnection"));

        // During the new-modes tutorial the back key does nothing.
        Play.Start();
        // Escape is pressed while the new-modes tutorial flag is still set, so the shop has to
        // stay open.
        Play.Do("click GuiManager.ButtonGoldenShop", "key escape");
        Assert.True(Shown("goldenShop"));
        // Clearing the flag here is what lets the later escape close the shop.
        Play.Game.playerData.newModsTutor = false;
        Assert.Equal("1.99 USD", Text("pack1"));
        Play.Do("click GoldenShopControl.GetCoinsButton");
        // The free coins take the count from 100 to 200, while the popup reports the 100 that were
        // given.
        Assert.Equal(200, Play.Game.Coins);
        Assert.Equal("100 coins", Text("earnedGold"));
        Play.Do("click GoldenShopControl.ButtonEarnedGoldOk", "wait 0.5");
        Assert.False(Shown("popupEarnedGold"));

        var states = States;
        foreach (var tap in new[] { "ButtonNoAds", "ButtonGetCoinsPack 4", "ButtonGetWeaponsPack 2" })
        {
            Play.Do("click GoldenShopControl." + tap);
            // The flags are checked after each tap, not only after the last one.
            Assert.All(new[] { "purchaseNoAdsClicked", "purchaseCoinsClicked", "purchaseWeaponsPackClicked" }, f => Assert.False((bool)Scene.Get(Iap, f)));
        }
        Assert.Equal(200, Play.Game.Coins);
        // With nothing approved, every item state must equal the snapshot taken before the taps.
        Assert.Equal(states, States);
        Assert.False(Play.Game.playerData.noAds || Play.Game.playerData.weaponsPack2);

        Play.Do("click GuiManager.ButtonRestoreIAP");
        Assert.True(Shown("popUpRestoreComplete"));
        Play.Do("click GuiManager.ButtonRestoreIAPOK", "wait 0.5");
        Assert.False(Shown("popUpRestoreComplete"));
        // With the tutorial flag cleared, escape now closes the shop and returns to the menu, just
        // as the close button does below.
        Play.Do("key escape");
        Assert.True(Shown("menu") && !Shown("goldenShop"));
        Play.Do("click GuiManager.ButtonGoldenShop", "click GuiManager.ButtonCloseGoldenShop");
        Assert.True(Shown("menu") && !Shown("goldenShop"));
    }

    [Fact]
    public void ApprovedPurchaseGrantsExactlyItsPackAndIsKept()
    {
        // The save folder is kept so the restart near the end can check what was stored.
        var save = Start();
        Play.Do("click GuiManager.ButtonGoldenShop");
        var states = States;
        Approve("weaponspack3");
        // Approving the weapons pack must open exactly items 26, 29, 10 and 27; every other entry
        // has to match the snapshot.
        foreach (var i in new[] { 26, 29, 10, 27 }) states[i] = ItemState.Open;
        Assert.Equal(states, States);
        // The pack costs no coins, so the count stays at the starting 100.
        Assert.Equal(100, Play.Game.Coins);
        Assert.True(Shown("popupComplete") && Shown("weaponsPack3Okay"));
        Assert.False(Shown("weaponsPack3Button"));

        Approve("coins2");
        // The coins pack adds 2500: 100 + 2500 = 2600, and purchasedCoins keeps the 2500 apart
        // from the balance.
        Assert.Equal(2600, Play.Game.Coins);
        Assert.Equal(2500, Play.Game.playerData.purchasedCoins);
        Assert.Equal("2500 coins", Text("buyGold"));
        Assert.Equal(states, States);

        // In the weapons screen the USD knife is bought for no coins and selected.
        Play.Do("click GuiManager.ButtonCloseGoldenShop", "click GuiManager.ButtonWeapons", "toggle Weapon39");
        // The toggle Weapon39 is the entry Items[38] read below; the knife ends Selected with the
        // balance unchanged.
        Approve("finalweapon");
        Assert.Equal(ItemState.Selected, Items[38].state);
        Assert.Equal(2600, Play.Game.Coins);

        // A start on the same folder has to bring back the pack flag, the opened item and the 2600
        // coins.
        Start(save);
        Assert.True(Play.Game.playerData.weaponsPack3);
        Assert.Equal(ItemState.Open, Items[26].state);
        Assert.Equal(2600, Play.Game.Coins);
    }

    [Fact]
    public void CheckCoinsPurchasedGrantsOnlyTheDifference()
    {
        Start();
        // The balance starts at 100 and the recorded purchases at 300.
        Play.Game.SetPurchasedCoins(300);
        Play.Game.CheckCoinsPurchased(500);
        // Going from 300 recorded to a server total of 500 leaves 600 coins and a record of 500.
        Assert.Equal(600, Play.Game.Coins);
        Assert.Equal(500, Play.Game.playerData.purchasedCoins);
        // A lower total (200) and the same total (500) must then change neither the coins nor the
        // record.
        foreach (var server in new[] { 200, 500 })
        {
            Play.Game.CheckCoinsPurchased(server);
            Assert.Equal(600, Play.Game.Coins);
            Assert.Equal(500, Play.Game.playerData.purchasedCoins);
        }
    }

    [Fact]
    public void AdsOnOneCallInFiveByVisitAndNoneAfterNoAds()
    {
        // One visit a launch: the third brings the interstitial on play, then every fifth call.
        var save = Start();
        // A focus loss before each restart ends the visit, so three starts bring gameVisit to 3.
        Play.Do("focus off");
        Start(save);
        Play.Do("focus off");
        Start(save);
        Assert.Equal(3, Play.Game.playerData.gameVisit);
        Play.Do("click GuiManager.ButtonPlay");
        Assert.Equal("interstitial", Ads.lastShown);
        // Cleared so the next check sees only ads shown after this point.
        Ads.lastShown = null;
        // Four mode switches show nothing; the fifth brings the interstitial back.
        for (var n = 0; n < 4; n++) Play.Do("click GuiManager.ButtonSwitchMode true");
        Assert.Null(Ads.lastShown);
        Play.Do("click GuiManager.ButtonSwitchMode true");
        Assert.Equal("interstitial", Ads.lastShown);

        // Show zeroes the private adsCD cooldown and clears lastShown, so each call reports only
        // the ad ShowAds picks for that visit number, or null.
        string Show(int visit)
        {
            Play.Game.playerData.gameVisit = visit;
            Scene.Set(Play.Game, "adsCD", 0);
            Ads.lastShown = null;
            Play.Game.ShowAds();
            return Ads.lastShown;
        }
        // Visit 2 gets no ad, while visits 4 and 9 get the skippable video.
        Assert.Null(Show(2));
        Assert.Equal("skipable video", Show(4));
        Assert.Equal("skipable video", Show(9));
        // A fixed seed makes the 40 picks for visits 10 to 49 repeatable.
        Random.InitState(1);
        var coins = Play.Game.Coins;
        var kinds = Enumerable.Range(0, 40).Select(n => Show(10 + n)).ToList();
        // Across those visits both kinds appear, and nothing else appears, not even null.
        Assert.Equal(new[] { "rewarded video", "skipable video" }, kinds.Distinct().OrderBy(k => k));
        // Each rewarded video adds one coin, so the expected balance is the old one plus that
        // count.
        coins += kinds.Count(k => k == "rewarded video");
        Assert.Equal(coins, Play.Game.Coins);

        // The no-ads purchase adds 5000 coins, after which even visit 12 shows nothing.
        Approve("noads");
        Assert.Equal(coins + 5000, Play.Game.Coins);
        Assert.Null(Show(12));
    }

    [Fact]
    public void StoreNotReadyGivesNoPriceAndStartsNothing()
    {
        Play.Start();
        // The component is added to an inactive object, so Unity runs neither its Awake nor its
        // Start and the store never initialises; the price must be null and none of the calls may
        // throw.
        var go = new GameObject("NotReady");
        go.SetActive(false);
        var iap = go.AddComponent<IAPManager>();
        Assert.Null(iap.GetLocalizedPrice(Purchase.WeaponsPack1));
        iap.PurchaseWeaponsPack(1);
        iap.PurchaseCoins(1);
        iap.PurchaseWeapon(Purchase.FantasyWeapon);
        iap.RestoreIAP();
    }
}
