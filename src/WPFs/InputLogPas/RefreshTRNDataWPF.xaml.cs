/*
 * Window that saves the typed login, password and URL as one JSON line in TRNData.json under the
 * plugin's data storage directory. After saving, it confirms or reports failure through a POS
 * popup.
 */
using LormeDor.Plugins.Front.Dravaren.WPFs.RefreshTRNData.DTOs;
using Newtonsoft.Json;
using Resto.Front.Api;
using Resto.Front.Api.UI;
using System;
using System.IO;
using System.Windows;

namespace LormeDor.Plugins.Front.Dravaren.WPFs.InputLogPas
{
    public partial class RefreshTRNDataWPF : Window
    {
        public (IViewManager, IReceiptPrinter) vm { get; set; }

        public RefreshTRNDataWPF((IViewManager, IReceiptPrinter) obj)
        {
            InitializeComponent();
            vm = obj;
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private async void BtnCheckUser_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The values are taken exactly as typed, with no check that they are filled in or
                // valid.
                string newOLAP = JsonConvert.SerializeObject(new OLAPDataDTO()
                {
                    login = login.Text,
                    password = password.Text,
                    URL = textBoxURL.Text
                });

                // StreamWriter with a path creates the file or overwrites it, so each save
                // replaces the previous data entirely.
                using (StreamWriter writetext = new StreamWriter(Path.Combine(PluginContext.Integration.GetDataStorageDirectoryPath(), "TRNData.json")))
                {
                    writetext.WriteLine(newOLAP);
                }

                Close();

                vm.Item1.ShowOkPopup("ApiTransport", Properties.Resources.ApiTransportSuccessfulRefresh);

                PluginContext.Log.Info("New data saved in TRNData.json");
            }

            catch (Exception ex)
            {
                Close();

                vm.Item1.ShowOkPopup("ApiTransport", Properties.Resources.ApiTransportWrongData);

                PluginContext.Log.Error("CheckUser er", ex);
            }
        }

    }
}
