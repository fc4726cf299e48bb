/*
 * Login window that sends the typed login and password to the "auth" endpoint and reports the
 * outcome through POS popups. Cancelling instead offers to open the transport-data window.
 */
using LormeDor.Plugins.Front.Dravaren.Properties;
using LormeDor.Plugins.Front.Dravaren.SendingRequests.DTOs;
using LormeDor.Plugins.Front.Dravaren.WPFs.InputLogPas.DTOs;
using Newtonsoft.Json;
using Resto.Front.Api;
using Resto.Front.Api.UI;
using System;
using System.Windows;

namespace LormeDor.Plugins.Front.Dravaren.WPFs.InputLogPas
{
    public partial class CheckUserWPF : Window
    {
        public (IViewManager, IReceiptPrinter) vm { get; set; }

        public CheckUserWPF((IViewManager, IReceiptPrinter) obj)
        {
            InitializeComponent();
            vm = obj;
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();

            // If the OK button is pressed, the transport-data window opens. The log line below
            // runs either way.
            if (vm.Item1.ShowOkCancelPopup("ApiTransport", Properties.Resources.IikoTrnRefresh))
            {
                ShowRefreshTRNDataWPF.ShowPopup(vm);
            }

            PluginContext.Log.Info("Transport data wasn't updated");
        }

        private async void BtnCheckUser_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                UserData user = new UserData()
                {
                    login = login.Text,
                    password = password.Text
                };
                // The returned token object is not used here. Success means only that SendRequest
                // did not throw.
                HttpClientDravaren.SendRequest<TokenDTO>(DravarenConstans.AuthRequest, "auth", user);

                Close();

                vm.Item1.ShowOkPopup(Properties.Resources.Authorization, Properties.Resources.AuthorizationSuccessful);

                PluginContext.Log.Info("Authorization is succesfull. Data saved in EntityStorage");
            }
            catch (Exception e1)
            {
                Close();

                vm.Item1.ShowOkPopup(Properties.Resources.Authorization, Properties.Resources.AuthorizationWrongData);

                PluginContext.Log.Error("Error raised while authorization", e1);
            }
        }

    }
}
