// Stands in for the game's HTTP server and the partner-banner host, as a program: `GameServer [port]` (default 8080)
// listens on 127.0.0.1 and serves until it is killed. Start the game with http_proxy=http://127.0.0.1:<port>. Its state
// is kept in GameServer.state.json in the working folder; deleting that file gives a fresh server.
using System;
using System.Threading;

internal static class Program
{
    public static int Main(string[] args)
    {
        GameServer server = new GameServer(args.Length > 0 ? int.Parse(args[0]) : 8080);
        server.Log = Console.Out;
        server.StatePath = "GameServer.state.json";
        server.Start();
        Console.WriteLine("GameServer listening on 127.0.0.1:" + server.Port);

        Thread.Sleep(Timeout.Infinite);
        return 0;
    }
}
