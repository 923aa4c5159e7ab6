/*
 * Plays the Endless, Trees and Target modes on a save that skips the tutorial, and checks scores,
 * prize counters, the camera, coin pickups, revives, the idle hint and stored records. Ready
 * writes and saves such a save through the game, restarts on it and taps the mode buttons; passing
 * its returned folder back restarts the same save. Land throws, hits the given part of a target
 * and waits 1.2 s for the landing to settle. Bars counts the active children of "Bars" under the
 * object named after a counter control type.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ModesTests
{
    /// <summary>
    /// First throws when no object has the name, so a missing object fails the test at once.
    /// </summary>
    static GameObject Go(string name) => Engine.Objects.First(g => g.name == name);
    static string Text(string name) => Go(name).GetComponent<Text>().text;
    static int Bars<T>() where T : Component => Go(typeof(T).Name).transform.Find("Bars").Cast<Transform>().Count(b => b.gameObject.activeSelf);
    static PlayerData Data => Play.Game.playerData;
    static void Land(string target, string part = "blade") => Play.Do(Play.Throw, "wait 0.5", "hit " + target + " " + part, "wait 1.2");

    /// <summary>Starts a save past the tutorial (a new one prepared through the game's data) in the mode that many
    /// taps on next (or one on prev for -1) away from Meditation.</summary>
    static string Ready(int next, string save = null)
    {
        // The save is written with its tutorial flags cleared, so the start below opens past the
        // tutorial.
        if (save == null)
        {
            save = Play.Start();
            Data.swipeTutor = Data.firstSwipeKnife = Data.fullTutor = Data.newModsTutor = Data.buyNewKnifeTutor = false;
            Play.Game.SavePlayerData();
        }
        Play.Start(save);
        Play.Do("click GuiManager.ButtonPlay");
        // The sign picks the button: positive taps next, negative taps prev, and 0 stays in
        // Meditation.
        for (int i = 0; i < System.Math.Abs(next); i++) Play.Do("click GuiManager.ButtonSwitchMode " + (next > 0 ? "true" : "false"));
        return save;
    }

    [Fact]
    public void EndlessPaysTheRangeCountsToTheGoldenBagAndKeepsTheRow()
    {
        // Endless is one next from Meditation.
        var save = Ready(1);
        Land("Log2");
        // The bag counter shows 10 minus the total mod 10: 1 gives 9, and 8 gives 2 below.
        Assert.Equal((1, 9, true), (Data.endlessTotalObjects, Bars<EndlessPrizeCounterControl>(), Go("TV").activeSelf));
        // After the first landing the camera stays between x 44 and 45.
        Assert.InRange(Go("CameraRig").transform.position.x, 44f, 45f);
        Land("Log4");
        Land("Log3");
        Assert.Equal((8, 2, "8"), (Data.endlessTotalObjects, Bars<EndlessPrizeCounterControl>(), Text("bestNumber")));
        Play.Do(Play.Throw, "wait 0.5", "hit GoldenBag", "hit Log5");
        // Hitting the golden bag in flight and then Log5 brings the total to 10, and the counter
        // refills to 10.
        Assert.Equal((10, 10), (Data.endlessTotalObjects, Bars<EndlessPrizeCounterControl>()));
        Play.Do("wait 1.2");
        // The bag is paid once the landing settles: 100 + 50 = 150.
        Assert.Equal(150, Play.Game.Coins);
        // A handle landing adds nothing, and the knife stays at x 250.
        Land("Log6", "handle");
        Assert.Equal((10, 250f), (Data.endlessTotalObjects, Play.Game.GetKnifePositionX()));
        Play.Do("focus off");

        Ready(1, save);
        // A restart on the same save keeps the knife at x 250; Log1 then adds 2, which makes 12
        // with 8 bars at x 300.
        Assert.Equal(250f, Play.Game.GetKnifePositionX());
        Land("Log1");
        Assert.Equal((12, 8, 300f), (Data.endlessTotalObjects, Bars<EndlessPrizeCounterControl>(), Play.Game.GetKnifePositionX()));
    }

    [Fact]
    public void ACoinTakenInFlightIsPaidWhenItsHolderHidesItsPlace()
    {
        // Endless: the landing moves the coin's log to the front while the coin flies; the log's new coin comes after.
        var save = Ready(1);
        // The coin taken in flight pays 5 once the landing settles, and Log3 shows its coin again.
        Play.Do(Play.Throw, "wait 0.5", "hit Coin", "wait 0.2", "hit Log4", "wait 1.2");
        Assert.Equal((105, true), (Play.Game.Coins, Go("Log3").transform.Find("Coin").gameObject.activeSelf));
        Land("Log3");
        // The bag taken in flight pays 50, which brings the balance to 155, and is no longer shown
        // on Log5.
        Play.Do(Play.Throw, "wait 0.5", "hit GoldenBag", "wait 0.2", "hit Log6", "wait 1.2");
        Assert.Equal((155, false), (Play.Game.Coins, Go("Log5").transform.Find("GoldenBag").gameObject.activeSelf));

        // Trees: the drone lands while its coin flies.
        Ready(2, save);
        var coins = Play.Game.Coins;
        Play.Do(Play.Throw, "wait 4.6", "hit DroneCoin1", "wait 1");
        Assert.Equal(coins + 5, Play.Game.Coins);
    }

    [Fact]
    public void EndlessMoveButtonsMeetTheCameraLookAndTheMenuAndTheCameraStillFollows()
    {
        Ready(1);
        float X() => Go("CameraRig").transform.position.x;
        const string Long = "swipe 300 500 1000 1400", Down = "click GuiManager.ButtonEndlessMove true";
        // Down while the knife passes the look point, up later: the camera comes back and follows the landing.
        Play.Do(Long, "wait 0.3", Down, "wait 1.5", "click GuiManager.ButtonEndlessMove false", "wait 1");
        // Before any landing the camera has come back to between x 20 and 25.
        Assert.InRange(X(), 20f, 25f);
        Play.Do("hit Log2 blade", "wait 1.2");
        // After the landing on Log2 it follows to x 45.
        Assert.Equal(45f, X());
        // Down while the camera looks ahead.
        Play.Do(Long, "wait 0.75", Down, "wait 1", "hit Log3 blade", "wait 1.2");
        // Pressing the button while the camera looks ahead still ends with it following to x 70.
        Assert.Equal(70f, X());
        // The menu in the middle of a follow.
        Play.Do(Play.Throw, "wait 0.5", "hit Log4 blade", "wait 0.1", "click GuiManager.ButtonHome", "click GuiManager.ButtonPlay", Down, "wait 1");
        // After the menu and play during a follow, the camera ends at x 145.
        Assert.Equal(145f, X());
    }

    [Fact]
    public void EachIdleHintAfterASwipeIsClearedByOneHandler()
    {
        // Endless keeps its hint flag, so each idle in Meditation raises the hint again.
        Ready(0);
        // Each throw is followed by a 10.2 s idle, long enough for the hint to come up twice.
        for (int i = 0; i < 2; i++) Play.Do(Play.Throw, "wait 0.5", "hit Stump blade", "wait 10.2");
        // The private static onKnifeSwiped field is read by reflection to see which handlers are
        // subscribed.
        var swiped = (System.Delegate)typeof(EventManager).GetField("onKnifeSwiped", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
        // The flag stays set, and DisableTutor must be subscribed only once even though the hint
        // came up twice.
        Assert.Equal((true, 1), (Data.mediationTutor, swiped.GetInvocationList().Count(d => d.Method.Name == "DisableTutor")));
    }

    [Fact]
    public void TreesPaysARoundedHeightAboveTheSessionBestAndTheDroneCoins()
    {
        Play.Start();
        Play.FirstRun();
        Play.Do("click GuiManager.ButtonSwitchMode true", "click GuiManager.ButtonSwitchMode true");
        // Branch5 is placed at 149.4, just below 150.
        Go("Branch5").transform.position = new Vector3(0, 149.4f, 0);
        Play.Do(Play.Throw, "wait 0.3", "hit DroneCoin1", "wait 0.2", "hit Branch3", "wait 1");
        // The drone coin pays 5, which gives 105, and the coin is hidden once taken.
        Assert.Equal((105, "3"), (Play.Game.Coins, Text("currentNumber")));
        Assert.False(Go("DroneCoin1").activeSelf);
        Land("Branch1");
        Land("Branch5");
        Land("Branch4");
        // After landings on Branch1, Branch5 and Branch4 the display shows 4.
        Assert.Equal("4", Text("currentNumber"));
    }

    [Fact]
    public void TreesOffersThreeRevivesAboveTheHeightThenRestarts()
    {
        Ready(2);
        Land("Branch1");
        Land("Grass");
        // A fall from below the recorded height needs no revive: play goes on with the count at 0.
        Assert.Equal((GameState.GamePlay, "0"), (Play.Game.gameState, Text("currentNumber")));
        Land("Branch3");
        // Each of three falls after Branch3 offers a revive, and taking it puts the knife back at
        // y 90 with the height still 3.
        for (int i = 0; i < 3; i++)
        {
            Land("Grass");
            Assert.True(Go("popUpReviveToReward").activeSelf);
            Play.Do("click GameManager.ButtonReviveYes", "wait 1");
            Assert.Equal((GameState.GamePlay, 90f, "3"), (Play.Game.gameState, Play.Game.GetKnifePositionY(), Text("currentNumber")));
        }
        Land("Grass");
        // A fourth fall gives no offer, resets the count and keeps 3 as the best height.
        Assert.Equal((false, "0", 3f), (Go("popUpReviveToReward").activeSelf, Text("currentNumber"), Data.treesMaxHeight));
        Land("Branch2");
        Land("Grass");
        // Declining a revive resets both the count and the knife height to 0.
        Play.Do("click GameManager.ButtonReviveNo", "wait 1");
        Assert.Equal((false, "0", 0f), (Go("popUpReviveToReward").activeSelf, Text("currentNumber"), Play.Game.GetKnifePositionY()));
    }

    [Fact]
    public void TargetFillsTheChestAtEightWrapsAndAMissEndsTheRun()
    {
        // Target is one prev from Meditation.
        Ready(-1);
        foreach (var zone in new[] { "10", "5", "3", "1", "10", "5", "3" }) Land(zone);
        Play.Do(Play.Throw, "wait 0.5", "hit 1");
        // The eighth hit fills the chest with 8 bars, and slot 7 shows the 1.
        Assert.Equal((8, "1"), (Bars<TargetChestCounterControl>(), Text("AttemptNumber7")));
        Play.Do("wait 1.2");
        // Once the landing settles the chest and the attempt row wrap back to empty.
        Assert.Equal((0, ""), (Bars<TargetChestCounterControl>(), Text("AttemptNumber7")));
        Land("10");
        Play.Do(Play.Throw, "wait 0.5", "hit TargetBoard");
        // A miss ends the run and marks slot 1 with x; the combo of 10+5+3+1+10+5+3+1 = 38, plus
        // 10, is kept as 48.
        Assert.Equal((GameState.GameOver, "x", 48), (Play.Game.gameState, Text("AttemptNumber1"), Data.targetMaxCombo));
        Play.Do("wait 1");
        Assert.Equal((GameState.GamePlay, "0", 0), (Play.Game.gameState, Text("currentNumber"), Bars<TargetChestCounterControl>()));
    }
}
