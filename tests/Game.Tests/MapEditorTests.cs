using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The map editor (cMapGenerator, `--scene mapeditor`): pick an item from the palette, paint board cells,
// save the map as a PNG under Resources/maps and load it back in a new editor.
public class MapEditorTests
{
    static cMapGenerator Editor { get { return (cMapGenerator)UnityEngine.Object.FindObjectOfType(typeof(cMapGenerator)); } }

    // A click at the centre of a cell of the editor's grid whose top-left corner is at (left, top) in pixels from
    // the screen's top left, as the Player's `click` gives it.
    static void Click(int left, int top, int column, int row)
    {
        Vector2i gem = cGlobalSettings.Instance._GemSize;
        Vector2 point = new Vector2(left + gem.width * column + gem.width / 2, Screen.height - (top + gem.height * row + gem.height / 2));
        Engine.MouseDown(0, point);
        Engine.Frame();
        Engine.MouseUp(0, point);
        Engine.Frames(2);
    }

    static void Board(int column, int row) { Click(20, 20, column, row); }

    // The palette lies 1.5 gems below the 8x8 board, 8 items a row.
    static void Palette(int id)
    {
        Vector2i gem = cGlobalSettings.Instance._GemSize;
        Click(20, 20 + gem.height * 8 + gem.height * 3 / 2, id % 8, id / 8);
    }

    // A project of its own: the views shared, but a maps folder of its own for the editor to write.
    static string CopyProject()
    {
        string real = Engine.AssetsPath;
        string assets = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"), "Assets");
        Directory.CreateDirectory(Path.Combine(assets, "Resources", "maps"));
        Directory.CreateSymbolicLink(Path.Combine(assets, "Data"), Path.Combine(real, "Data"));
        foreach (string entry in Directory.GetFileSystemEntries(Path.Combine(real, "Resources")).Where(e => Path.GetFileName(e) != "maps"))
            File.CreateSymbolicLink(Path.Combine(assets, "Resources", Path.GetFileName(entry)), entry);
        return assets;
    }

    static void BootEditor()
    {
        GameScene.Boot(new SceneOptions { Scene = "mapeditor" });
        Engine.Frames(3);
    }

    // The map's file name typed, then BUTTON ("Save" or "Load"), which reports "BUTTON Done!".
    static void MapFile(string button)
    {
        Engine.GuiType("#0", "test_map.png");
        Engine.Frames(2);
        Engine.GuiClick(button);
        Engine.Frames(2);
        Assert.Contains(button + " Done!", Engine.DescribeScene());
    }

    [Fact]
    public void PaintedCellsAreSavedAsAMapImageAndLoadBackIntoANewEditor()
    {
        string assets = CopyProject();
        Engine.AssetsPath = assets;
        try
        {
            BootEditor();
            Palette(16);     // stone
            Board(3, 2);
            Palette(1);      // space
            Board(0, 7);
            Assert.Equal(MAP_ITEM_TYPE.STONE, Editor.m_PieceArray[3, 2]);
            MapFile("Save");
            Assert.True(File.Exists(Path.Combine(assets, "Resources", "maps", "test_map.png")));

            // a new editor: empty until the map is loaded
            BootEditor();
            Assert.Equal(MAP_ITEM_TYPE.NONE, Editor.m_PieceArray[3, 2]);
            MapFile("Load");
            Assert.Equal(MAP_ITEM_TYPE.STONE, Editor.m_PieceArray[3, 2]);
            Assert.Equal(MAP_ITEM_TYPE.SPACE, Editor.m_PieceArray[0, 7]);
            Assert.Equal(MAP_ITEM_TYPE.NONE, Editor.m_PieceArray[4, 2]);
            Assert.Empty(Engine.Exceptions);
        }
        finally
        {
            Engine.AssetsPath = null;
        }
    }
}
