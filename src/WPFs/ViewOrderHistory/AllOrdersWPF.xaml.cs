/*
 * Lists order previews in a grid and, for the row whose button was pressed, fetches an OLAP report
 * and either prints that order or opens it in OrderHistoryWindow. Both actions first check the
 * row's precheque time and request the report from the day before it to the day after. They keep
 * the report rows with the same UniqOrderId and convert them with HistoryHelper. The delivery and
 * this window are handed to OrderHistoryWindow, which closes this window after its own action.
 */
using LormeDor.Plugins.Front.Dravaren.DTOs;
using LormeDor.Plugins.Front.Dravaren.WPFs.ViewOrderHistory;
using Resto.Front.Api;
using Resto.Front.Api.Attributes;
using Resto.Front.Api.Data.Orders;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace LormeDor.Plugins.Front.Dravaren.WPFs.ViewOrderHistory
{
    internal partial class AllOrdersWPF : Window, IComponentConnector, IStyleConnector
    {
        /// <summary>
        /// The grid holds these same objects as its items, so IndexOf on a row's DataContext finds
        /// that row's index here.
        /// </summary>
        private readonly List<PreviewResult> _previewResults;

        /// <summary>
        /// Passed on unchanged to OrderHistoryWindow, where null means a new delivery is created.
        /// </summary>
        private IDeliveryOrder _delivery;

        public AllOrdersWPF(List<PreviewResult> previewResults, IDeliveryOrder delivery)
        {
            InitializeComponent();
            _previewResults = previewResults;
            _delivery = delivery;

            // Overrides the vertical scrollbar width to 50 for everything inside this window.
            Resources.Add(SystemParameters.VerticalScrollBarWidthKey, 50.0);

            // Each row's item is its PreviewResult, which the row's buttons read.
            foreach (var item in previewResults)
            {
                griedBanquet.Items.Add(item);
            }
        }

        /// <summary>
        /// Обработчик нажатия на кнопку "Назад"
        /// </summary>
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Обработчик нажатия на кнопку "Печать"
        /// </summary>
        private void Print_Click(object sender, RoutedEventArgs e)
        {
            int selectedRow;
            try
            {
                // The button sits inside the row, and its row's order is the one printed.
                selectedRow = _previewResults.IndexOf((PreviewResult)((FrameworkElement)sender).DataContext);

                OLAPOrderResponse findOrder;
                // The report window spans one day either side of the precheque time, as yyyy-MM-dd
                // strings.
                if (_previewResults[selectedRow].PrechequeTime.HasValue)
                {
                    findOrder = ApiServer.GetReport<OLAPOrderResponse>(_previewResults[selectedRow].PrechequeTime.Value.AddDays(-1).ToString("yyyy-MM-dd"),
                                                                            _previewResults[selectedRow].PrechequeTime.Value.AddDays(1).ToString("yyyy-MM-dd"),
                                                                            ApiServer.TypeRequest.FullData);
                }
                else
                {
                    // A row with no precheque time does nothing and shows no message.
                    return;
                }

                // Every report row with this order's id is kept and converted together as one
                // order.
                var order = findOrder.Data.Where(w => w.UniqOrderId == _previewResults[selectedRow].UniqOrderId).ToList();
                if (order.Count == 0)
                    return;

                HistoryHelper.PrintHistory(HistoryHelper.OlapResultToIntermediateData(order));

                PluginContext.Operations.AddNotificationMessage(Properties.Resources.SuccessfulPrint, "Dravaren");
            }
            catch
            {
                // Any failure, from the report request to printing, ends here as a print-error
                // warning and is not logged.
                PluginContext.Operations.AddWarningMessage(Properties.Resources.ErrorPrint, "Dravaren");
            }
        }

        /// <summary>
        /// Обработчик нажатия на кнопку "Подробнее"
        /// </summary>
        private void MoreDetailed_Click(object sender, RoutedEventArgs e)
        {
            // As in printing, the row is the one whose button was pressed, and a failed report
            // request is shown as a warning instead of leaving the handler.
            var selectedRow = _previewResults.IndexOf((PreviewResult)((FrameworkElement)sender).DataContext);

            OLAPOrderResponse findOrder;
            if (_previewResults[selectedRow].PrechequeTime.HasValue)
            {
                try
                {
                    findOrder = ApiServer.GetReport<OLAPOrderResponse>(_previewResults[selectedRow].PrechequeTime.Value.AddDays(-1).ToString("yyyy-MM-dd"),
                                                                       _previewResults[selectedRow].PrechequeTime.Value.AddDays(1).ToString("yyyy-MM-dd"),
                                                                       ApiServer.TypeRequest.FullData);
                }
                catch (Exception ex)
                {
                    PluginContext.Log.Error("MoreDetailed report error", ex);
                    PluginContext.Operations.AddWarningMessage(Properties.Resources.PluginError, "Dravaren");
                    return;
                }
            }
            else
            {
                return;
            }

            // Unlike printing, a missing order is reported to the user with a warning.
            var order = findOrder.Data.Where(w => w.UniqOrderId == _previewResults[selectedRow].UniqOrderId).ToList();
            if (order.Count == 0)
            {
                PluginContext.Operations.AddWarningMessage("Order Empty", "Dravaren");
                return;
            }

            var intermediateData = HistoryHelper.OlapResultToIntermediateData(order);

            // Runs through UiDispatcher; Dispatcher.Invoke waits for the modal dialog to close. If
            // there is no current application or dispatcher, the window is not shown.
            UiDispatcher.DispatcherCallback(delegate
            {
                new OrderHistoryWindow(intermediateData, _delivery, this) { AllowsTransparency = true, Owner = null }.ShowDialog();
            });
        }

        public class ItemsOrder
        {
            public string DateOrder { get; set; }

            public int OrderList { get; set; }

            public int OrderNumber { get; set; }

            public string IsDelivery { get; set; }

            public decimal Amount { get; set; }
        }
    }
}
