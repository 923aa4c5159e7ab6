/*
 * Checks sounds, world props and two UI widgets in a live scene. SoundManager.lastPlayed is the
 * record of the last sound key played, and Looping checks whether any audio source is playing a
 * named clip on loop. Some tests set private fields through Scene.Set, or through reflection for
 * the static sound list, to set up exact values and then assert on computed results.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class SoundsAndWorldTests
{
    static AudioSource[] Sources => UnityEngine.Object.FindObjectsOfType<AudioSource>();
    static bool Looping(string clip) => Sources.Any(s => s.loop && s.isPlaying && s.clip.name == clip);
    static T Get<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    [Fact]
    public void PlayingSoundsAndTheCaterpillarsWalk()
    {
        Play.Start();
        Play.FirstRun();
        Assert.True(Looping("ambienceZen"));
        Play.Do(Play.Throw);
        Assert.Equal("lightUp", SoundManager.lastPlayed);
        Play.Do("wait 1.5", "hit Stump blade");
        Assert.Equal("lightHit", SoundManager.lastPlayed);
        Play.Do(Play.Throw, "wait 1.5", "hit Stump handle");
        Assert.Equal("lightFail", SoundManager.lastPlayed);
        // The blade hitting grass plays its own fail sound, and the ambience changes from
        // ambienceZen to ambienceSeq.
        Play.Do("click GuiManager.ButtonSwitchMode true", "click GuiManager.ButtonSwitchMode true", Play.Throw, "wait 0.5", "hit Grass blade");
        Assert.Equal("lightFailGrass", SoundManager.lastPlayed);
        Assert.True(Looping("ambienceSeq") && !Looping("ambienceZen"));

        var caterpillar = Get<CaterpillarMove>().transform;
        Play.Do("click CaterpillarMove.Move", "wait 1", "click CaterpillarMove.Stop", "wait 1");
        // A bit over 5 units walked in about one second of moving.
        Assert.InRange(caterpillar.localPosition.x, 5f, 5.3f);
        Play.Do("click CaterpillarMove.Move", "wait 2");
        // Two more seconds of moving ends exactly at x = 10, so the walk stops there instead of
        // going past it.
        Assert.Equal(new Vector3(10, 0, 0), caterpillar.localPosition);

        Play.Do("click GuiManager.ButtonHome", "wait 0.5");
        Assert.False(Looping("ambienceSeq"));
    }

    [Fact]
    public void BeesFallOnceAndReArmOnlyAfterThirtySeconds()
    {
        Play.Start();
        Play.FirstRun();
        Play.Do("click GuiManager.ButtonSwitchMode true", "click GuiManager.ButtonSwitchMode true", "hit Bees blade", "wait 0.2");
        var box = Get<BeesControl>().GetComponent<BoxCollider>();
        Assert.False(box.enabled);
        // Hitting the bees disables their collider and stamps the fall time.
        Assert.True(DateTime.Now - Play.Game.playerData.lastBeesFalling < TimeSpan.FromSeconds(5));
        SoundManager.lastPlayed = null;
        Play.Do("hit Bees handle");
        // With the collider off, a second hit makes no sound.
        Assert.Null(SoundManager.lastPlayed);
        // Leaving the level and coming back within 30 s keeps them down.
        Play.Do("click GuiManager.ButtonSwitchMode true", "click GuiManager.ButtonSwitchMode false");
        Assert.False(box.enabled);
        // Backdating the fall by 31 s passes the 30 s limit, so the next level load enables the
        // collider again.
        Play.Game.playerData.lastBeesFalling = DateTime.Now.AddSeconds(-31);
        Play.Do("click GuiManager.ButtonSwitchMode true", "click GuiManager.ButtonSwitchMode false");
        Assert.True(box.enabled);
        Play.Do("wait 0.2", "hit Bees blade");
        Assert.Equal("beesFall", SoundManager.lastPlayed);
    }

    [Fact]
    public void TrottleCyclicVariantsAndStopOfALoopedHandle()
    {
        Play.Start();
        // soundList is a private static field, so it is read through reflection to get at the
        // variant index.
        var list = (SoundList)typeof(SoundManager).GetField("soundList", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        var turn = list.clips.First(c => c.key == "pointsTurn").options;
        // Twice in a frame is once within the trottle; the variants then go round in order.
        SoundManager.Play("pointsTurn");
        SoundManager.Play("pointsTurn");
        // The second call in the same frame is throttled away, so the index stays at 0.
        Assert.Equal(0, turn.lastIndex);
        // Each play 0.1 s later moves to the next variant, and after 2 the index wraps back to 0.
        foreach (var index in new[] { 1, 2, 0 })
        {
            Play.Do("wait 0.1");
            SoundManager.Play("pointsTurn");
            Assert.Equal(index, turn.lastIndex);
        }

        Play.Do("click TutorSoundReciever.ButtonWave");
        Assert.True(Looping("tutorButtonWave"));
        Play.Do("click TutorSoundReciever.StopButtonWave");
        Assert.False(Looping("tutorButtonWave"));
        // A faded stop ends the loop after the fade.
        var link = SoundManager.PlayLooped("tutorTheme");
        SoundManager.Stop(link, true);
        Play.Do("wait 0.2");
        // 0.2 s into the fade the loop is still playing, and by 0.6 s it has stopped.
        Assert.True(Looping("tutorTheme"));
        Play.Do("wait 0.4");
        Assert.False(Looping("tutorTheme"));
    }

    [Fact]
    public void ZenComboCarriesIntoTheNextBarAndDrains()
    {
        Play.Start();
        var zen = Get<ZenComboCounterControl>();
        // Each thrust adds 0.4 to bar 1 and 0.2 to bar 2.
        Scene.Set(zen, "iPerThrustBar1", 0.4f);
        Scene.Set(zen, "iPerThrustBar2", 0.2f);
        Scene.Set(zen, "dPerFrameBar2", 1f);
        zen.IncreaseSegment(1);
        zen.IncreaseSegment(1);
        Assert.Equal(1, zen.GetComboRatio());
        // 1.2 on the first bar: it is full and the 0.2 over it counts at the second bar's rate.
        zen.IncreaseSegment(1);
        Assert.Equal(2, zen.GetComboRatio());
        Assert.Equal(1f, ((RectTransform)Scene.Get(zen, "bar1")).localScale.x);
        // The 0.2 left over from bar 1 is worth 0.2 × 0.2 / 0.4 = 0.1 on bar 2.
        Assert.Equal(0.1f, ((RectTransform)Scene.Get(zen, "bar2")).localScale.x, 4);
        // A thrust on the second bar adds that bar's own rate.
        zen.IncreaseSegment(1);
        Assert.Equal(0.3f, ((RectTransform)Scene.Get(zen, "bar2")).localScale.x, 4);
        Play.Do("wait 0.4");
        // The high drain rate empties bar 2 during the wait, so the ratio falls back to 1.
        Assert.Equal(1, zen.GetComboRatio());
    }

    [Fact]
    public void ACoinPaysOnceForOverlappingContacts()
    {
        Play.Start();
        Play.FirstRun();
        Play.Do("click GuiManager.ButtonSwitchMode true", "wait 0.5");
        var coin = Engine.Objects.First(g => g.name == "Coin" && g.activeInHierarchy);
        Scene.Set(Play.Game, "coinsMultiplier", 2);
        Play.Do("hit Coin blade", "wait 0.1");
        SoundManager.lastPlayed = null;
        Play.Do("hit Coin handle");
        // The overlapping handle contact after the blade hit plays nothing.
        Assert.Null(SoundManager.lastPlayed);
        Play.Do("wait 1");
        // 110 from the starting 100 comes from a single payout, not one for each contact.
        Assert.Equal(110, Play.Game.Coins);
        Assert.False(coin.activeSelf);
    }

    [Fact]
    public void TheScrollerPagesByDragAndASnapBackKeepsTheDot()
    {
        Play.Start();
        var scroller = Get<UniversalAutoScroller>();
        var dots = (RectTransform)Scene.Get(scroller, "selectedBarRect");
        var wait = "wait 0.5";
        // Presses at the first x, sends one OnDrag per later x with the delta from the previous
        // point, then ends the drag and waits for the current value of wait, which the test
        // changes later.
        void Drag(params float[] xs)
        {
            var e = new PointerEventData(null) { pressPosition = new Vector2(xs[0], 0), position = new Vector2(xs[0], 0) };
            foreach (var x in xs.Skip(1))
            {
                e.delta = new Vector2(x - e.position.x, 0);
                e.position = new Vector2(x, 0);
                scroller.OnDrag(e);
            }
            scroller.OnEndDrag(e);
            Play.Do(wait);
        }
        bool Selected(int dot) => dots.GetChild(dot).GetComponent<Image>().sprite == (Sprite)Scene.Get(scroller, "selectSprite");

        // A 400-pixel drag to the left pages on and lights the second dot.
        Drag(800, 400);
        Assert.True(Selected(1));
        Drag(400, 800);
        Assert.True(Selected(0));
        // Right to the end and back a little: the first page again, its dot still on.
        Drag(300, 900, 400);
        // Dragging past the end and back a little snaps content to x = 500, the first page.
        Assert.Equal(500, ((RectTransform)Scene.Get(scroller, "contentRect")).anchoredPosition.x);
        Assert.True(Selected(0));
        // Hidden in the middle of a snap and shown again: the next drag still snaps.
        wait = "wait 0.1";
        // The 0.1 s wait leaves the snap unfinished before the scroller is hidden and shown.
        Drag(800, 400);
        scroller.gameObject.SetActive(false);
        scroller.gameObject.SetActive(true);
        wait = "wait 0.5";
        Drag(800, 400);
        Assert.True(Selected(1));
    }
}
