using System;
using System.Collections.Generic;
using System.IO;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;

// Unity's player: the project's settings and scenes, the first scene loaded, then frames, while typed commands
// are the game pad. After each command the screen is printed as text.
public static class Program
{
    // Rewired action ids of the game pad's buttons.
    static readonly Dictionary<string, int> Buttons = new Dictionary<string, int> {
        { "fire", 2 }, { "bomb", 3 }, { "melee", 4 }, { "interact", 5 }, { "skip", 5 }, { "reload", 7 }, { "roll", 9 }, { "map", 12 } };

    public static void Main(string[] args)
    {
        int seed;
        int at = Array.IndexOf(args, "--seed");
        Run(Console.In, Console.Out, at >= 0 && at + 1 < args.Length && int.TryParse(args[at + 1], out seed) ? seed : (int?)null);
    }

    // A new player: everything of a former run gone, the settings applied, the scenes registered, IntroScene loading.
    public static void Start(int? seed)
    {
        EngineLoop.Reset();
        // The application context's ids live as long as the process, as in a player; a new player here starts
        // with none taken.
        ((HashSet<string>)typeof(Backpack.ApplicationScopedContext).GetField("registeredContextIds_", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null)).Clear();
        ProjectSetup.Apply();
        UnityEngine.Random.InitState(seed ?? Environment.TickCount);
        ReInput.players.GetPlayer(0).controllers.lastActiveController = new Controller { type = ControllerType.Joystick };
        IntroScene.Register();
        GameScene.Register();
        var loading = SceneManager.LoadSceneAsync("IntroScene");
        while (!loading.isDone)
            EngineLoop.Step();
    }

    public static void Run(TextReader input, TextWriter output, int? seed)
    {
        Start(seed);
        bool quit = false;
        Action onQuit = () => quit = true;
        Application.quitting += onQuit;
        TextScreen.Show(output);
        string line;
        while (!quit && (line = input.ReadLine()) != null)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                continue;
            if (words[0] == "quit")
                break;
            if (words[0] == "look")
                TextScreen.Look(output);
            else if (!Command(words, output))
                output.WriteLine("commands: move X Y [frames] [button], aim X Y, hold BUTTON [frames], press BUTTON, gun 1|-1, wait [frames], look, quit; buttons: " + string.Join(" ", Buttons.Keys));
            TextScreen.Show(output);
        }
        Application.quitting -= onQuit;
    }

    // Moves the pad as the command says and runs the frames it takes; false for a command it does not know. The map
    // window shows only while its button is down, so the screen is printed before the button is let go.
    public static bool Command(string[] words, TextWriter output)
    {
        var pad = ReInput.players.GetPlayer(0);
        float x = 0f, y = 0f;
        int frames, button = -1;
        bool xy = words.Length >= 3 && float.TryParse(words[1], out x) && float.TryParse(words[2], out y);
        bool named = words.Length >= 2 && Buttons.TryGetValue(words[1], out button);
        if (!named)
            button = -1;
        switch (words[0])
        {
            // The stick for the frames, with a button held along (e.g. roll, fire).
            case "move" when xy && Frames(words, 3, 10, out frames) && (words.Length < 5 || Buttons.TryGetValue(words[4], out button)):
                Hold(pad, button, frames, down => { pad.SetAxis(0, down ? x : 0f); pad.SetAxis(1, down ? y : 0f); });
                break;
            // The aiming stick stays where it is put.
            case "aim" when xy:
                pad.SetAxis(10, x);
                pad.SetAxis(11, y);
                EngineLoop.Step();
                break;
            case "gun" when words.Length == 2 && float.TryParse(words[1], out x):
                Hold(pad, -1, 1, down => pad.SetAxis(6, down ? x : 0f));
                break;
            case "hold" when named && Frames(words, 2, 25, out frames):
            case "press" when named && Frames(words, 2, 1, out frames):
                Hold(pad, button, frames, button == Buttons["map"] ? down => { if (!down) TextScreen.Show(output); } : (Action<bool>)null);
                break;
            case "wait" when Frames(words, 1, 50, out frames):
                EngineLoop.Step(frames);
                break;
            default:
                return false;
        }
        return true;
    }

    static bool Frames(string[] words, int at, int standard, out int frames)
    {
        frames = standard;
        return words.Length <= at || int.TryParse(words[at], out frames);
    }

    // The button (if any) and the sticks alsoDown moves down for the frames, then up (at rest) for one frame.
    static void Hold(Player pad, int button, int frames, Action<bool> alsoDown)
    {
        if (alsoDown != null)
            alsoDown(true);
        if (button >= 0)
            pad.SetButton(button, true);
        EngineLoop.Step(frames);
        if (alsoDown != null)
            alsoDown(false);
        if (button >= 0)
            pad.SetButton(button, false);
        EngineLoop.Step();
    }
}
