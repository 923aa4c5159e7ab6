/*
 * Drives the shop scene through the Play helper's string commands and reads private shop state by
 * field name through Scene.Get. Each test checks coins, item states, the selected weapon and
 * button visibility after clicks and toggles. Persistence is checked by passing the save string
 * returned by Start back into a later Start, then asserting that the restored shop matches. The
 * helpers look up the ShopManager again on every access, so after a restart they read the new
 * instance's data.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTests
{
    static ShopManager Shop => UnityEngine.Object.FindObjectOfType<ShopManager>();
    static ShopItems Items => (ShopItems)Scene.Get(Shop, "shopData");
    static Transform Button(string name) => (Transform)Scene.Get(Shop, name);
    static bool Shown(string button) => Button(button).gameObject.activeSelf;
    static string Weapon => ((Transform)Scene.Get(Play.Game, "curWeapon")).name;
    /// <summary>
    /// Walks the items by index from 0 to Items.Length and counts those that satisfy the rule.
    /// </summary>
    static int Count(Func<ShopItem, bool> rule) => Enumerable.Range(0, Items.Length).Count(i => rule(Items[i]));

    /// <summary>Starts with the tutorial done: a save written during it is wiped on the next start.</summary>
    static string Start(string save = null)
    {
        // The save string is handed back so the caller can restart from it later.
        save = Play.Start(save);
        // Cleared after Play.Start, so the flag is set on the player data that was just loaded.
        Play.Game.playerData.swipeTutor = false;
        return save;
    }

    [Fact]
    public void BuyAKnifeAndKeepItAfterARestart()
    {
        var save = Start();
        Play.Do("click GuiManager.ButtonWeapons", "toggle Weapon2");
        // A sale takes 30 % off, so the 50-coin knife costs 35.
        var price = Items[1].isNowSale ? 35 : 50;
        Assert.True(Shown("buyButton"));
        Assert.Equal($"{price}", Button("buyButton").GetChild(0).GetComponent<Text>().text);
        Play.Do("click ShopManager.BuyButton");
        Assert.Equal(100 - price, Play.Game.Coins);
        Assert.Equal(ItemState.Selected, Items[1].state);
        // Buying moves the selection, and the knife that was selected drops back to Open.
        Assert.Equal(ItemState.Open, Items[0].state);
        Assert.Equal("Knife2", Weapon);

        // Dearer than the coins: Get coins, nothing spent.
        Play.Do("toggle Weapon5");
        Assert.True(Shown("getCoinsButton"));
        Assert.False(Shown("buyButton"));
        // The store refuses the USD knife.
        Play.Do("toggle Weapon39");
        Assert.True(Shown("buyButtonUSD"));
        Play.Do("click ShopManager.BuyButtonUSD");
        // The refused purchase leaves the knife Closed and the coin balance as it was.
        Assert.Equal(ItemState.Closed, Items[38].state);
        Assert.Equal(100 - price, Play.Game.Coins);
        Play.Do("toggle Weapon1");
        Assert.Equal("Knife1", Weapon);
        // Knife2 is picked again before closing, so the save written here should restore it as the
        // selected knife.
        Play.Do("toggle Weapon2", "click GuiManager.ButtonCloseWeapons true");

        Start(save);
        Assert.Equal(ItemState.Selected, Items[1].state);
        Assert.Equal(ItemState.Open, Items[0].state);
        Assert.Equal(100 - price, Play.Game.Coins);
        Assert.Equal("Knife2", Weapon);
    }

    [Fact]
    public void SaleCutsThePriceAndMovesAfter24Hours()
    {
        Start();
        // Exactly one item, index 4, is left on sale.
        for (var i = 0; i < Items.Length; i++) Items[i].isNowSale = i == 4;
        // A fresh timestamp keeps the sale from rotating when the shop opens.
        Play.Game.playerData.lastNewSale = DateTime.UtcNow;
        // With the starting 100 this gives the 105 coins that the zero balance after the purchase
        // implies.
        Play.Game.SetMoney(5);
        // 150 less 30 %: 105 coins buy the Butter Knife.
        Play.Do("click GuiManager.ButtonWeapons", "toggle Weapon5");
        Assert.Equal("105", Items[4].priceText.text);
        Assert.True(Shown("buyButton"));
        Play.Do("click ShopManager.BuyButton");
        Assert.Equal(0, Play.Game.Coins);
        Assert.Equal(ItemState.Selected, Items[4].state);
        // The sold knife leaves the sale and another closed coin knife takes it.
        var sale = Items.GetNowSale();
        Assert.Equal(ItemState.Closed, sale.state);
        Assert.Equal(PriceType.InGame, sale.priceType);

        // 23 hours is under the 24-hour limit, so reopening keeps the same sale item.
        Play.Game.playerData.lastNewSale = DateTime.UtcNow.AddHours(-23);
        Play.Do("click GuiManager.ButtonCloseWeapons true", "click GuiManager.ButtonWeapons");
        Assert.Same(sale, Items.GetNowSale());
        // A fixed seed makes the random choice of the next sale item repeat from run to run.
        UnityEngine.Random.InitState(1);
        var moved = 0;
        for (var n = 0; n < 5; n++)
        {
            var old = Items.GetNowSale();
            // 25 hours forces a rotation on the next opening, and that rotation also restamps
            // lastNewSale to now.
            Play.Game.playerData.lastNewSale = DateTime.UtcNow.AddHours(-25);
            Play.Do("click GuiManager.ButtonCloseWeapons true", "click GuiManager.ButtonWeapons");
            Assert.Equal(1, Count(x => x.isNowSale));
            Assert.True(DateTime.UtcNow - Play.Game.playerData.lastNewSale < TimeSpan.FromMinutes(1));
            // The random pick can land on the same knife again, and then that round is not
            // counted.
            if (Items.GetNowSale() == old) continue;
            moved++;
            // A knife that leaves the sale shows its full price again.
            Assert.Equal($"{old.price}", old.priceText.text);
        }
        Assert.True(moved > 0);
    }

    [Fact]
    public void AdsPriceCountsDownAndShortSavedListsAreRebuilt()
    {
        var save = Start();
        var data = Play.Game.playerData;
        // A new save holds one entry a list; the shop's first save rebuilds them to the asset's length.
        Assert.Equal(Items.Length, data.weaponStates.Count);
        Assert.Equal(Items.Length, data.weaponsNovelty.Count);
        Assert.Equal(Items.Length, data.weaponsSale.Count);
        // Items 3, 12 and 21 map in order to entries 0, 1 and 2 of this list.
        Assert.Equal(new[] { 3f, 5f, 10f }, data.weaponsAdsPrice);
        Assert.Equal("10  ", Items[21].priceText.text);

        Play.Do("click GuiManager.ButtonWeapons", "toggle Weapon4");
        Assert.True(Shown("watchAdsButton"));
        Play.Do("click ShopManager.WatchAdsButton");
        // One watched ad lowers the remaining count from 3 to 2, and that count is stored in entry
        // 0.
        Assert.Equal("2", Items[3].priceText.text);
        Assert.Equal(new[] { 2f, 5f, 10f }, data.weaponsAdsPrice);

        Start(save);
        Assert.Equal("2", Items[3].priceText.text);
        Play.Do("click GuiManager.ButtonWeapons", "toggle Weapon4", "click ShopManager.WatchAdsButton");
        // After the restart the saved 2 drops to 1, which still leaves the knife Closed, and the
        // next ad unlocks it without spending coins.
        Assert.Equal(ItemState.Closed, Items[3].state);
        Play.Do("click ShopManager.WatchAdsButton");
        Assert.Equal(ItemState.Selected, Items[3].state);
        Assert.True(Shown("playButton"));
        Assert.Equal(100, Play.Game.Coins);
        Assert.Equal("Knife4", Weapon);

        // Knives added to the asset since the save: they keep the asset's values, and the next save stores them all.
        data = Play.Game.playerData;
        // Cuts every list to 10 entries and the ads list to 1, so the data looks like a save made
        // before more knives were added.
        foreach (var list in new System.Collections.IList[] { data.weaponStates, data.weaponsNovelty, data.weaponsSale, data.weaponsAdsPrice })
            while (list.Count > 10 || list.Count > 1 && list == data.weaponsAdsPrice) list.RemoveAt(list.Count - 1);
        Play.Game.SavePlayerData();
        Start(save);
        // Item 12 has no saved entry, so it shows the asset's 5, while item 3's saved Selected
        // state survives because index 3 is within the 10 entries kept.
        Assert.Equal(("5", ItemState.Selected), (Items[12].priceText.text, Items[3].state));
        Play.Do("click GuiManager.ButtonWeapons", "toggle Weapon13", "click ShopManager.WatchAdsButton");
        Assert.Equal((Items.Length, 4f, 10f), (Play.Game.playerData.weaponStates.Count, Play.Game.playerData.weaponsAdsPrice[1], Play.Game.playerData.weaponsAdsPrice[2]));
    }

    [Fact]
    public void OneKnifeStaysSelectedAndSetNewSkipsOwnedKnives()
    {
        Start();
        // The chest's prize: a closed knife becomes the selected one, with the New badge.
        Play.Do("click ShopManager.SetNew 29");
        Assert.Equal(ItemState.Selected, Items[29].state);
        Assert.True(Items[29].isNew);
        Assert.Equal(ItemState.Open, Items[0].state);
        Assert.Equal("Knife30", Weapon);

        Play.Do("click ShopManager.SetNew 0");
        Assert.Equal(ItemState.Open, Items[0].state);
        Assert.False(Items[0].isNew);
        Assert.Equal("Knife30", Weapon);

        Play.Do("click GuiManager.ButtonWeapons");
        // Each pair holds the tapped toggle and the index expected to be selected afterwards;
        // tapping knives that cannot be taken, 5 and 39, leaves the previous one selected.
        foreach (var (tap, selected) in new[] { ("Weapon1", 0), ("Weapon5", 0), ("Weapon30", 29), ("Weapon39", 29), ("Weapon1", 0) })
        {
            Play.Do("toggle " + tap);
            Assert.Equal(1, Count(x => x.state == ItemState.Selected));
            Assert.Equal(ItemState.Selected, Items[selected].state);
        }
        Assert.False(Items[29].isNew);
    }
    [Fact]
    public void TheStripPagesBySwipeAndThePreviewTurnsByDrag()
    {
        Start();
        Play.Game.playerData.shopThirdTutor = false;
        Play.Do("click GuiManager.ButtonWeapons", "click AutoScroller.SetScrolState 1", "wait 0.5");
        var scroller = UnityEngine.Object.FindObjectOfType<AutoScroller>();
        // A swipe to the left pages on, a short one snaps back, one to the right pages back.
        Play.Do("swipe 900 1000 200 1000 ShopStrip", "wait 0.5");
        Assert.Equal(ScrolState.L2, Scene.Get(scroller, "state"));
        Assert.Equal(-656, ((RectTransform)Scene.Get(scroller, "rect")).offsetMin.x, 0);
        // A 40-pixel swipe is too short to page, so the strip stays at L2.
        Play.Do("swipe 600 1000 560 1000 ShopStrip", "wait 0.5");
        Assert.Equal(ScrolState.L2, Scene.Get(scroller, "state"));
        Play.Do("swipe 200 1000 900 1000 ShopStrip", "wait 0.5");
        Assert.Equal(ScrolState.L, Scene.Get(scroller, "state"));

        var knife = (Transform)Scene.Get(WeaponPreview3D.Instance, "rotateTransfrom");
        var idle = knife.eulerAngles.y;
        Play.Do("swipe 200 1000 900 1000 PreviewArea");
        Assert.NotEqual(idle, knife.eulerAngles.y);
    }
}
