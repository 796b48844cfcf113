// The start: builds the scene and reads commands on standard input, one a line, until it ends.
using System;

public static class Program
{
    public static void Main(string[] args)
    {
        var commands = new Commands(SceneBuilder.Build(args.Length > 0 ? args[0] : "save"));
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
            Console.Write(commands.Run(line));
        }
        commands.Quit();
    }
}
