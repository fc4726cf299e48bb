// Stand-in POS terminal: loads the plug-in as a terminal does and runs the staff's console commands.
using Newtonsoft.Json;
using Resto.Front.Api;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.Data.Screens;
using Resto.Front.Api.UI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;

namespace FrontHost
{
    /// <summary>
    /// Deserializes the restaurant from JSON, wires Operations, Notifications, the console log and
    /// the data folder together, and drives the plug-in from console commands. Start must run
    /// before any command: it puts the services into PluginContext and loads the plug-in assembly
    /// by name. It then copies into the plug-in's settings Default instance each config entry whose
    /// key matches a settings property, converting the string with that property's type converter
    /// and skipping unknown keys, and constructs the first concrete IFrontPlugin type, even when
    /// some types fail to load. Execute treats null input as quit and a blank line as a no-op,
    /// reports the base exception's message for a failing command, and returns false only for quit,
    /// after disposing the plug-in. Pay adds one payment for any unpaid remainder before closing
    /// the order through PayOrder.
    /// </summary>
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
                    case "order":
                        var created = CreateOrder(int.Parse(words[1]), string.Join(" ", words.Skip(2)));
                        Output.WriteLine($"[HOST] order #{created.Number} {created.Id} on table {words[1]}");
                        break;
                    case "delivery":
                        var delivery = CreateDelivery(words[1], string.Join(" ", words.Skip(2)));
                        Output.WriteLine($"[HOST] delivery #{delivery.Number} {delivery.Id} for {delivery.Phone}");
                        break;
                    case "payscreen":
                        OpenPaymentScreen(FindOrder(words[1]));
                        break;
                    case "screen":
                        Notifications.ScreenChanged.OnNext(words[1] == "delivery" ? new DeliveryOrderEditScreen(FindOrder(words[2])) : (IScreen)new Screen());
                        break;
                    case "move":
                        MoveOrder(FindOrder(words[1]), words.Skip(2).Select(int.Parse));
                        break;
                    case "bill":
                        Operations.PrintBillCheque(Operations.AuthenticateByPin(""), FindOrder(words[1]), default);
                        break;
                    case "pay":
                        Pay(FindOrder(words[1]), string.Join(" ", words.Skip(2)));
                        break;
                    case "session":
                        Session(words[1] == "open");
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

        public const string Help = "menu | press <number or caption> | orders | order <table> <product>[*amount], ... | " +
            "delivery <phone> <product>[*amount], ... | move <order> <table> ... | bill <order> | payscreen <order> | screen delivery <order> | screen leave | pay <order> <payment type> | session open|close | quit";

        /// <summary>Opens an order on a table with products given as "name[*amount], ...".</summary>
        public Order CreateOrder(int tableNumber, string products)
        {
            var session = new EditSession(Data);
            var order = session.CreateTableOrder(Data.Tables.Where(t => t.Number == tableNumber));
            AddProducts(session, order, products);
            Operations.SubmitChanges(Operations.AuthenticateByPin(""), session);
            return order;
        }

        private void AddProducts(EditSession session, Order order, string products)
        {
            foreach (var part in products.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var nameAndAmount = part.Split('*');
                var product = Data.Products.First(p => string.Equals(p.Name, nameAndAmount[0].Trim(), StringComparison.OrdinalIgnoreCase));
                var amount = nameAndAmount.Length > 1 ? decimal.Parse(nameAndAmount[1].Trim(), System.Globalization.CultureInfo.InvariantCulture) : 1m;
                session.AddOrderProductItem(amount, product, order, null, null, OrderItemCourse.NoCourse);
            }
        }

        /// <summary>Creates a delivery for a phone with products given as "name[*amount], ...".</summary>
        public Order CreateDelivery(string phone, string products)
        {
            var session = new EditSession(Data);
            var orderType = Data.OrderTypes.FirstOrDefault(t => t.OrderServiceType == OrderServiceTypes.DeliveryToCustomer);
            var order = (Order)session.CreateDeliveryOrder(DateTime.Now, phone, null, DateTime.Now.AddHours(1), orderType, null, null);
            AddProducts(session, order, products);
            Operations.SubmitChanges(Operations.AuthenticateByPin(""), session);
            return order;
        }

        public void OpenPaymentScreen(Order order)
        {
            var pointOfSale = new PointOfSale();
            Notifications.NavigatingToPaymentScreen.OnNext((order, pointOfSale, Operations, Operations.ViewManager, pointOfSale));
        }

        public void MoveOrder(Order order, IEnumerable<int> tableNumbers)
        {
            order.Tables = tableNumbers.Select(n => Data.Tables.First(t => t.Number == n)).ToList();
            Operations.Changed(order);
        }

        /// <summary>Pays what is left of the order with one payment type and closes it.</summary>
        public void Pay(Order order, string paymentTypeName)
        {
            var credentials = Operations.AuthenticateByPin("");
            var paymentType = Data.PaymentTypes.First(p => string.Equals(p.Name, paymentTypeName, StringComparison.OrdinalIgnoreCase));
            var left = order.ResultSum - order.Payments.Sum(p => p.Sum);
            if (left > 0)
            {
                var session = Operations.CreateEditSession();
                session.AddPaymentItem(left, null, paymentType, order);
                Operations.SubmitChanges(credentials, session);
            }
            Operations.PayOrder(credentials, order, null);
        }

        public void Session(bool open)
        {
            Operations.CafeSessionOpen = open;
            var args = ((IReceiptPrinter)Operations.Printer, (IViewManager)Operations.ViewManager);
            if (open)
                Notifications.CafeSessionOpening.OnNext(args);
            else
                Notifications.CafeSessionClosing.OnNext(args);
        }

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
