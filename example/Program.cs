// The start: plays the host's part of Unity. It loads the game's one scene, then runs the frame loop on
// what is typed, one command a line (see Host.Run), until the game quits or the input ends; the end of the input
// closes the window, which quits the game.
using System;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        MainScene.Load();
        EngineLoop.Step(1);
        string line;
        while (!EngineLoop.QuitRequested && (line = Console.ReadLine()) != null)
        {
            var output = Host.Run(line);
            if (output.Length > 0) Console.WriteLine(output);
        }
        if (!EngineLoop.QuitRequested) Application.Quit();
    }
}
