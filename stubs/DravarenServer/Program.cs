// Stand-in for the Dravaren loyalty service: `mono DravarenServer.exe` listens on the port of
// DravarenServer.exe.config; each line typed on the console goes to the plug-in as one frame.
using System;
using System.Configuration;
using System.IO;

namespace DravarenServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var settings = ConfigurationManager.AppSettings;
            using (var server = new Server(int.Parse(settings["Port"]), settings["SocketPath"], Path.Combine(AppDomain.CurrentDomain.BaseDirectory, settings["DataFile"]), Console.Out))
            {
                server.Start();
                string line;
                while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
                {
                    if (line.Trim().Length > 0)
                        server.Send(line);
                }
            }
            return 0;
        }
    }
}
