// The host's main loop: boots the game, then runs one typed command per line of standard input.
using System;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        SceneSetup.Boot();
        CommandRunner runner = new CommandRunner();
        string line;
        while (!runner.Quit && (line = Console.ReadLine()) != null)
        {
            runner.Run(line);
        }
        if (!runner.Quit)
        {
            Host.SendApplicationMessage("OnApplicationQuit");
        }
        return 0;
    }
}
