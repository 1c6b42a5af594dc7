using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using UnityEngine;
using Xunit;

// The game keeps static singletons, so the tests that boot the scene run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Boots the main scene the way the Player does, with its own PlayerPrefs file, data folder and game server.
public static class GameScene
{
    static GameServer.Server s_Server;

    // SAMESERVER: keeps the server an earlier boot of the test started, as another start or another phone meets it.
    public static void Boot(SceneOptions options = null, bool sameServer = false)
    {
        options = options ?? new SceneOptions();
        string folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        options.PlayerPrefsPath = options.PlayerPrefsPath ?? Path.Combine(folder, "prefs.json");
        options.PersistentDataPath = options.PersistentDataPath ?? Path.Combine(folder, "data");
        if (!sameServer)
        {
            if (s_Server != null) s_Server.Stop();
            s_Server = new GameServer.Server("admin");
            s_Server.Start(new[] { 1099, 1088 });
        }
        Engine.Log = null;
        MainScene.Build(options);
    }

    // The options of a returning player whose local save is written here as the game keeps it: the tutorial done, sound on,
    // levels 1..WON won with 3 stars and the next one open, these coins, runes and energy (energy below 5 counted
    // back from WAITED, "yyyy_M_d_H_m_s"), and MORE of the save's fields (",\"key\":value"). FB: the local
    // Facebook user a login signs in ("id:name").
    public static SceneOptions ReturningPlayer(int won = 0, int coins = 0, int runes = 0, int energy = 5, string waited = "none", string more = "", string fb = null)
    {
        string folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        string json = "{\"tutorial\":100,\"booster\":\"H0_A0_M0\",\"date_time\":\"" + waited + "\",\"total_coins\":" + coins
            + ",\"total_energy\":" + energy + ",\"total_runes\":" + runes + ",\"opening_level\":" + won
            + ",\"star_list\":\"" + string.Join("_", new string('3', won).ToCharArray()) + (won > 0 ? "_" : "") + "0\",\"music\":true,\"sfx\":true,\"notification\":true" + more + "}";
        string prefs = Path.Combine(folder, "prefs.json");
        File.WriteAllText(prefs, JsonSerializer.Serialize(new Dictionary<string, string> { ["com.mibetor.puzzle"] = StringCipher.Instance.Encrypt(json) }));
        return new SceneOptions { PlayerPrefsPath = prefs, FacebookUser = fb };
    }

    // The test's game server stops answering, as a server that has gone away.
    public static void StopServer() { s_Server.Stop(); }

    // Boots and runs frames until the splash screen's buttons are up.
    public static void BootToSplash(SceneOptions options = null, bool sameServer = false)
    {
        Boot(options, sameServer);
        Assert.True(Engine.FramesUntil(() => Engine.Find("gui_splash(Clone)/btn1_playnow") != null, 200), "no splash screen");
    }

    // Splash, then play now as a guest.
    public static void BootToWorldMap(SceneOptions options = null)
    {
        BootToSplash(options);
        PlayNow();
    }

    // The splash's play now, until the world map has loaded (cMain passes touches on only then).
    public static void PlayNow()
    {
        Tap("gui_splash(Clone)/btn1_playnow");
        Assert.True(Engine.FramesUntil(MapLoaded, 300), "no world map");
    }

    // The level's start dialog and its play button, as a chip on the world map opens it, until the board waits.
    public static void OpenLevel(int level)
    {
        BootToWorldMap();
        OpenChipsTo(level);
        cDataManager.Instance.m_BoosterDataManager.f_ResetStartUpBooster();
        cDataManager.Instance.m_GameplayDataManager.f_SetPlayingLevel_ForNormalGameplay(level);
        cDialogController.Instance.f_ShowDialog_StartGamePlay(level);
        Assert.True(Engine.FramesUntil(() => Engine.Find("btn1_play") != null, 100), "no start dialog");
        Tap("btn1_play");
        Assert.True(Engine.FramesUntil(Idle, 600), "the board never waited for a move");
    }

    // The levels before LEVEL won with a star, as the chip of LEVEL is open only then.
    public static void OpenChipsTo(int level)
    {
        for (int i = 0; i <= level; i++)
            cDataManager.Instance.m_StarManager.f_SetStarAtLevel(i, i < level ? STAR_TYPE.STAR_1 : STAR_TYPE.STAR_0);
    }

    // Neither GS_GamePlay nor cMain shows in public that it waits for the player, so their states are read here.
    static readonly FieldInfo s_State = typeof(GS_GamePlay).GetField("m_GameState", BindingFlags.NonPublic | BindingFlags.Instance);
    static readonly FieldInfo s_Loading = typeof(cMain).GetField("m_LoadingState", BindingFlags.NonPublic | BindingFlags.Instance);
    public static bool MapLoaded() { return cMain.Instance.f_GetGameState() == GAME_STATE.WORLDMAP && s_Loading.GetValue(cMain.Instance).ToString() == "GAMEPLAY"; }
    public static bool Idle() { return s_State.GetValue(GS_GamePlay.Instance).ToString() == "STEP04_USER_DRAG_AND_DROP"; }

    // A tap on the active object NAME (or a path ending parent/NAME), then the frames that deliver the click.
    public static void Tap(string name)
    {
        Assert.True(Engine.Tap(name), "no active " + name);
        Engine.Frames(MainScene.ClickFrames);
    }

    // The text shown by the TextMesh of the object at PATH.
    public static string Text(string path)
    {
        GameObject go = Engine.Find(path);
        Assert.True(go != null, "no " + path);
        return go.GetComponent<TextMesh>().text;
    }

    // Sends one request through cServerConnector and runs frames until its network callback answers.
    public static RESPONSE_TYPE Send(cRequestDataBase request, out object body)
    {
        RESPONSE_TYPE? type = null;
        object reply = null;
        request.m_CallbackFunc_NetworkControl = (r, t, o) => { type = t; reply = o; };
        cServerConnector.Instance.f_AddRequest(request.m_RequestType, request);
        Assert.True(Engine.FramesUntil(() => type != null, 100), "no answer to " + request.m_RequestType);
        body = reply;
        return type.Value;
    }

    public static cRequestDataLogin FacebookLogin(string id, string token)
    {
        return new cRequestDataLogin(false, 0) { m_CredentialType = CREDENTIAL_TYPE.FACEBOOK, m_ID = id, m_Token = token, m_UDID = "udid" };
    }
}
