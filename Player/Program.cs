// The start: creates the main scene (or a tool scene), starts the game server stand-in on 127.0.0.1,
// then runs frames and takes a player's input as typed commands, one a line, on standard input.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Program
{
    const string Usage =
        "options: --scene main|admin|mapeditor|datagen  --server HOST (default 127.0.0.1)  --no-server\n" +
        "         --prefs FILE  --data DIR  --fb-user ID:NAME[:TOKEN]\n" +
        "commands: frames N | tap NAME | swap COL ROW up|down|left|right | key escape | type TEXT | gui LABEL\n" +
        "          guitype FIELD TEXT | click X Y | pause | resume | show | quit";

    public static int Main(string[] args)
    {
        SceneOptions options = new SceneOptions();
        bool startServer = true;
        // next is null when the option is the last argument; the i++ then steps past the end, so
        // the loop stops there.
        for (int i = 0; i < args.Length; i++)
        {
            string next = i + 1 < args.Length ? args[i + 1] : null;
            switch (args[i])
            {
                case "--scene": options.Scene = next; i++; break;
                case "--server": options.ServerDomain = next; i++; break;
                case "--no-server": startServer = false; break;
                case "--prefs": options.PlayerPrefsPath = next; i++; break;
                case "--data": options.PersistentDataPath = next; i++; break;
                case "--fb-user": options.FacebookUser = next; i++; break;
                // Any unknown argument prints the usage and exits with code 2 before a server or
                // scene is made.
                default: Console.Error.WriteLine(Usage); return 2;
            }
        }

        GameServer.Server server = null;
        if (startServer && options.ServerDomain == "127.0.0.1")
        {
            server = new GameServer.Server();
            // If Start throws, server goes back to null, so Main never stops it later and the game
            // uses whatever already listens on those ports.
            try { server.Start(new[] { 1099, 1088 }); }
            catch (Exception e) { Console.WriteLine("game server not started (" + e.Message + "); using the one already running"); server = null; }
        }

        Engine.Log = Console.Error;   // the game's log goes to standard error; standard output is the screen
        MainScene.Build(options);
        // One frame runs before any input, so the scene's start-up is done before the first
        // command.
        Engine.Frames(1);
        string line;
        // Reading stops on end of input or once a command has set QuitRequested.
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            // A failing command, such as a bad number or a missing word, is reported on standard
            // output and the next line is read.
            try { Run(line); }
            catch (Exception e) { Console.WriteLine("error: " + e.Message); }
        }
        // End of input without quit still quits the engine, and only then is the server stopped.
        if (!Engine.QuitRequested) Engine.Quit();
        if (server != null) server.Stop();
        return 0;
    }

    static void Run(string line)
    {
        // The command is the text before the first space, and rest is what follows, trimmed; with
        // no space, rest is empty.
        int space = line.IndexOf(' ');
        string command = space < 0 ? line : line.Substring(0, space);
        string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
        switch (command)
        {
            case "frames": Engine.Frames(int.Parse(rest)); break;
            case "tap":
                if (!Engine.Tap(rest)) Console.WriteLine("no active object named " + rest);
                else Engine.Frames(MainScene.ClickFrames);
                break;
            case "swap":
                // swap needs three words; fewer throw, and Main reports that as an error.
                string[] a = rest.Split(' ');
                MainScene.Swap(int.Parse(a[0]), int.Parse(a[1]), a[2]);
                break;
            case "key":
                // Escape is the only key this command sends.
                if (rest != "escape") { Console.WriteLine("unknown key " + rest); break; }
                Engine.KeyDown(KeyCode.Escape);
                Engine.Frames(MainScene.ClickFrames);
                break;
            case "type": Engine.KeyboardText(rest); Engine.Frames(2); break;
            case "gui": Engine.GuiClick(rest); Engine.Frames(2); break;
            case "guitype":
                // The field is named by the label drawn before it ("File Path :" ends at its colon) or by "#index".
                int colon = rest.IndexOf(": ");
                // For "File Path : abc", ": " is at 10, so s is 11: the field is "File Path :" and
                // the text is "abc". For "#2 hi", the first space splits the line into "#2" and
                // "hi".
                int s = colon >= 0 ? colon + 1 : rest.IndexOf(' ');
                Engine.GuiType(rest.Substring(0, s).Trim(), rest.Substring(s + 1).Trim());
                Engine.Frames(2);
                break;
            case "click":
                string[] xy = rest.Split(' ');
                Vector2 point = new Vector2(float.Parse(xy[0]), float.Parse(xy[1]));
                // A click is down, one frame, then up at the same point, with no move, followed by
                // two frames.
                Engine.MouseDown(0, point);
                Engine.Frame();
                Engine.MouseUp(0, point);
                Engine.Frames(2);
                break;
            case "pause": Engine.Pause(true); Engine.Frames(1); break;
            case "resume": Engine.Pause(false); Engine.Frames(1); break;
            // show only prints the scene description and runs no frames.
            case "show": Console.Write(Engine.DescribeScene()); break;
            case "quit": Engine.Quit(); break;
            default: Console.WriteLine("unknown command " + command + "\n" + Usage); break;
        }
    }
}
