using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game through the host's scene and types the host's commands, as a player would.</summary>
static class Play
{
    public static GameManager Game => UnityEngine.Object.FindObjectOfType<GameManager>();

    /// <summary>Starts on the save folder (a new one if null) with the given settings; returns the folder.</summary>
    public static string Start(string save = null, string language = "English", bool online = true)
    {
        save ??= Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("GAME_SAVE_DIR", save);
        Environment.SetEnvironmentVariable("GAME_LANGUAGE", language);
        Environment.SetEnvironmentVariable("GAME_ONLINE", online ? "1" : "0");
        Scene.Build();
        Engine.Run(0.5f);
        return save;
    }

    public static void Do(params string[] commands)
    {
        foreach (var command in commands) Host.Execute(command);
    }

    /// <summary>From the disclaimer into the first run of the tutorial mode.</summary>
    public static void FirstRun() => Do("click GuiManager.ButtonSetDisclaimer false");

    /// <summary>An upward swipe from the lower middle of the screen.</summary>
    public const string Throw = "swipe 540 500 560 1400";
}
