/*
 * Starts the plugin inside the Resto front host. The constructor sets the resource culture and
 * sends payment methods, then registers a payment system. If a Url is configured, it goes on to
 * add menu buttons and subscribe observers chosen by AppSettings flags. Every subscription goes
 * into one CompositeDisposable that Dispose releases, and Dispose also disconnects the WebSocket
 * client when EnableWS is on. The client lives in static fields so the static menu handlers can
 * reach it. Exceptions inside the try are logged and swallowed, leaving the subscriptions added so
 * far in place.
 */
using System;
using System.Linq;
using Resto.Front.Api;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Attributes;
using Resto.Front.Api.UI;
using System.Reactive.Disposables;
using LormeDor.Plugins.Front.Dravaren.Observers;
using LormeDor.Plugins.Front.Dravaren.Properties;
using LormeDor.Plugins.Front.Dravaren.ProcessingRequests.RPCMethods;
using LormeDor.Plugins.Front.Dravaren.SendingRequests;
using LormeDor.Plugins.Front.Dravaren.WPFs.FindClient;

namespace LormeDor.Plugins.Front.Dravaren
{
    [PluginLicenseModuleId(21016318)]
    public class DravarenPlugin : IFrontPlugin
    {
        private static readonly object[] services = new object[] { new RPCMethods() };
        
        /// <summary>
        /// Starts at zero ticks, which is DateTime.MinValue.
        /// </summary>
        public static DateTime _guestsComingTime = new DateTime(0);
        private static WebSocketClient _webSocket;
        private static WebSocketClient _webSocketDisconnect;

        /// <summary>
        /// Set when Url is empty; the constructor then disposes at once and returns.
        /// </summary>
        private bool _needShutDown;
        private readonly CompositeDisposable _subscriptions;

        public DravarenPlugin()
        {
            // Resource strings follow the terminal's culture from here on.
            Resources.Culture =
                PluginContext.Operations.GetHostTerminalSettings()
                    .Culture;

            _subscriptions = new CompositeDisposable();
            // Runs before the try, so an exception here leaves the constructor instead of being
            // logged.
            var setPayment = new SetPayments();
            setPayment.SetPaymentsMethod();

            try
            {
                var paymentProcessor = new PaymentProcessor();
                // Added before the Url check, so an early Dispose also releases this registration.
                _subscriptions.Add(
                PluginContext.Operations.RegisterPaymentSystem(paymentProcessor));

                if (string.IsNullOrEmpty(AppSettings.Default.Url))
                {
                    PluginContext.Operations.AddErrorMessage(Resources.WrongAdress, "Dravaren Plugin", null);
                    _needShutDown = true;
                }
                if (_needShutDown)
                {
                    // _webSocket is still null here, and Dispose skips it through the null check.
                    Dispose();
                    return;
                }
                var authInDravaren = new AuthInDravaren();
                PluginContext.Operations.AddButtonToPluginsMenu(Resources.DravarenAuthorization, authInDravaren.AuthDravaren);               
                // Barcode scans during order editing are handed to CheckClientWPF.
                _subscriptions.Add(
                PluginContext.Notifications
                        .OrderEditBarcodeScanned.Subscribe((args) => 
                        CheckClientWPF.OnBarcodeScanned(args)));

                // The restart and SetInfo buttons, the session observer and order tracking exist
                // only when EnableWS is on.
                if (AppSettings.Default.EnableWS)
                {
                    PluginContext.Operations.AddButtonToPluginsMenu(Resources.RestartWebSocketClient, StartWsHand);
                    PluginContext.Operations.AddButtonToPluginsMenu("SetInfo", SetInfo);
                    _subscriptions.Add(new CafeSessionsObserver());
                    StartWs();

                    // Open orders are recorded without a push; each later change is compared
                    // against them.
                    var partialOrderNotification = PartialOrderNotification.GetInstance();
                    foreach (var order in PluginContext.Operations.GetOrders().Where(o => o.Status < OrderStatus.Closed))
                    {
                        partialOrderNotification.AddOrUpdate(order, false);
                    }
                    // Every later order change goes through AddOrUpdate with its default second
                    // argument.
                    _subscriptions.Add(
                    PluginContext.Notifications.OrderChanged.Subscribe(args =>
                        partialOrderNotification.AddOrUpdate(args.Entity)));
                }

                if (AppSettings.Default.EnablePrintQrBill)
                {
                    _subscriptions.Add(new PrintingObserver());
                }

                if (AppSettings.Default.EnableHistory)
                {
                    _subscriptions.Add(new HistoryObserver());
                }
               
                // DeliveryObserver is added whatever the settings.
                _subscriptions.Add(new DeliveryObserver());

                PluginContext.Operations.AddNotificationMessage("Plugin started", "Dravaren Plugin", null);
                LogAppConfig();
            }
            catch (Exception exp)
            {
                // Any failure in the steps above lands here, not only WebSocket ones, and the
                // plugin keeps what was already set up.
                PluginContext.Log.Error($"Error in WebSocket logic {exp}");
            }


        }

        /// <summary>
        /// Disconnects the current instance, then reads GetInstance again into _webSocket; the
        /// tuple from the menu callback is not used.
        /// </summary>
        public static void StartWsHand((IViewManager, IReceiptPrinter) obj)
        {
            _webSocketDisconnect = WebSocketClient.GetInstance().Disconnect();
            _webSocket = WebSocketClient.GetInstance();
            PluginContext.Log.Info("Reconnection to websocket...");
        }
        public static void StartWs()
        {
            _webSocket = WebSocketClient.GetInstance();
        }

        /// <summary>
        /// Pushes users, tables, products, halls, active tables and orders in that order. The
        /// button exists only with EnableWS, by which point StartWs has filled _webSocket for
        /// tables and halls.
        /// </summary>
        public static void SetInfo((IViewManager, IReceiptPrinter) obj)
        {
            var setUsers = new SetUsers();
            setUsers.SetUsersMethod();

            var setTables = new SetTables(_webSocket);
            setTables.SetTablesMethod();

            var setProducts = new SetAllProducts();
            setProducts.SetAllProductsMethod();

            var setHalls = new SetHalls(_webSocket);
            setHalls.SetHallsMethod();

            var setActTables = new SetActiveTables();
            setActTables.SetActiveTablesMethod();

            var setOrder = new SetOrder();
            setOrder.SetOrderMethod();
        }

        public void Dispose()
        {
            // Releases every subscription and registration held, including the payment system.
            _subscriptions.Dispose();

            if (AppSettings.Default.EnableWS)
            {
                // The null check covers a start that failed before StartWs ran.
                _webSocket?.Disconnect();
            }
            
            PluginContext.Log.Info("Dravaren Plugin stopped");
        }

        private void LogAppConfig()
        {
            PluginContext.Log.Info("-------------------");
            PluginContext.Log.Info("App.config settings");
            PluginContext.Log.Info($"Url: {AppSettings.Default.Url}");
            PluginContext.Log.Info($"CompanyBranchId: {AppSettings.Default.CompanyBranchId}");
            PluginContext.Log.Info($"QrUrl: {AppSettings.Default.QrUrl}");
            PluginContext.Log.Info($"UrlForRequest: {AppSettings.Default.UrlForRequest}");
            // Only whether the key is set is logged, never its value.
            PluginContext.Log.Info($"Key: {(string.IsNullOrEmpty(AppSettings.Default.Key) ? "not set" : "set")}");
            PluginContext.Log.Info($"DefaultPaymentTypeId: {AppSettings.Default.DefaultPaymentTypeId}");
            PluginContext.Log.Info("-------------------");
        }
    }
}
