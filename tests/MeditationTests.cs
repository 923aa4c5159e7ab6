/*
 * Plays the Meditation tutorial mode and checks the first run, prices and points, smiles, the
 * golden rush, the timed streak payment and the order of the tutorial hints. The helpers reach
 * private fields of GuiManager and GameManager through Scene.Get and set a non-public GameManager
 * property by reflection. TakeSmile clears the smile image after reading it, so each call reports
 * only what was shown since the one before. Each test calls Play.FirstRun after starting, which
 * takes it past the disclaimer into the mode.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MeditationTests
{
    static GuiManager Gui => Object.FindObjectOfType<GuiManager>();
    static object Field(string name) => Scene.Get(Play.Game, name);
    static string Label(string name) => ((Text)Scene.Get(Gui, name)).text;
    /// <summary>
    /// GetProperty returns null for an unknown name, so a misspelt property fails with a null
    /// reference.
    /// </summary>
    static void Prop(string name, int value) =>
        typeof(GameManager).GetProperty(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Play.Game, value);
    /// <summary>
    /// Only layer 0 of the tutorAnim animator is checked.
    /// </summary>
    static bool Hint(string name) => ((Animator)Scene.Get(Gui, "tutorAnim")).GetCurrentAnimatorStateInfo(0).IsName(name);

    /// <summary>A throw that lands on the stump at once: the thrust's point, no turns.</summary>
    static void Land() => Play.Do(Play.Throw, "hit Stump blade");

    /// <summary>The kind of smile shown since the last call, or null.</summary>
    static string TakeSmile()
    {
        var image = (Image)Scene.Get(Gui, "smileImage");
        // The kind is the first of the three sprite arrays that holds the shown sprite; a sprite
        // found in none of them gives null.
        var kind = new[] { "goodSmiles", "badSmiles", "veryBadSmiles" }.FirstOrDefault(k => ((Sprite[])Field(k)).Contains(image.sprite));
        image.sprite = null;
        return kind;
    }

    [Fact]
    public void ARunFromTheDisclaimerToTheMenu()
    {
        Play.Start();
        Play.FirstRun();
        // The full tutorial is shown on the first run until its End is clicked, and then hint
        // full1 plays.
        var fullTutor = ((Transform)Scene.Get(Gui, "fullTutor")).gameObject;
        Assert.True(fullTutor.activeSelf);
        Play.Do("click FullTutorSoundReciever.End");
        Assert.False(fullTutor.activeSelf);
        Assert.True(Hint("full1"));

        Play.Do(Play.Throw, "wait 1.5", "hit Stump blade");
        // A landing 1.5 s after the throw scores 3, and it is paid 3.5 s later: 100 + 3 = 103.
        Assert.Equal(3, Play.Game.CurrentNumberStat);
        Play.Do("wait 3.5");
        Assert.Equal(103, Play.Game.Coins);

        // Hitting the ground ends the run, and play resumes 0.6 s later.
        Play.Do(Play.Throw, "wait 0.5", "hit Ground blade");
        Assert.Equal(GameState.GameOver, Play.Game.gameState);
        Play.Do("wait 0.6");
        Assert.Equal(GameState.GamePlay, Play.Game.gameState);
        // A throw that hits nothing ends the run some time between 4.9 and 5.1 s after the swipe.
        Play.Do(Play.Throw, "wait 4.9");
        Assert.Equal(GameState.GamePlay, Play.Game.gameState);
        Play.Do("wait 0.2");
        Assert.Equal(GameState.GameOver, Play.Game.gameState);

        Play.Do("wait 0.6", "click GuiManager.ButtonSwitchMode true");
        Assert.Equal("Meditation", Label("prevModeButtonText"));
        Assert.Equal("Trees", Label("nextModeButtonText"));
        Assert.Equal("total", Label("bestText"));
        Play.Do("click GuiManager.ButtonHome");
        Assert.Equal(GuiState.Menu, Gui.GetCurrentGuiState());
        Play.Do("click GuiManager.ButtonPlay");
        // Returning to play from the menu must not bring the full tutorial back.
        Assert.False(fullTutor.activeSelf);
    }

    [Fact]
    public void APendingPriceIsPaidBeforeANewOneAndZeroPointsAreNotShown()
    {
        Play.Start();
        Play.FirstRun();
        // Setting Price a second time first pays the pending 5, which gives 105; two SetPricing
        // calls then pay the 7 only once, which gives 112.
        Prop("Price", 5);
        Prop("Price", 7);
        Assert.Equal(105, Play.Game.Coins);
        Play.Game.SetPricing();
        Play.Game.SetPricing();
        Assert.Equal(112, Play.Game.Coins);

        // The label shows +4 at once; SetPoints moves the 4 into the score and zeroes points, and
        // the label keeps +4 instead of showing the zero.
        Prop("Points", 4);
        Assert.Equal("+4", Label("pointsText"));
        Play.Game.SetPoints();
        Assert.Equal(4, Play.Game.CurrentNumberStat);
        Assert.Equal(0, Field("points"));
        Assert.Equal("+4", Label("pointsText"));
    }

    [Fact]
    public void SmilesFollowTheStreakAndTheScore()
    {
        Play.Start();
        Play.FirstRun();
        var gm = Play.Game;
        string Smile(int score) { gm.CurrentNumberStat = score; gm.SetSmile(); return TakeSmile(); }
        // While buyNewKnifeTutor is set, SetSmile(true) shows nothing; once it is cleared, a good
        // smile shows.
        gm.SetSmile(true);
        Assert.Null(TakeSmile());
        gm.playerData.buyNewKnifeTutor = false;
        gm.SetSmile(true);
        Assert.Equal("goodSmiles", TakeSmile());
        // During play a score of 7 gives no smile, while 20 gives a good one.
        Assert.Null(Smile(7));
        Assert.Equal("goodSmiles", Smile(20));

        // At game over in this mode, 31 gives nothing, but with seven combo bars a score of 0 is
        // bad.
        gm.gameState = GameState.GameOver;
        Assert.Null(Smile(31));
        Prop("ComboBars", 7);
        Assert.Equal("badSmiles", Smile(0));
        // After one tap on next, a game over with 31 is very bad and with 11 is bad.
        Play.Do("click GuiManager.ButtonSwitchMode true");
        gm.gameState = GameState.GameOver;
        Assert.Equal("veryBadSmiles", Smile(31));
        Assert.Equal("badSmiles", Smile(11));
    }

    [Fact]
    public void TheFifthGameOverInARowIsBadTheTenthVeryBadAndALandingThenGood()
    {
        Play.Start();
        Play.FirstRun();
        Play.Game.playerData.buyNewKnifeTutor = false;
        // Select is lazy: the ten throws only run when ToArray enumerates it in the next line.
        var kinds = Enumerable.Range(1, 10).Select(_ => { Play.Do(Play.Throw, "hit Ground blade", "wait 0.6"); return TakeSmile(); });
        Assert.Equal(new[] { null, null, null, null, "badSmiles", null, null, null, null, "veryBadSmiles" }, kinds.ToArray());
        Land();
        Assert.Equal("goodSmiles", TakeSmile());
        // A landing shows a good smile and resets the private game-over count to 0.
        Assert.Equal(0, Field("smileGameOverCount"));
    }

    [Fact]
    public void EightLandingsBringTheGoldenRushThatDrainsABarASecond()
    {
        Play.Start();
        Play.FirstRun();
        var knife = Play.Game.GetCurrentKnifeControl();
        var bars = (Transform)Scene.Get(Field("zenComboCounterBarControl"), "barsParent");
        // Lit counts the active children of the combo bar's barsParent.
        int Lit() => bars.Cast<Transform>().Count(b => b.gameObject.activeSelf);
        // Seven landings light seven bars without the rush; the eighth starts it.
        for (int i = 0; i < 7; i++) Land();
        Assert.Equal(7, Lit());
        Assert.False(Play.Game.InZenCombo());
        Land();
        Assert.True(Play.Game.InZenCombo());
        // In the rush the knife uses the gold material, its sixth child is shown and the rush
        // theme is playing.
        Assert.Same(Field("goldMaterial"), knife.GetComponent<Renderer>().material);
        Assert.True(knife.transform.GetChild(5).gameObject.activeSelf);
        Assert.NotNull(Scene.Get(Object.FindObjectOfType<SoundController>(), "goldenRushThemeLink"));
        // One more landing brings the score to 10 with the bars staying at 8.
        Land();
        Assert.Equal(10, Play.Game.CurrentNumberStat);
        Assert.Equal(8, Lit());

        // The bars drain one a second: 7 after 1 s, none after 8 s, and then the rush ends, the
        // ratio goes back to 1 and the knife returns to its standard look.
        Play.Do("wait 1");
        Assert.Equal(7, Lit());
        Play.Do("wait 7");
        Assert.Equal(0, Lit());
        Assert.False(Play.Game.InZenCombo());
        Assert.Equal(1, Field("comboRatio"));
        Assert.Same(Field("standartMaterial"), knife.GetComponent<Renderer>().material);
        Assert.False(knife.transform.GetChild(5).gameObject.activeSelf);
    }

    [Fact]
    public void TheStreakIsPaidThreeSecondsAfterALandingUnlessANewSwipeComes()
    {
        Play.Start();
        Play.FirstRun();
        // Two landings of 3 each make 6, and the second throw comes within the 3 s after the first
        // landing, so the first is not paid on its own; 2.9 s after the second, nothing is paid
        // yet.
        Play.Do(Play.Throw, "wait 1.5", "hit Stump blade", "wait 2.5", Play.Throw, "wait 1.5", "hit Stump blade", "wait 2.9");
        Assert.Equal(6, Play.Game.CurrentNumberStat);
        Assert.Equal(100, Play.Game.Coins);
        // At 3.1 s the 6 is paid (100 + 6), stored as the best thrust, and the score resets.
        Play.Do("wait 0.2");
        Assert.Equal(106, Play.Game.Coins);
        Assert.Equal(6, Play.Game.playerData.meditationMaxThrust);
        Assert.Equal(0, Play.Game.CurrentNumberStat);
    }

    [Fact]
    public void TheTutorialHintsComeInTheirOrder()
    {
        Play.Start();
        Play.FirstRun();
        Play.Do("click FullTutorSoundReciever.End");
        Land();
        Assert.True(Hint("full2"));
        Land();
        // A second landing does not move the hint on; full3 only comes after a game over.
        Assert.False(Hint("full3"));
        Play.Do(Play.Throw, "hit Ground blade", "wait 0.6");
        Assert.True(Hint("full3"));
        // The weapons screen, two weapon toggles and closing the screen move the hints from full4
        // to full6 in turn.
        Play.Do("click GuiManager.ButtonWeapons");
        Assert.True(Hint("full4"));
        Play.Do("toggle Weapon4");
        Assert.True(Hint("full5"));
        Play.Do("toggle Weapon5");
        Assert.True(Hint("full5.5"));
        Play.Do("click GuiManager.ButtonCloseWeapons true");
        Assert.True(Hint("full6"));
        Land();
        Land();
        // The next-tap hint comes on the third landing after full6 and not before, and it clears
        // nextTapTutor.
        Assert.False(Hint("nextTap"));
        Land();
        Assert.True(Hint("nextTap"));
        Assert.False(Play.Game.playerData.nextTapTutor);
    }
}
