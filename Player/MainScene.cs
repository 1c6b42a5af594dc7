// The start's scene setup: creates what the game's main scene (and its tool scenes) held, with the
// inspector fields the code reads. The Player and the tests call it, so both run the game as one whole.
using System;
using System.IO;
using UnityEngine;

public class SceneOptions
{
    public string Scene = "main";                 // main | admin | mapeditor | datagen
    public string ServerDomain = "127.0.0.1";     // cGlobalSettings.m_ServerDomain; never the fixed IP in the code
    public string PlayerPrefsPath;
    public string PersistentDataPath;
    public string FacebookUser;                   // "id:name[:token]", the local user a Facebook login signs in
}

public static class MainScene
{
    // Frames run after a tap or a key, enough for a button's click clip to end and deliver the click.
    public const int ClickFrames = 15;

    public static void Build(SceneOptions o)
    {
        if (o.PlayerPrefsPath != null) Engine.PlayerPrefsPath = o.PlayerPrefsPath;
        if (o.PersistentDataPath != null) Engine.PersistentDataPath = o.PersistentDataPath;
        Engine.Reset();
        Engine.WaitForRequests = true;   // each frame waits for the requests of the frames before, so a run repeats
        WWW.HostMap.Clear();
        // The fixed web hosts the game downloads from (avatars, cross-promote) go to the game server it is given.
        foreach (string host in new[] { "graph.facebook.com", "files.example" })
            WWW.HostMap[host] = "http://" + o.ServerDomain + ":1099";
        FB.Reset();   // a new start has no Facebook session
        string[] fb = (o.FacebookUser ?? "").Split(':');
        FB.LocalUserId = fb[0].Length > 0 ? fb[0] : null;
        FB.LocalUserName = fb.Length > 1 ? fb[1] : null;
        FB.LocalAccessToken = fb.Length > 2 ? fb[2] : (fb[0].Length > 0 ? "token-" + fb[0] : null);

        GameObject camera = new GameObject("Main Camera", typeof(Camera));
        camera.tag = "MainCamera";

        cGlobalSettings settings = Add<cGlobalSettings>();
        settings.m_ServerDomain = o.ServerDomain;
        settings.m_Cheat = false;   // a release scene: the purchase checks stay in force
        settings.m_BattleSettingsJSON = new[] { Data("battle_1.json"), Data("battle_2.json"), Data("battle_3.json") };

        cResourceController resources = Add<cResourceController>();
        resources.m_TextureFilePathData = Data("texture_paths.txt");
        resources.m_SpriteDefineFilePathData = Data("sprite_paths.txt");
        resources.m_AnimatorControllerFilePathData = Data("animator_controller_paths.txt");
        resources.m_PrefabFilePathData = Data("prefabs_paths.txt");
        resources.m_ParticleFilePathData = Data("particle_paths.txt");

        switch (o.Scene)
        {
            case "admin":
                cServerSettings admin = Add<cServerSettings>();
                admin.m_NormalMapSettingText = Data("normal_map_setting.txt");
                // The checked-out file cServerSettings writes, as in the editor, where a changed file is reimported.
                admin.m_ElementMapSettingText = Data("ServerSettings/element_map_settings.txt");
                return;
            case "mapeditor": Add<cMapGenerator>(); return;
            case "datagen": Add<cDataGenerator>(); return;
            case "main": break;
            default: throw new ArgumentException("unknown scene " + o.Scene);
        }

        GoogleAnalyticsV3 analytics = Add<GoogleAnalyticsV3>();
        cDataManager data = Add<cDataManager>();
        data.m_UserSkillData = Data("user_skills.txt");
        data.m_NormalMapSettingData = Data("normal_map_setting.txt");
        Add<cLanguageController>().m_LanguageText = Data("language.json");
        Add<GS_SplashScreen>().googleAnalytics = analytics;
        Add<GS_WorldMap>().googleAnalytics = analytics;
        Add<GS_GamePlay>().googleAnalytics = analytics;
        Add<cDialogController>().googleAnalytics = analytics;
        Add<cTutorialController>().googleAnalytics = analytics;
        cCrossPromote promote = Add<cCrossPromote>();
        promote.m_GuiStyle = new GUIStyle();
        promote.m_CloseButton = new Texture2D(2, 2);
        Add<cSoundController>();
        Add<cEffectController>();
        Add<cNetworkController>();
        Add<cServerConnector>();
        Add<cAssetBundleController>();
        Add<cMain>();
    }

    // A drag on the board from the cell (COL, ROW) one gem toward DIR, then the frames that handle it.
    public static void Swap(int column, int row, string direction)
    {
        Drag(column, row, direction);
        Engine.Frames(ClickFrames);
    }

    // The drag of Swap, through the mouse input GS_GamePlay reads: button down, a frame, the move, a frame, and
    // the button up queued for the next frame.
    public static void Drag(int column, int row, string direction)
    {
        Vector2i center = cPositionController.Instance.f_ConvertLocationToCenterPosition(new Vector2i(column, row));
        Vector2i gem = cGlobalSettings.Instance._GemSize;
        Vector2 from = new Vector2(center.x, Screen.height - center.y);
        Vector2 to = from;
        switch (direction)
        {
            case "up": to.y += gem.height; break;
            case "down": to.y -= gem.height; break;
            case "left": to.x -= gem.width; break;
            case "right": to.x += gem.width; break;
            default: throw new ArgumentException("direction is up, down, left or right");
        }
        Engine.MouseDown(0, from);
        Engine.Frame();
        Engine.MouseMove(to);
        Engine.Frame();
        Engine.MouseUp(0, to);
    }

    static T Add<T>() where T : Component
    {
        return new GameObject(typeof(T).Name).AddComponent<T>();
    }

    static TextAsset Data(string file)
    {
        return TextAsset.FromFile(Path.Combine(Engine.AssetsPath, "Data", file));
    }
}
