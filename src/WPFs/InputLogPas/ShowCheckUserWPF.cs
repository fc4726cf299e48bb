using Resto.Front.Api;
using Resto.Front.Api.UI;
using System.Windows;

namespace LormeDor.Plugins.Front.Dravaren.WPFs.InputLogPas
{
    public class ShowCheckUserWPF
    {
        /// <summary>
        /// Opens the login window as a topmost modal dialog with no owner on the UI dispatcher,
        /// passing the pair through.
        /// </summary>
        public static void ShowPopup((IViewManager, IReceiptPrinter) obj)
        {
            UiDispatcher.DispatcherCallback(() => new CheckUserWPF(obj) { AllowsTransparency = true, Owner = null, Topmost = true }.ShowDialog());
        }
    }
}
