using System;
using System.IO;
using UnityEngine;
using Xunit;

// The game keeps static singletons, so the tests that boot the scene run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Boots the main scene the way the Player does, with its own PlayerPrefs file, data folder and game server.
public static class GameScene
{
    static GameServer.Server s_Server;

    public static void Boot(SceneOptions options = null)
    {
        options = options ?? new SceneOptions();
        string folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        options.PlayerPrefsPath = options.PlayerPrefsPath ?? Path.Combine(folder, "prefs.json");
        options.PersistentDataPath = options.PersistentDataPath ?? Path.Combine(folder, "data");
        if (s_Server != null) s_Server.Stop();
        s_Server = new GameServer.Server("admin");
        s_Server.Start(new[] { 1099, 1088 });
        Engine.Log = null;
        MainScene.Build(options);
    }

    // Boots and runs frames until the splash screen's buttons are up.
    public static void BootToSplash(SceneOptions options = null)
    {
        Boot(options);
        Assert.True(Engine.FramesUntil(() => Engine.Find("gui_splash(Clone)/btn1_playnow") != null, 200), "no splash screen");
    }
}
