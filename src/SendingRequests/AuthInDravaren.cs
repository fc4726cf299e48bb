/*
 * Starts the login flow by passing the view manager and receipt printer pair to the launcher that
 * opens the login dialog.
 */
using LormeDor.Plugins.Front.Dravaren.WPFs.InputLogPas;
using Resto.Front.Api;
using Resto.Front.Api.UI;

namespace LormeDor.Plugins.Front.Dravaren.SendingRequests
{
    public class AuthInDravaren
    {
        public void AuthDravaren((IViewManager, IReceiptPrinter) obj)
        {
            ShowCheckUserWPF.ShowPopup(obj);
        }
    }
}
