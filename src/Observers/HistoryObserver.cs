/*
 * Adds a plugin-menu button that asks for a phone number, fetches the preview sales report from
 * DaysForSearch days ago to today, keeps the rows whose customer phone matches and opens the order
 * history window with them. A ScreenChanged subscription tracks the order of the open delivery
 * edit screen, and the window receives that order too. Dispose releases the button and the
 * subscription together.
 */
using LormeDor.Plugins.Front.Dravaren.DTOs;
using LormeDor.Plugins.Front.Dravaren.Properties;
using LormeDor.Plugins.Front.Dravaren.WPFs.ViewOrderHistory;
using Newtonsoft.Json;
using Resto.Front.Api;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Screens;
using Resto.Front.Api.UI;
using System;
using System.Linq;
using System.Reactive.Disposables;

namespace LormeDor.Plugins.Front.Dravaren.Observers
{
    /// <summary>
    /// Menu button that finds a guest's past orders by phone and shows them; the delivery being
    /// edited, if any, is handed on so goods can be added to it.
    /// </summary>
    internal class HistoryObserver : IDisposable
    {
        private readonly CompositeDisposable _subscriptions;
        /// <summary>
        /// Order of the delivery edit screen on display, or null after any other screen; a null
        /// value is passed on as it is.
        /// </summary>
        private IDeliveryOrder _delivery;

        public HistoryObserver()
        {
            _subscriptions = new CompositeDisposable
            {
                PluginContext.Operations.AddButtonToPluginsMenu(Resources.FindPisonMyPhone, ShowHistory),

                PluginContext.Notifications.ScreenChanged
                    .Subscribe(screen => _delivery = (screen as IDeliveryOrderEditScreen)?.Order)
            };
            PluginContext.Log.Info("HistoryObserver started");
        }

        private void ShowHistory((IViewManager, IReceiptPrinter) obj)
        {
            try
            {
                var value = obj.Item1.ShowExtendedInputDialog(Resources.EnterPhoneNumber, "", new ExtendedInputDialogSettings()
                {
                    EnablePhone = true,
                    TabTitlePhone = Resources.EnterPhoneNumber
                });
                // The dialog result is round-tripped through JSON into PhoneDto to read its phone.
                // Removing the + makes +15550001 and 15550001 compare equal with report phones
                // treated the same way. A null result would reach the catch below as a
                // NullReferenceException.
                string phoneNumber = JsonConvert.DeserializeObject<PhoneDto>(JsonConvert.SerializeObject(value)).PhoneNumber.Replace("+", string.Empty);

                var report = ApiServer.GetReport<OLAPPreviewResponse>(DateTime.Now.AddDays(-AppSettings.Default.DaysForSearch).ToString("yyyy-MM-dd"),
                                                                      DateTime.Now.ToString("yyyy-MM-dd"),
                                                                      ApiServer.TypeRequest.Preview);
                // Rows with a null phone give null and never match.
                var rows = report.Data.Where(w => w.DeliveryCustomerPhone?.Replace("+", string.Empty) == phoneNumber).ToList();
                if (rows.Count == 0)
                {
                    PluginContext.Operations.AddNotificationMessage(Resources.HistoryEmpty, "Dravaren");
                    return;
                }

                OrderHistory.ShowPersonOrderHistory(rows, _delivery);
            }
            catch (Exception ex)
            {
                PluginContext.Log.Error("Error in order history", ex);
            }
        }

        public void Dispose()
        {
            PluginContext.Log.Info("HistoryObserver Disposed");
            _subscriptions.Dispose();
        }
    }
}
