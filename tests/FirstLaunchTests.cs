/*
 * Starts fresh and saved games under a chosen system language and checks the picked language, the
 * labels, the coins and the disclaimer, then exercises the CSV reader and the localization manager
 * directly. A save keeps its data only once the tutorial is done; an unfinished or unreadable one
 * restarts from 100 coins in the new system language.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FirstLaunchTests
{
    /// <summary>
    /// The first object with that name, searching inactive children too, so hidden labels can be
    /// read.
    /// </summary>
    static Text Label(string name) => Engine.Objects.First(g => g.name == name).GetComponentInChildren<Text>(true);

    [Fact]
    public void NewSavePicksLanguageAndASecondStartKeepsIt()
    {
        var save = Play.Start(language: "Russian");
        Assert.Equal(100, Play.Game.Coins);
        Assert.True(Engine.Objects.First(g => g.name == "disclaimer").activeInHierarchy);
        // The play label is already in Russian on a new save.
        Assert.Equal("Играть", Label("PlayLabel").text);

        // Picking German relabels at once and leaves the GUI on the menu.
        Play.Do("click GuiManager.ButtonLanguage", "toggle German");
        Assert.Equal("Spielen", Label("PlayLabel").text);
        Assert.Equal(GuiState.Menu, Object.FindObjectOfType<GuiManager>().GetCurrentGuiState());
        var control = Engine.Objects.First(g => g.name == "language").GetComponent<LanguageControl>();
        // The stored colours are Color32, so they are cast to Color before comparing with the
        // label colours.
        Assert.Equal((Color)(Color32)Scene.Get(control, "checkColor"), Label("German").color);
        Assert.Equal((Color)(Color32)Scene.Get(control, "uncheckColor"), Label("Russian").color);

        // The tutorial done and coins earned; only losing focus writes them.
        Play.Game.playerData.swipeTutor = false;
        Play.Game.Coins = 250;
        Play.Do("focus off");
        // Restarting with English as system language keeps the saved German choice and the 250
        // coins.
        Play.Start(save, "English");
        Assert.Equal(250, Play.Game.Coins);
        Assert.Equal("Spielen", Label("PlayLabel").text);
        Assert.False(Engine.Objects.First(g => g.name == "disclaimer").activeInHierarchy);
    }

    [Fact]
    public void UnfinishedTutorialOrUnreadableSaveStartsFromDefaults()
    {
        var save = Play.Start(language: "German");
        Play.Game.Coins = 500;
        Play.Do("focus off");
        // The tutorial flag was never cleared, so the restart drops the 500 coins and takes
        // English from the system.
        Play.Start(save, "English");
        Assert.Equal(100, Play.Game.Coins);
        Assert.Equal("Play", Label("PlayLabel").text);
        // The defaults are written back over the save, holding 100 coins.
        Assert.True(new DataManager().TryLoad(Path.Combine(save, "playerData"), out PlayerData written));
        Assert.Equal(100, written.coins);

        // 300 bytes that are not a valid save; the start must still come up with defaults, here in
        // Russian.
        File.WriteAllBytes(Path.Combine(save, "playerData.save"), Enumerable.Range(0, 300).Select(i => (byte)(i * 37)).ToArray());
        Play.Start(save, "Russian");
        Assert.Equal(100, Play.Game.Coins);
        Assert.Equal("Играть", Label("PlayLabel").text);
    }

    [Fact]
    public void UnlistedSystemLanguageFallsBackToEnglish()
    {
        Play.Start(language: "Finnish");
        Assert.Equal("English", Play.Game.playerData.language);
        Assert.Equal("Play", Label("PlayLabel").text);
    }

    [Fact]
    public void CsvReaderKeepsQuotedCommasQuotesAndLinesAndDropsCarriageReturns()
    {
        // A header, a field with a comma and doubled quotes, a quoted field spanning a CRLF, and a
        // quoted last row; every row ends in CRLF except the last.
        const string csv = "KEY,English\r\nhi,\"Hello, \"\"friend\"\"\"\r\nlines,\"one\r\ntwo\"\r\nlast,\"end\"";
        var rows = new List<string>();
        fgCSVReader.LoadFromString(csv, (i, line) => rows.Add(i + ":" + string.Join("|", line)));
        // The embedded CRLF becomes a bare newline, doubled quotes become one, and rows are
        // numbered from 0 including the header.
        Assert.Equal(new[] { "0:KEY|English", "1:hi|Hello, \"friend\"", "2:lines|one\ntwo", "3:last|end" }, rows);

        var file = Path.GetTempFileName();
        File.WriteAllText(file, csv);
        var fromFile = new List<string>();
        // Reading from a file must give the same rows as reading the string.
        fgCSVReader.LoadFromFile(file, (i, line) => fromFile.Add(i + ":" + string.Join("|", line)));
        Assert.Equal(rows, fromFile);
    }

    [Fact]
    public void CsvLanguageSwitchesFieldsAndMissingKeysShowTheKey()
    {
        Play.Start();
        var manager = LocalizationManager.Instance;
        // The table holds only the play key, so other labels fall back to their keys.
        LocalizationManager.LoadFromCSV(new TextAsset("KEY,English,German\nplay,Go,Los\n"));
        Play.Game.SetLanguage("German");
        Assert.Equal("Los", Label("PlayLabel").text);
        Assert.Equal("weapons", Label("WeaponsLabel").text);
        Assert.Equal("no_such_key", manager.GetTextByKey("no_such_key"));
        Assert.Same(Scene.Get(manager, "standartFont"), Label("PlayLabel").font);

        // Japanese moves the labels to the additional font.
        manager.SetLanguage("Japanese");
        Assert.Same(Scene.Get(manager, "additionalFont"), Label("PlayLabel").font);
    }
}
