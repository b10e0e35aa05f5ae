// The start: plays Unity's part. It loads LoginScene, then runs frames of fixed game time as the
// typed commands on standard input ask, until the game quits or the input ends.
using System;

public static class Program
{
    public static int Main(string[] args)
    {
        Player player = new Player(Console.Out);
        player.Start();
        Console.WriteLine("Type commands (help lists them).");

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (player.Run(line) == false)
                break;
        }
        return 0;
    }
}
