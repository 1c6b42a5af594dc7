// Stand-in for the game's server: the command-line start. Serves until killed or until standard input closes.
using System;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int apiPort = 1099;
            int adminPort = 1088;
            string password = Environment.GetEnvironmentVariable("GAME_SERVER_ADMIN_PASS") ?? Server.c_DefaultAdminPassword;
            for (int i = 0; i < args.Length; i++)
            {
                string value = i + 1 < args.Length ? args[i + 1] : null;
                switch (args[i])
                {
                    case "--port-api" when int.TryParse(value, out apiPort):
                    case "--port-admin" when int.TryParse(value, out adminPort):
                    case "--admin-pass" when (password = value) != null:
                        i++;
                        break;
                    default:
                        Console.Error.WriteLine("usage: GameServer [--port-api 1099] [--port-admin 1088] [--admin-pass PASSWORD]"
                            + " (the password also from GAME_SERVER_ADMIN_PASS; default \"" + Server.c_DefaultAdminPassword + "\")");
                        return 2;
                }
            }

            Server server = new Server(password) { m_Log = Console.Out };
            server.Start(new[] { apiPort, adminPort });
            Console.WriteLine("GameServer listening on 127.0.0.1:" + apiPort + " (game API) and 127.0.0.1:" + adminPort + " (IAP, admin portal)");
            while (Console.In.ReadLine() != null)
            {
            }
            server.Stop();
            return 0;
        }
    }
}
