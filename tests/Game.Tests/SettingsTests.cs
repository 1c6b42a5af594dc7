using System.IO;
using SimpleJSON;
using UnityEngine;
using Xunit;

// The settings dialog (SETTING from the world map): sound, music, notifications, the language and the credits,
// and what the save keeps of them for the next start.
public class SettingsTests
{
    static JSONNode Saved()
    {
        return JSON.Parse(StringCipher.Instance.Decrypt(PlayerPrefs.GetString("com.mibetor.puzzle")));
    }

    [Fact]
    public void TheSettingsTurnSoundMusicAndNotificationsOffSwitchToVietnameseAndOpenTheCreditsAndTheNextStartKeepsThem()
    {
        SceneOptions options = GameScene.ReturningPlayer();   // Boot fills in its data folder; the next start reuses both
        GameScene.BootToWorldMap(options);
        GameScene.Tap("btn1_setting");
        Assert.True(Engine.FramesUntil(() => Engine.Find("dialog_setting(Clone)/btn4_sound") != null, 100), "no settings dialog");
        Assert.Equal("Settings", GameScene.Text("dialog_setting(Clone)/txt_154_setting"));

        GameScene.Tap("btn4_sound");
        GameScene.Tap("btn4_music");
        GameScene.Tap("btn4_notification");
        Assert.True(cSoundController.Instance.isStopSFX);
        Assert.True(cSoundController.Instance.isPauseBGMusic);
        Assert.False(cDataManager.Instance._notification);

        // Vietnamese: the dialog's title and buttons reload, the English button replaces the Vietnamese one
        GameScene.Tap("btn1_vietnam");
        Assert.Equal("Cài đặt", GameScene.Text("dialog_setting(Clone)/txt_154_setting"));
        Assert.Equal("Đóng", GameScene.Text("dialog_setting(Clone)/btn1_close/txt_close"));
        Assert.Equal("Giới thiệu", GameScene.Text("dialog_setting(Clone)/btn1_info/txt_info"));
        Assert.NotNull(Engine.Find("dialog_setting(Clone)/btn1_english"));
        Assert.Null(Engine.Find("dialog_setting(Clone)/btn1_vietnam"));

        // the credits and their mail link
        GameScene.Tap("btn1_info");
        Assert.True(Engine.FramesUntil(() => Engine.Find("dialog_credit(Clone)/btn1_email") != null, 100), "no credits");
        StringWriter log = new StringWriter();
        Engine.Log = log;
        GameScene.Tap("btn1_email");
        Assert.Contains("Application.OpenURL: mailto:support@mibetor.example?subject=Rune%20Mania%20Support", log.ToString());

        Engine.Quit();
        JSONNode saved = Saved();
        Assert.False(saved["sfx"].AsBool);
        Assert.False(saved["music"].AsBool);
        Assert.False(saved["notification"].AsBool);
        Assert.Equal((int)LANGUAGE.VIETNAM, saved["language"].AsInt);

        // the next start: the map in Vietnamese, sound and music still off
        GameScene.BootToWorldMap(options);
        Assert.Equal("Cài đặt", GameScene.Text("btn1_setting/txt_setting"));
        Assert.Equal("Sách kỹ năng", GameScene.Text("btn1_skill_book/txt_skill_book"));
        Assert.True(cSoundController.Instance.isStopSFX);
        Assert.True(cSoundController.Instance.isPauseBGMusic);
        Assert.Empty(Engine.Exceptions);
    }
}
