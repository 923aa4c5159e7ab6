/*
 * Checks that a system language picks its texts and font at start, that the language screen
 * switches both and stores the choice, and that the localisation data has a complete column for
 * each language the game takes from the system.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LanguagesTests
{
    /// <summary>
    /// GetComponentInChildren with true also searches inactive children, so labels under hidden
    /// objects are found.
    /// </summary>
    static Text Label(string name) => Engine.Objects.First(g => g.name == name).GetComponentInChildren<Text>(true);

    [Fact]
    public void ListedSystemLanguagesShowTheirTextsAndTheLanguageScreenSwitchesThem()
    {
        Play.Start(language: "French");
        var manager = LocalizationManager.Instance;
        Assert.Equal("Jouer", Label("PlayLabel").text);
        // French uses the standard font; Japanese below must use the additional one.
        Assert.Same(Scene.Get(manager, "standartFont"), Label("PlayLabel").font);

        Play.Start(language: "Japanese");
        Assert.Equal("プレイ", Label("PlayLabel").text);
        Assert.Same(Scene.Get(LocalizationManager.Instance, "additionalFont"), Label("PlayLabel").font);

        // After the switch to Spanish, the label, the stored language and the font all have to
        // change together.
        Play.Do("click GuiManager.ButtonSetDisclaimer false", "click GuiManager.ButtonHome",
            "click GuiManager.ButtonLanguage", "toggle Spanish");
        Assert.Equal("Jugar", Label("PlayLabel").text);
        Assert.Equal("Spanish", Play.Game.playerData.language);
        Assert.Same(Scene.Get(LocalizationManager.Instance, "standartFont"), Label("PlayLabel").font);
    }

    [Fact]
    public void DataHasAFullColumnForEveryListedLanguage()
    {
        // The languages GameManager.CheckLanguage takes from the system; a missing column shows the keys.
        var listed = new[] { "Czech", "Dutch", "English", "French", "German", "Greek", "Hungarian", "Italian", "Japanese",
            "Korean", "Latvian", "Polish", "Portuguese", "Russian", "Spanish", "Turkish", "Ukrainian",
            "ChineseSimplified", "ChineseTraditional", "Arabic", "Belarusian" };
        Play.Start();
        // The dictionary is keyed by row key, and its "KEY" row holds the column names.
        var data = Resources.Load<LocalizationData>("Localization/LocalizationData")._myDictionary;
        var header = data["KEY"];
        // Every listed language has to be a column name.
        Assert.Empty(listed.Except(header));
        // Every row, the header included, must have as many cells as the header and no empty cell.
        Assert.Equal(data.Count, data.Values.Count(row => row.Length == header.Length && row.All(cell => cell != "")));
        // The language screen has a toggle for each of them.
        Assert.Empty(listed.Except(Engine.Objects.First(g => g.name == "LanguageToggles").GetComponentsInChildren<Toggle>(true).Select(t => t.name)));
    }
}
