// Stand-in for the game's server: the command-line start. Serves until killed or until standard input closes.
using System;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // The game's ports are fixed (cServerConnector, cMain); the admin password is the stand-in's default.
            if (args.Length > 0)
            {
                Console.Error.WriteLine("usage: GameServer (no options; 127.0.0.1:1099 and :1088, admin password \"" + Server.c_DefaultAdminPassword + "\")");
                return 2;
            }

            Server server = new Server() { m_Log = Console.Out };
            server.Start(new[] { 1099, 1088 });
            Console.WriteLine("GameServer listening on 127.0.0.1:1099 (game API) and 127.0.0.1:1088 (IAP, admin portal)");
            while (Console.In.ReadLine() != null)
            {
            }
            server.Stop();
            return 0;
        }
    }
}
