using UnityEngine;
using Xunit;

// Left here for another helper to move.
public class EngineTests
{
    static string Text(string path)
    {
        GameObject go = Engine.Find(path);
        Assert.True(go != null, "no " + path);
        return go.GetComponent<TextMesh>().text;
    }

    [Fact]
    public void TheOutOfMovesCountdownTicksOncePerSecondOfFrames()
    {
        GameScene.BootToSplash();
        Assert.True(cDialogController.Instance.f_ShowDialog(DIALOG_TYPE.OUT_OF_MOVE));
        Engine.Frames(2);
        Assert.Equal("10", Text("dialog_more_move(Clone)/txt_137_time_count"));

        // 30 frames a second: just under a second keeps 10, a second later it is 9, three more make 6
        Engine.Frames(25);
        Assert.Equal("10", Text("dialog_more_move(Clone)/txt_137_time_count"));
        Engine.Frames(10);
        Assert.Equal("9", Text("dialog_more_move(Clone)/txt_137_time_count"));
        Engine.Frames(90);
        Assert.Equal("6", Text("dialog_more_move(Clone)/txt_137_time_count"));
    }
}
