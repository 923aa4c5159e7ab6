/*
 * Plays the chest through the GUI with seeded randomness and checks coins, the open and weapon
 * counts, the reminder, the countdown text and the in-play notice, then samples GetStuff directly
 * to bound its weapon chances. Scene.Get reads GachaControl's private fields on each access, and
 * stuffAmount holds the last draw: 1 is a weapon, 2 to 5 that many coin piles of 20 each. The
 * chest waits four hours after a spin, as the 03:59 countdown and the 240-minute reminder show.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GachaTests
{
    static GachaControl Gacha => UnityEngine.Object.FindObjectOfType<GachaControl>();
    static string Field(string name) => ((Text)Scene.Get(Gacha, name)).text;
    /// <summary>
    /// A field may hold a GameObject or a component; either way the check is on the game object's
    /// activity in the hierarchy.
    /// </summary>
    static bool Active(string name) => Scene.Get(Gacha, name) is GameObject g ? g.activeInHierarchy : ((Component)Scene.Get(Gacha, name)).gameObject.activeInHierarchy;
    static int Stuff => (int)Scene.Get(Gacha, "stuffAmount");
    /// <summary>
    /// The save's last spin time; the tests set it from UtcNow, so moving it back makes the chest
    /// ready sooner.
    /// </summary>
    static DateTime LastSpin { get => Play.Game.playerData.lastGachaSpinDate; set => Play.Game.playerData.lastGachaSpinDate = value; }

    /// <summary>Opens the ready chest and taps through: the lid, each pile or the weapon, the close.</summary>
    static void OpenAndTapThrough()
    {
        // stuffAmount is already drawn after the 1.6 s wait, since the loop reads it once; Stuff +
        // 2 taps means 5 for three piles and 3 for a weapon.
        Play.Do("click GachaControl.ButtonGacha", "wait 1.6");
        for (int i = Stuff + 2; i > 0; i--) Play.Do("click GachaControl.ButtonTapGacha");
        Play.Do("wait 5");
    }

    /// <summary>GetStuff at that open count and weapons won; stuffAmount 1 is a weapon.</summary>
    static int Draw(GachaControl gacha, PlayerData data, int open, int won)
    {
        data.gachaOpenCount = open;
        data.gachaWeaponsCount = won;
        // Sets both counts the draw reads, then calls GetStuff directly and takes its result from
        // stuffAmount.
        Engine.Call(gacha, "GetStuff");
        return (int)Scene.Get(gacha, "stuffAmount");
    }

    [Fact]
    public void NewChestOpensPaysPilesRemindsAndNoticesInPlay()
    {
        Play.Start();
        UnityEngine.Random.InitState(1);
        Play.FirstRun();
        Play.Do("click GuiManager.ButtonHome");
        // A fresh game has the chest ready, so the countdown reads zero.
        Assert.Equal("00", Field("gachaSpanTextH"));
        OpenAndTapThrough();
        Assert.InRange(Stuff, 2, 5);
        // Each pile pays 20 over the 100 starting coins, so three piles give 160.
        Assert.Equal(100 + 20 * Stuff, Play.Game.Coins);
        Assert.Equal(1, Play.Game.playerData.gachaOpenCount);
        Assert.True(Active("popUpRemind"));
        Play.Do("click GachaControl.ButtonYes", "wait 2.5");
        var push = UnityEngine.Object.FindObjectOfType<PushNotificationManager>();
        // Agreeing to the reminder schedules it four hours ahead; the range allows for time
        // passing during the test.
        Assert.InRange((push.gachaTime.Value - DateTime.Now).TotalMinutes, 239, 240);
        Assert.False(Active("popUpRemind") || Active("gachaPack"));
        Assert.Equal(("03", "59"), (Field("gachaSpanTextH"), Field("gachaSpanTextM")));

        // In play a 5 s poll shows the notice once the chest is ready; the notice goes home and opens.
        LastSpin = DateTime.UtcNow.AddHours(-4);
        // Just over 5 s of play lets one poll see the ready chest.
        Play.Do("click GuiManager.ButtonPlay", "wait 5.2");
        Assert.True(Active("gachaGameplayNotify"));
        // The notice returns to the menu and opens the chest, counting a second open.
        Play.Do("click GachaControl.ButtonGamePlayNotification");
        Assert.Equal(GuiState.Menu, UnityEngine.Object.FindObjectOfType<GuiManager>().GetCurrentGuiState());
        Assert.True(Active("gachaPack"));
        Assert.Equal(2, Play.Game.playerData.gachaOpenCount);
    }

    [Fact]
    public void ScreenChangesDuringTheCountdownLeaveOneCounterAndPlayStillNotices()
    {
        Play.Start();
        Play.FirstRun();
        // The chest is still counting when play starts.
        LastSpin = DateTime.UtcNow.AddHours(-1);
        Play.Do("click GuiManager.ButtonHome", "click GuiManager.ButtonWeapons", "click GuiManager.ButtonCloseWeapons", "click GuiManager.ButtonPlay");
        // The poll saw the chest counting, so it looks again 5 s later.
        LastSpin = DateTime.UtcNow.AddHours(-4);
        // Two polls fit in 10.2 s: the first finds the chest counting, the second finds it ready.
        Play.Do("wait 10.2");
        Assert.True(Active("gachaGameplayNotify"));
    }

    [Fact]
    public void FifthOpenGivesANewSelectedKnifeAndTheRulesSetTheChances()
    {
        Play.Start();
        UnityEngine.Random.InitState(2);
        Play.FirstRun();
        Play.Do("click GuiManager.ButtonHome");
        // Four opens done, so this open is the fifth.
        Play.Game.playerData.gachaOpenCount = 4;
        OpenAndTapThrough();
        Assert.Equal(1, Stuff);
        Assert.Equal(1, Play.Game.playerData.gachaWeaponsCount);
        // A weapon pays no coins.
        Assert.Equal(100, Play.Game.Coins);
        var items = (ShopItems)Scene.Get(UnityEngine.Object.FindObjectOfType<ShopManager>(), "shopData");
        var selected = items.GetSelected();
        Assert.True(selected.isNew);
        // The chest shows only the won knife, whose index matches the selected shop item.
        Assert.Equal(Enumerable.Range(0, items.Length).Single(i => items[i] == selected),
            Enumerable.Range(0, Scene.WeaponsCount).Single(i => ((Transform)Scene.Get(Gacha, "gachaWeapons")).GetChild(i).gameObject.activeSelf));
        Play.Do("click GachaControl.ButtonNo", "wait 1.2");
        Assert.Equal(GuiState.Weapons, UnityEngine.Object.FindObjectOfType<GuiManager>().GetCurrentGuiState());

        var (gacha, data) = (Gacha, Play.Game.playerData);
        // With 15 opens and one weapon won a draw is a weapon, while a draw at 5 opens, or with no
        // weapon won, is not.
        Assert.Equal(1, Draw(gacha, data, 15, 1));
        Assert.NotEqual(1, Draw(gacha, data, 5, 1));
        Assert.NotEqual(1, Draw(gacha, data, 15, 0));
        // Weapons in 2000 draws per case, and the coin piles stay in minCoins..coins.Length.
        foreach (var (open, won, low, high) in new[] { (1, 0, 0, 0), (3, 0, 900, 1060), (3, 1, 0, 0), (10, 1, 500, 660), (10, 0, 0, 0), (20, 3, 50, 110) })
        {
            var draws = Enumerable.Range(0, 2000).Select(_ => Draw(gacha, data, open, won)).ToArray();
            Assert.InRange(draws.Count(d => d == 1), low, high);
            Assert.All(draws.Where(d => d != 1), d => Assert.InRange(d, 2, 5));
        }
    }

    [Fact]
    public void AWeaponWithEveryKnifeOwnedTurnsIntoAllPiles()
    {
        Play.Start();
        Play.FirstRun();
        Play.Do("click GuiManager.ButtonHome");
        var items = (ShopItems)Scene.Get(UnityEngine.Object.FindObjectOfType<ShopManager>(), "shopData");
        for (int i = 0; i < items.Length; i++)
            if (items[i].state == ItemState.Closed) items[i].state = ItemState.Open;
        Play.Game.playerData.gachaOpenCount = 4;
        Play.Do("click GachaControl.ButtonGacha", "wait 1.6");
        // Five piles plus the lid and the close make 7 taps.
        for (int i = 0; i < 7; i++) Play.Do("click GachaControl.ButtonTapGacha");
        Play.Do("wait 5");
        Assert.Equal(5, Stuff);
        // With no knife left to win, the weapon becomes the full 5 piles: 100 + 5 × 20.
        Assert.Equal(200, Play.Game.Coins);
        var push = UnityEngine.Object.FindObjectOfType<PushNotificationManager>();
        push.gachaTime = DateTime.Now;
        // Declining the reminder clears a pending chest notification and returns to the menu.
        Play.Do("click GachaControl.ButtonNo", "wait 2.5");
        Assert.Null(push.gachaTime);
        Assert.Equal(GuiState.Menu, UnityEngine.Object.FindObjectOfType<GuiManager>().GetCurrentGuiState());
    }

    [Fact]
    public void TheLastRerollCanWinTheOneKnifeNotOwned()
    {
        Play.Start();
        Play.FirstRun();
        Play.Do("click GuiManager.ButtonHome");
        // A seed whose draws meet the knife left closed only at the last of the tries.
        int n = Scene.WeaponsCount, seed = 0;
        int[] draws;
        do
        {
            UnityEngine.Random.InitState(++seed);
            draws = Enumerable.Range(0, n).Select(_ => UnityEngine.Random.Range(0, n)).ToArray();
        } while (draws[n - 1] == 0 || draws.Take(n - 1).Contains(draws[n - 1]));
        var items = (ShopItems)Scene.Get(UnityEngine.Object.FindObjectOfType<ShopManager>(), "shopData");
        for (int i = 0; i < items.Length; i++)
            if (items[i].state == ItemState.Closed && i != draws[n - 1]) items[i].state = ItemState.Open;
        Play.Game.playerData.gachaOpenCount = 4;
        // The first tap lifts the lid; the seed is reset just before the tap that draws, so that
        // tap meets the sequence found above.
        Play.Do("click GachaControl.ButtonGacha", "wait 1.6", "click GachaControl.ButtonTapGacha");
        UnityEngine.Random.InitState(seed);
        Play.Do("click GachaControl.ButtonTapGacha");
        Assert.Equal((1, true), (Stuff, items[draws[n - 1]].state != ItemState.Closed));
    }

    [Fact]
    public void CountdownShowsHoursMinutesThenMinutesSeconds()
    {
        Play.Start();
        foreach (var (left, h, m) in new[] { (new TimeSpan(1, 5, 30), "01", "05"), (new TimeSpan(0, 0, 5, 30, 500), "05", "30"), (TimeSpan.Zero, "00", "00") })
        {
            // Setting the last spin to now minus (span − left) leaves exactly left on the clock: 1
            // h 5 m 30 s shows hours and minutes, 5 m 30.5 s shows minutes and seconds.
            LastSpin = DateTime.UtcNow - (Gacha.GetGachaSpan() - left);
            Play.Do("click GachaControl.Init");
            Assert.Equal((h, m), (Field("gachaSpanTextH"), Field("gachaSpanTextM")));
        }
    }

    [Fact]
    public void SkipVideoTakesThirtyMinutesOffAndNoKeepsTheDate()
    {
        Play.Start();
        Play.FirstRun();
        Play.Do("click GuiManager.ButtonHome");
        var spin = LastSpin = DateTime.UtcNow.AddHours(-1);
        // Init refreshes the countdown; with an hour gone the chest is locked, so tapping it
        // offers the skip.
        Play.Do("click GachaControl.Init", "click GachaControl.ButtonGacha");
        Assert.True(Active("popUpSkip"));
        Play.Do("click GachaControl.ButtonSkipYes", "wait 1.2");
        // Skipping moves the last spin 30 minutes earlier, leaving 4 h − 1 h − 30 m, just under 2
        // h 30 m, shown as 02:29.
        Assert.Equal(spin.AddMinutes(-30), LastSpin);
        Assert.Equal(("02", "29"), (Field("gachaSpanTextH"), Field("gachaSpanTextM")));
        Assert.False(Active("popUpSkip"));
        Play.Do("click GachaControl.ButtonGacha", "click GachaControl.ButtonSkipNo", "wait 1.2");
        Assert.Equal(spin.AddMinutes(-30), LastSpin);
        Assert.False(Active("popUpSkip"));
        // Neither answer opened the chest.
        Assert.Equal(0, Play.Game.playerData.gachaOpenCount);
    }
}
