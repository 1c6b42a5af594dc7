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
                bool valid;
                switch (args[i])
                {
                    case "--port-api":
                        valid = int.TryParse(value, out apiPort);
                        break;
                    case "--port-admin":
                        valid = int.TryParse(value, out adminPort);
                        break;
                    case "--admin-pass":
                        password = value;
                        valid = value != null;
                        break;
                    default:
                        valid = false;
                        break;
                }
                if (!valid)
                {
                    Console.Error.WriteLine("usage: GameServer [--port-api 1099] [--port-admin 1088] [--admin-pass PASSWORD]"
                        + " (the password also from GAME_SERVER_ADMIN_PASS; default \"" + Server.c_DefaultAdminPassword + "\")");
                    return 2;
                }
                i++;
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
