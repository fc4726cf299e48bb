// Stand-in POS terminal: `mono FrontHost.exe` loads the plug-in with the settings of FrontHost.exe.config
// and the restaurant of restaurant.json, then takes staff commands on its console.
using System;
using System.IO;
using System.Reflection;

namespace FrontHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var folder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            var terminal = new Terminal(Path.Combine(folder, "restaurant.json"), Path.Combine(folder, "PluginData"), Console.In, Console.Out);
            terminal.Start(Terminal.ReadSettings(Assembly.GetExecutingAssembly().Location));
            Console.WriteLine("Commands: " + Terminal.Help);
            while (terminal.Execute(Console.ReadLine()))
            {
            }
            return 0;
        }
    }
}
