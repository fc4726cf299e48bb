/*
 * Opens the client search window modally on the UI dispatcher and returns the ClientInfo left by
 * the window, after clearing it first so an earlier lookup is not returned.
 */
using LormeDor.Plugins.Front.Dravaren.WPFs.FindClient.DTOs;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.UI;
using System.Windows;

namespace LormeDor.Plugins.Front.Dravaren.WPFs.FindClient
{
    public class ShowCheckClientWPF
    {
        public static ClientInfo ClientInfo;

        public static ClientInfo ShowPopup((IOrder, IViewManager) obj)
        {
            ClientInfo = null;

            UiDispatcher.DispatcherCallback(() => new CheckClientWPF(obj) { AllowsTransparency = true, Owner = null, Topmost = true }.ShowDialog());

            return ClientInfo;
        }
    }
}
