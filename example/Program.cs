// The host's part: builds the scenes as the project's scenes wire them, starts with Logo, and runs
// frames while it reads commands from standard input, one a line (see README.md).
using System;
using UnityEngine;

public static class Program
{
    public static int Main()
    {
        Scenes.Register();
        Engine.SceneLoaded += name => Console.WriteLine("Scene: " + name);
        Engine.LoadNow("Logo");
        string line;
        while (!Application.isQuitting && (line = Console.ReadLine()) != null)
        {
            Console.Write(Commands.Run(line));
        }
        if (Application.isQuitting)
        {
            Console.WriteLine("Quit");
        }
        return 0;
    }
}
