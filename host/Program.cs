// The start: a console host that does Unity's part. It loads scene 0 and reads the player's commands from stdin.
using System;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        HostCommands commands = new HostCommands(Console.Out);
        commands.Start();
        string line;
        while (!commands.Finished && (line = Console.ReadLine()) != null)
        {
            commands.Execute(line);
        }
        return 0;
    }
}
