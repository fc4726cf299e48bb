using LormeDor.Plugins.Front.Dravaren.WPFs.FindClient.DTOs;
using LormeDor.Plugins.Front.Dravaren.WPFs.PointsWindow.DTOs;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.UI;
using System.Windows;


namespace LormeDor.Plugins.Front.Dravaren.WPFs.PointsWindow
{
    public class ShowBalanceWPF
    {
        public static BalanceClientDTO BalanceClient;

        /// <summary>
        /// Clears BalanceClient, shows the balance dialog on the UI dispatcher and returns what the
        /// dialog left in it, so an earlier result does not come back.
        /// </summary>
        public static BalanceClientDTO ShowPopup((IOrder, IViewManager) obj, ClientInfo clientInfo)
        {
            BalanceClient = null;

            UiDispatcher.DispatcherCallback(() => new CheckBalanceWPF(obj, clientInfo) { AllowsTransparency = true, Owner = null, Topmost = true }.ShowDialog());

            return BalanceClient;
        }
    }
}
