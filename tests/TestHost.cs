// Test helper: a fresh engine, the start's scenes registered, and a fresh save folder for each test.
using System;
using System.IO;
using UnityEngine;

public static class TestHost
{
    public static string Fresh()
    {
        string dir = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Environment.SetEnvironmentVariable("GAME_DATA", dir);
        EngineHost.Reset();
        Scenes.RegisterAll();
        PlayerData.current = null;
        BattleSetting.current = null;
        BattleSceneControl.pickedRobo = 0;
        LocalizationText.SetLanguage("EN");
        return dir;
    }
}
