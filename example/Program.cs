// Starts a scene and reads the player's commands from standard input, one a line, printing after
// each what the screen shows. See README.md for the commands.
using System;

public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length == 0)
        {
            Console.WriteLine("usage: dotnet run --project example -- village [angry] | saladese | terrain | voxels [RESOLUTION]");
            return 2;
        }

        Game game = new Game(args[0], args.Length > 1 ? args[1] : null);
        Console.WriteLine(game.Screen());

        string line;
        while ((line = Console.ReadLine()) != null)
            if (line.Trim() != "")
                Console.WriteLine(game.Run(line));
        return 0;
    }
}
