/*
 * Checks the new-record notice and its share reward, the thirty-minute wait between Endless share
 * rewards, what goes to the leaderboard and the new-version prompt. StartAfterTutorial writes and
 * saves a save past the tutorial chain and restarts on it with the given backend folder and online
 * setting. Backend builds a temporary backend folder holding a version number, and Prompt keeps
 * running game time until the version prompt shows, which allows for an answer arriving on a
 * worker thread.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

public class RecordsTests
{
    static GameObject Window(string name) => (GameObject)Scene.Get(UnityEngine.Object.FindObjectOfType<GuiManager>(), name);
    static Transform PopUp(string name) => (Transform)Scene.Get(UnityEngine.Object.FindObjectOfType<GuiManager>(), name);

    /// <summary>A save past the tutorial chain, written by the game and started again; backend folder as given.</summary>
    static void StartAfterTutorial(string parseDir = null, bool online = true)
    {
        // The first start runs with no backend folder; only the restart below sees the given one.
        Environment.SetEnvironmentVariable("GAME_PARSE_DIR", null);
        var save = Play.Start();
        var data = Play.Game.playerData;
        data.collectComboTutor = data.buyNewKnifeTutor = data.shopFirstTutor = data.shopSecondTutor = false;
        data.shopThirdTutor = data.newModsTutor = data.swipeTutor = data.fullTutor = false;
        Play.Game.SavePlayerData();
        Environment.SetEnvironmentVariable("GAME_PARSE_DIR", parseDir);
        Play.Start(save, online: online);
    }

    /// <summary>The backend's answer comes on a worker thread: runs game time until the prompt shows, or gives up.</summary>
    static bool Prompt(int tries = 100)
    {
        // Each try sleeps 10 ms of real time for the worker and then runs 0.5 s of game time, up
        // to 100 tries by default.
        for (var i = 0; i < tries && !PopUp("popUpNewVersion").gameObject.activeSelf; i++)
        {
            Thread.Sleep(10);
            Play.Do("wait 0.5");
        }
        return PopUp("popUpNewVersion").gameObject.activeSelf;
    }

    static string Backend(int version)
    {
        var dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(dir, "Version"));
        // The file holds only the version number passed in.
        File.WriteAllText(Path.Combine(dir, "Version", "SWPrgzL2GK.json"), "{\"Version\": " + version + "}");
        return dir;
    }

    [Fact]
    public void RecordNoticeOpensTheWindowAndTheSharePaysOnce()
    {
        StartAfterTutorial();
        Play.Do("click GuiManager.ButtonPlay", Play.Throw, "wait 1.5", "hit Stump blade", "wait 3.5");
        Assert.True(Window("newRecordNotify").activeSelf);
        Play.Do("click GuiManager.ButtonNewRecordNotify");
        Assert.True(Window("newRecord").activeSelf);
        Assert.True(Window("shareReward").activeSelf);
        Play.Do("click GuiManager.ButtonShareNewRecord", "wait 1");
        Assert.Equal("3", UnityEngine.Object.FindObjectOfType<NativeShare>().lastText);
        // 100 + 3 from the landing, then 50 for the share.
        Assert.Equal(103 + 50, Play.Game.Coins);
        Assert.False(Window("newRecord").activeSelf);
        Assert.False(Window("newRecordNotify").activeSelf);
    }

    [Fact]
    public void EndlessShareRewardWaitsThirtyMinutesOtherModesDoNot()
    {
        StartAfterTutorial();
        Play.Do("click GuiManager.ButtonPlay", "click GuiManager.ButtonSwitchMode true");
        // shoot reports whether the reward badge was visible before sharing, and each share runs
        // to completion.
        Func<bool> shoot = () =>
        {
            Play.Do("click GuiManager.ButtonShootEndlessRecord");
            var badge = Window("shareReward").activeSelf;
            Play.Do("click GuiManager.ButtonShareNewRecord", "wait 1");
            return badge;
        };
        // The first share pays 50, bringing the balance to 150; an immediate second one pays
        // nothing.
        Assert.True(shoot());
        Assert.Equal(150, Play.Game.Coins);
        Assert.False(shoot());
        Assert.Equal(150, Play.Game.Coins);
        // A share 29 minutes ago still blocks the reward; one 31 minutes ago lets it through,
        // which gives 200.
        Play.Game.playerData.lastEndlessNewRecordShare = DateTime.UtcNow.AddMinutes(-29);
        Assert.False(shoot());
        Play.Game.playerData.lastEndlessNewRecordShare = DateTime.UtcNow.AddMinutes(-31);
        Assert.True(shoot());
        Assert.Equal(200, Play.Game.Coins);
        // Outside Endless the badge shows however recent the last share was.
        Play.Do("click GuiManager.ButtonSwitchMode false", "click GuiManager.ButtonNewRecordNotify");
        Assert.True(Window("shareReward").activeSelf);
    }

    [Fact]
    public void LeadersBoardGetsOnlyNonZeroScores()
    {
        StartAfterTutorial();
        var data = Play.Game.playerData;
        // Trees and Meditation are 0, so only Endless and Target should be sent.
        data.treesMaxHeight = 0; data.endlessTotalObjects = 7; data.meditationMaxThrust = 0; data.targetMaxCombo = 4;
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        // The console is restored in finally, so a throwing click does not leave output captured.
        try { Play.Do("click GuiManager.ButtonLeadersBoard"); }
        finally { Console.SetOut(console); }
        // Trimming removes carriage returns before the lines are matched.
        var lines = output.ToString().Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith("[log] Leaderboard:")).ToArray();
        Assert.Equal(new[] { "[log] Leaderboard: Endless score 7", "[log] Leaderboard: Target score 4", "[log] Leaderboard: show" }, lines);
    }

    [Fact]
    public void NewVersionPromptOnlyAboveCurrentUpdateOnlineAndDeferredToTheMenu()
    {
        StartAfterTutorial(Backend(5));
        // A backend version of 5 is above the current one, so the prompt shows.
        Assert.True(Prompt());
        Play.Do("click GuiManager.ButtonNewVersionYes", "wait 1");
        // Yes opens an app store address and closes the prompt.
        Assert.StartsWith("https://play.google.com/store/apps/details?id=", Application.lastOpenedUrl);
        Assert.False(PopUp("popUpNewVersion").gameObject.activeSelf);

        // Arriving during play, the prompt waits for the menu.
        Play.Do("click GuiManager.ButtonPlay");
        // NeedNewVersion is called directly while in play; the prompt must stay hidden until the
        // menu.
        Play.Game.NeedNewVersion();
        Play.Do("wait 1");
        Assert.False(PopUp("popUpNewVersion").gameObject.activeSelf);
        Play.Do("click GuiManager.ButtonHome");
        Assert.True(PopUp("popUpNewVersion").gameObject.activeSelf);

        // An offline start, a lower version and no backend folder must each give no prompt within
        // five tries.
        foreach (var (dir, online) in new[] { (Backend(5), false), (Backend(1), true), (null, true) })
        {
            StartAfterTutorial(dir, online);
            Assert.False(Prompt(5));
        }
        // Cleared so later tests start without a backend folder.
        Environment.SetEnvironmentVariable("GAME_PARSE_DIR", null);
    }
}
