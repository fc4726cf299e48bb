// Stand-in POS terminal: loads the plug-in as a terminal does and runs the staff's console commands.
using Newtonsoft.Json;
using Resto.Front.Api;
using Resto.Front.Api.Data.Orders;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;

namespace FrontHost
{
    public class Terminal : IDisposable
    {
        private const string PluginAssembly = "Dravaren";
        private const string PluginSettings = "LormeDor.Plugins.Front.Dravaren.Properties.AppSettings";

        public Terminal(string restaurantFile, string dataFolder, TextReader input, TextWriter output)
        {
            Data = JsonConvert.DeserializeObject<Restaurant>(File.ReadAllText(restaurantFile));
            Output = output;
            Notifications = new Notifications();
            Operations = new Operations(Data, Notifications, output, new ViewManager(input, output));
            Log = new ConsoleLog(output);
            Integration = new Integration(dataFolder);
        }

        public Restaurant Data { get; }
        public TextWriter Output { get; }
        public Operations Operations { get; }
        public Notifications Notifications { get; }
        public ConsoleLog Log { get; }
        public Integration Integration { get; }
        public IFrontPlugin Plugin { get; private set; }

        /// <summary>The settings in the terminal's own config, as it hands them to the plug-in.</summary>
        public static Dictionary<string, string> ReadSettings(string exePath)
        {
            var settings = ConfigurationManager.OpenExeConfiguration(exePath).AppSettings.Settings;
            return settings.AllKeys.ToDictionary(k => k, k => settings[k].Value);
        }

        /// <summary>Hands this terminal's services to the plug-ins.</summary>
        public void Activate()
        {
            PluginContext.Operations = Operations;
            PluginContext.Notifications = Notifications;
            PluginContext.Log = Log;
            PluginContext.Integration = Integration;
        }

        /// <summary>Gives the plug-in its settings, then constructs it.</summary>
        public void Start(IDictionary<string, string> settings)
        {
            Activate();
            var assembly = Assembly.Load(PluginAssembly);
            ApplySettings(assembly, settings);
            Type[] types;
            try
            {
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                // The plug-in's WPF windows cannot load under Mono; its other types can.
                types = ex.Types;
            }
            var pluginType = types.First(t => t != null && typeof(IFrontPlugin).IsAssignableFrom(t) && !t.IsAbstract);
            Plugin = (IFrontPlugin)Activator.CreateInstance(pluginType);
        }

        public static void ApplySettings(Assembly assembly, IDictionary<string, string> settings)
        {
            var type = assembly.GetType(PluginSettings);
            var target = (SettingsBase)type.GetProperty("Default").GetValue(null);
            foreach (var setting in settings)
            {
                var property = type.GetProperty(setting.Key);
                if (property == null)
                    continue;
                target[setting.Key] = TypeDescriptor.GetConverter(property.PropertyType).ConvertFromInvariantString(setting.Value);
            }
        }

        public void Dispose()
        {
            Plugin?.Dispose();
            Plugin = null;
        }

        public Order FindOrder(string number) => Data.Orders.First(o => o.Number.ToString() == number);

        /// <summary>Runs one console command; false when the terminal is to quit.</summary>
        public bool Execute(string line)
        {
            var words = (line ?? "quit").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return true;
            try
            {
                switch (words[0].ToLowerInvariant())
                {
                    case "menu":
                        for (var i = 0; i < Operations.MenuButtons.Count; i++)
                            Output.WriteLine($"  {i + 1}. {Operations.MenuButtons[i].Caption}");
                        break;
                    case "press":
                        Press(string.Join(" ", words.Skip(1)));
                        break;
                    case "orders":
                        foreach (var order in Data.Orders)
                            Output.WriteLine($"  #{order.Number} {order.Id} {order.Status} " +
                                (order.IsDelivery ? $"delivery {order.Phone}" : $"tables {string.Join(",", order.Tables.Select(t => t.Number))}") +
                                $" full {order.FullSum} result {order.ResultSum} paid {order.Payments.Sum(p => p.Sum)}" +
                                $" [{string.Join(", ", order.Items.Select(i => $"{i.Name} x{i.Amount}"))}]" +
                                (order.Payments.Any() ? $" payments [{string.Join(", ", order.Payments.Select(p => $"{p.Type.Name} {p.Sum}"))}]" : ""));
                        break;
                    case "quit":
                        Dispose();
                        return false;
                    default:
                        Output.WriteLine("Commands: " + Help);
                        break;
                }
            }
            catch (Exception ex)
            {
                Output.WriteLine($"[HOST] {line}: {ex.GetBaseException().Message}");
            }
            return true;
        }

        public const string Help = "menu | press <number or caption> | orders | quit";

        /// <summary>Presses a plug-in menu button by its number in the menu or by its caption.</summary>
        public void Press(string button)
        {
            var found = int.TryParse(button, out var index)
                ? Operations.MenuButtons[index - 1]
                : Operations.MenuButtons.First(b => string.Equals(b.Caption, button, StringComparison.OrdinalIgnoreCase));
            found.Callback((Operations.ViewManager, Operations.Printer));
        }
    }
}
