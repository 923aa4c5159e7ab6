/*
 * Drives the achievements screen through Play's click commands and checks the reward pop-up, the
 * coin total and the per-achievement states saved in the player data. Play.Start returns a save
 * that Play.Start(save) restarts from, so a test can check what survives a restart. The static
 * helpers look up the manager's private pop-up fields through Scene.Get on each access, so they
 * follow the current scene. Coins start at 100, and the rate and social achievements pay 100 each,
 * which gives the 200 and 300 totals below.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AchivmentsTests
{
    static AchivmentsManager Manager => Object.FindObjectOfType<AchivmentsManager>();
    /// <summary>
    /// The pop-up counts as shown only when it is active in the hierarchy, so a hidden parent also
    /// hides it.
    /// </summary>
    static bool PopUpShown => ((Transform)Scene.Get(Manager, "popUp")).gameObject.activeInHierarchy;
    static string PopUpText => ((Text)Scene.Get(Manager, "popUpDiscription")).text;
    /// <summary>
    /// Indexed by achievement; the list stays empty until the first achievement opens, then holds
    /// one state per achievement.
    /// </summary>
    static List<AchivmentState> Saved => Play.Game.playerData.achivmentStates;

    /// <summary>The reward pop-up's button, then its close animation's event.</summary>
    static void Reward() => Play.Do("click AchivmentsManager.RewardButton", "click PopUpAchivmentsReciver.Send");

    [Fact]
    public void RateOpensAnAchievementWhoseRewardIsPaidOnceAndKept()
    {
        var save = Play.Start();
        // A save past the tutorial: an unfinished one is reset at the next start.
        Play.Game.playerData.swipeTutor = false;
        // Rate opens achievement 5, and opening the achievements screen then queues its reward
        // pop-up.
        Play.Do("click GuiManager.ButtonRate", "click GuiManager.ButtonAchivments");
        Assert.True(PopUpShown);
        Assert.Equal("Rate the game", PopUpText);
        Reward();
        Assert.False(PopUpShown);
        // 100 starting coins plus the 100 reward.
        Assert.Equal(200, Play.Game.Coins);

        // The restart reads the rewarded state back, so another Rate click and reopening the
        // screen show no pop-up and pay nothing.
        Play.Start(save);
        Assert.Equal(AchivmentState.Rewarded, Saved[5]);
        Play.Do("click GuiManager.ButtonRate", "click GuiManager.ButtonAchivments");
        Assert.False(PopUpShown);
        Assert.Equal(200, Play.Game.Coins);
    }

    [Fact]
    public void NewAchivmentOpensOnlyAClosedOne()
    {
        Play.Start(online: false);
        // The notification manager's private queue, so the test can count the notices each opening
        // raises.
        var notices = (Queue<string>)Scene.Get(TextNotificationManager.Instance, "texts");
        // Offline the button shows the no-connection pop-up and opens nothing.
        Play.Do("click GuiManager.ButtonRate");
        Assert.True(GameObject.Find("popUpNoConnection").activeSelf);
        Assert.Empty(Saved);

        // Only Twitter raises a notice, and a repeated Rate changes neither its state nor the
        // queue.
        Play.Do("click AchivmentsControl.Rate", "click AchivmentsControl.Twitter");
        Assert.Equal(AchivmentState.Open, Saved[5]);
        Assert.Equal(new[] { "Follow us on Twitter" }, notices);
        Play.Do("click AchivmentsControl.Rate");
        Assert.Equal(AchivmentState.Open, Saved[5]);
        Assert.Equal(new[] { "Follow us on Twitter" }, notices);

        Play.Do("click GuiManager.ButtonAchivments");
        // Two open achievements, Rate and Twitter, give two pop-ups of 100 each: 100 + 200 = 300.
        Reward();
        Reward();
        Assert.Equal(300, Play.Game.Coins);
        // A rewarded one stays rewarded: it is not queued nor paid again.
        Play.Do("click AchivmentsControl.Rate", "click GuiManager.ButtonAchivments", "click GuiManager.ButtonAchivments");
        Assert.Equal(AchivmentState.Rewarded, Saved[5]);
        Assert.False(PopUpShown);
        Assert.Equal(300, Play.Game.Coins);
    }

    [Fact]
    public void LeavingTheScreenMidQueueQueuesEachRewardOnce()
    {
        Play.Start();
        Play.Game.playerData.swipeTutor = Play.Game.playerData.newModsTutor = false;
        // Escape leaves the screen while the first of two rewards is showing; reopening must not
        // queue them again, so exactly two Reward calls empty the queue and pay 200.
        Play.Do("click GuiManager.ButtonRate", "click GuiManager.ButtonTwitter", "click GuiManager.ButtonAchivments", "key escape",
            "click GuiManager.ButtonAchivments");
        Reward();
        Reward();
        Assert.False(PopUpShown);
        Assert.Equal(300, Play.Game.Coins);
    }

    [Fact]
    public void RewardsComeOneAPopUpInDataOrder()
    {
        Play.Start();
        // Between them these clicks open achievements 2, 5 and 8, which pay out one pop-up at a
        // time in index order, not in click order.
        Play.Do("click GuiManager.ButtonInstagram", "click GuiManager.ButtonRate", "click AchivmentsControl.CheckWeapon 20",
            "click AchivmentsControl.CheckWeapon 11", "click GuiManager.ButtonAchivments");
        var coins = 100;
        foreach (var (text, reward) in new[] { ("Get the Kukri", 500), ("Rate the game", 100), ("Follow us on Instagram", 100) })
        {
            Assert.True(PopUpShown);
            Assert.Equal(text, PopUpText);
            Reward();
            // Running total: 100, then 600, 700 and 800.
            Assert.Equal(coins += reward, Play.Game.Coins);
        }
        Assert.False(PopUpShown);
        Assert.Equal(new[] { 2, 5, 8 }, FindAll(AchivmentState.Rewarded));
        Assert.Empty(FindAll(AchivmentState.Open));
    }

    [Fact]
    public void SaveAchivmentsDataFillsAnEmptyListAndOverwritesAFilledOne()
    {
        var save = Play.Start();
        Play.Game.playerData.swipeTutor = false;
        Assert.Empty(Saved);
        // Opening achievement 0 fills the empty list with one entry per achievement rather than
        // appending a single one.
        Play.Do("click AchivmentsControl.WinWeapon");
        Assert.Equal(Scene.AchivmentsCount, Saved.Count);
        Assert.Equal(new[] { 0 }, FindAll(AchivmentState.Open));

        // Checking weapon 39 opens achievement 4 in place, leaving the count unchanged.
        Play.Do("click AchivmentsControl.CheckWeapon 39");
        Assert.Equal(Scene.AchivmentsCount, Saved.Count);
        Assert.Equal(new[] { 0, 4 }, FindAll(AchivmentState.Open));

        // The saved list is read back into the achievements at the next start.
        Play.Start(save);
        Play.Do("click GuiManager.ButtonAchivments");
        // Achievement 0's text after the restart shows its open state was read back and queued.
        Assert.Equal("Win a weapon in the chest", PopUpText);
    }

    /// <summary>
    /// Indices of the saved states equal to the given one, ascending; empty while the list is
    /// empty.
    /// </summary>
    static int[] FindAll(AchivmentState state)
    {
        var found = new List<int>();
        for (int i = 0; i < Saved.Count; i++)
            if (Saved[i] == state) found.Add(i);
        return found.ToArray();
    }
}
