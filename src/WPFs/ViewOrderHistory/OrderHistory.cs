/*
 * Shows the order-history window for a delivery as a modal dialog on the plugin's WPF thread,
 * blocking the caller until the window closes, or returning at once when no dispatcher exists.
 */
using LormeDor.Plugins.Front.Dravaren.WPFs.ViewOrderHistory.DTOs;
using Newtonsoft.Json;
using Resto.Front.Api;
using Resto.Front.Api.Data.Orders;
using System.Collections.Generic;
using System.Windows;

namespace LormeDor.Plugins.Front.Dravaren.WPFs.ViewOrderHistory
{
    public class OrderHistory
    {
        public static void ShowPersonOrderHistory(List<LormeDor.Plugins.Front.Dravaren.DTOs.PreviewResult> PreviewResults, IDeliveryOrder reserve)
        {
            UiDispatcher.DispatcherCallback(() => { new AllOrdersWPF(PreviewResults, reserve) { AllowsTransparency = true, Owner = null }.ShowDialog(); });
        }
    }
}
