/*
 * Builds a throwaway Assets tree in the temp folder, copies the real Data files into it and fills
 * Resources with a map, a view in each of the two view folders, one view outside them, a
 * controller and an atlas definition. It then points the engine at that tree, boots the datagen
 * scene and compares each list written back into Data.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// The resource list generator (cDataGenerator, `--scene datagen`): it scans Resources and writes the name:path
// lists and the sprite list that cResourceController reads.
public class ResourceListTests
{
    /// <summary>
    /// Makes any missing parent folders first, so one call can place a file at a nested path such
    /// as prefabs/640_960.
    /// </summary>
    static void Write(string root, string path, string text)
    {
        string file = Path.Combine(root, path);
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllText(file, text);
    }

    [Fact]
    public void TheGeneratorListsTexturesViewsParticlesControllersAndAtlasSpritesOfTheResourcesFolder()
    {
        string real = Engine.AssetsPath;
        // A new GUID folder for each run keeps runs from reading each other's lists.
        string assets = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"), "Assets");
        // Copying rather than linking leaves the real Data lists untouched when the generator
        // writes its lists here.
        foreach (string f in Directory.GetFiles(Path.Combine(real, "Data")))
            Write(assets, Path.Combine("Data", Path.GetFileName(f)), File.ReadAllText(f));
        string res = Path.Combine(assets, "Resources");
        Write(res, "maps/map_one.png", "");
        Write(res, "prefabs/640_960/gui_one.prefab", "gui_one\n");
        Write(res, "prefabs/particle_1.00/particle_one.prefab", "particle_one\n");
        Write(res, "prefabs/old/gui_old.prefab", "gui_old\n");   // outside both view folders: left out
        Write(res, "controllers/anictrl_one.controller", "");
        // The expected sprite rows trace as a: 200 - (0 + 50) = 150, with the 0.5;0.5 pivot where
        // none is given, and b: 200 - (50 + 50) = 100, with its own 0.25;1 pivot.
        Write(res, "atlas_one_defines.txt", "{\"frames\": {"
            + "\"a.png\": {\"frame\": {\"x\":0,\"y\":0,\"w\":100,\"h\":50}},"
            + "\"b.png\": {\"frame\": {\"x\":100,\"y\":50,\"w\":100,\"h\":50}, \"pivot\": {\"x\":0.25,\"y\":1}}},"
            + "\"meta\": {\"size\": {\"w\":200,\"h\":200}}}");
        Engine.AssetsPath = assets;
        try
        {
            GameScene.Boot(new SceneOptions { Scene = "datagen" });
            Engine.Frames(2);
            Func<string, string> list = name => File.ReadAllText(Path.Combine(assets, "Data", name));
            Assert.Equal("map_one:maps/map_one", list("texture_paths.txt"));
            Assert.Equal("gui_one:prefabs/640_960/gui_one", list("prefabs_paths.txt"));
            Assert.Equal("particle_one:prefabs/particle_1.00/particle_one", list("particle_paths.txt"));
            Assert.Equal("anictrl_one:controllers/anictrl_one", list("animator_controller_paths.txt"));
            // y from the atlas bottom: 200 - (y + h)
            Assert.Equal("atlas_one;a;0;150;100;50;0.5;0.5\natlas_one;b;100;100;100;50;0.25;1", list("sprite_paths.txt"));
            Assert.Empty(Engine.Exceptions);
        }
        finally
        {
            // Resetting in finally sends later boots back to the real assets even when an
            // assertion fails.
            Engine.AssetsPath = null;
        }
    }
}
