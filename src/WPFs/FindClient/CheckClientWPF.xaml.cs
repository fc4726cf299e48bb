/*
 * A search window that looks up a loyalty client by phone, card or QR code, each through a GET on
 * "clients" with one escaped query parameter. Results go into the shared static
 * ShowCheckClientWPF.ClientInfo, which ShowPopup returns. Two static fields link the window to the
 * static barcode handler. The last constructed window's view manager is used for dialogs. A flag
 * set by the QR button makes the next scanned code go to OnBarcodeScanned's lookup instead of
 * being ignored. Each button closes the window before opening any POS dialog.
 */
using LormeDor.Plugins.Front.Dravaren.Properties;
using LormeDor.Plugins.Front.Dravaren.SendingRequests.DTOs;
using LormeDor.Plugins.Front.Dravaren.WPFs.FindClient.DTOs;
using Newtonsoft.Json;
using Resto.Front.Api;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.UI;
using System;
using System.Windows;
using System.Windows.Media;

namespace LormeDor.Plugins.Front.Dravaren.WPFs.FindClient
{
    public partial class CheckClientWPF : Window
    {
        /// <summary>
        /// Static, so it keeps the pair from the most recently constructed window after that window
        /// closes.
        /// </summary>
        private static (IOrder, IViewManager) _viewManager { get; set; }
        /// <summary>
        /// Armed by the QR button and cleared only after a scan completes a lookup.
        /// </summary>
        private static bool _checkQr { get;set; }

        public CheckClientWPF((IOrder, IViewManager) obj)
        {
            // If InitializeComponent throws, the error is logged and _viewManager keeps whatever
            // an earlier window set.
            try
            {
                InitializeComponent();
                _viewManager = obj;
            }
            catch (Exception e)
            {
                PluginContext.Log.Error("InitializeComponent er", e);
            }

        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            btnCancel.Background
            = (Brush)new BrushConverter().ConvertFrom("#bfc15c");
             Close();
        }

        private async void BtnCheckClient_phone_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();

                var value = _viewManager.Item2.ShowExtendedInputDialog(Properties.Resources.EnterPhoneNumber, "", new ExtendedInputDialogSettings()
                {
                    EnablePhone = true,
                    TabTitlePhone = Properties.Resources.EnterPhoneNumber
                });

                // The dialog result is round-tripped through JSON to read it as PhoneDto. A
                // leading "+" is dropped, so "+15550100" becomes "15550100". A cancelled dialog
                // gives null here and throws, which the catch below turns into "client not found".
                string phoneNumber = JsonConvert.DeserializeObject<PhoneDto>(JsonConvert.SerializeObject(value)).PhoneNumber.Replace("+", string.Empty);

                // The lookup result is stored where ShowPopup reads it.
                ShowCheckClientWPF.ClientInfo = HttpClientDravaren.SendRequest<ClientInfo>(DravarenConstans.GetRequest, "clients?phone=" + Uri.EscapeDataString(phoneNumber));
            }
            catch (Exception e1)
            {
                _viewManager.Item2.ShowOkPopup(Properties.Resources.FindClint, Properties.Resources.ClientNotFound);

                PluginContext.Log.Error("Unable to find client: ", e1);
            }
        }

        private async void BtnCheckClient_card_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();

                var value = _viewManager.Item2.ShowExtendedInputDialog(Properties.Resources.EnterCardNumber, "", new ExtendedInputDialogSettings()
                {
                    EnableNumericString = true,
                    TabTitleNumericString = Properties.Resources.EnterCardNumber
                });

                // The card number is read from the Result field of the dialog value. A cancelled
                // dialog throws here and lands in the catch.
                var cardNumber = JsonConvert.DeserializeObject<CardDTO>(JsonConvert.SerializeObject(value)).Result;

                ShowCheckClientWPF.ClientInfo = HttpClientDravaren.SendRequest<ClientInfo>(DravarenConstans.GetRequest, "clients?card=" + Uri.EscapeDataString(cardNumber));
            }
            catch (Exception e1)
            {
                _viewManager.Item2.ShowOkPopup(Properties.Resources.FindClint, Properties.Resources.ClientNotFound);

                PluginContext.Log.Error("CheckUser er ", e1);
            }
        }

        /// <summary>
        /// Item1 is the scanned text. The method returns true only when a QR lookup was armed and
        /// the request returned, and false otherwise, including when an error occurs.
        /// </summary>
        public static bool OnBarcodeScanned((string, IOrder, IOperationService, IViewManager) arg)
        {
            try
            {
                PluginContext.Log.Info("Qr scanning in progress");
                PluginContext.Log.Info("Qr scanned: " + arg.Item1);

                if(_checkQr)
                {
                    return CheckSale(arg);
                }
                else
                {
                    _checkQr = false;
                }

            }
            catch (Exception e)
            {
                // A parse or request failure returns false before CheckSale clears the flag, so
                // the next scan tries the lookup again.
                PluginContext.Log.Error($"{e}");
            }

            return false;
        }

        private static bool CheckSale((string, IOrder, IOperationService, IViewManager) arg)
        {
            // The scanned text must be a JSON object matching KeyDTO, or deserialization throws.
            var key = JsonConvert.DeserializeObject<KeyDTO>(arg.Item1);
            ShowCheckClientWPF.ClientInfo = HttpClientDravaren.SendRequest<ClientInfo>(DravarenConstans.GetRequest, "clients?key=" + Uri.EscapeDataString(key.Key));
            // One QR lookup per press of the QR button; later scans go to other handlers.
            _checkQr = false;

            return true;
        }

        private async void BtnCheckClient_qr_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Set before the popup so a code scanned while the prompt is showing is already
                // treated as a client lookup.
                _checkQr = true;

                Close();

                _viewManager.Item2.ShowOkPopup("QR", Properties.Resources.ScanQR);
            }
            catch (Exception e1)
            {
                Close();

                _viewManager.Item2.ShowOkPopup("QR", Properties.Resources.ScanQrError);

                PluginContext.Log.Error("CheckUser er", e1);
            }
        }
    }
}
