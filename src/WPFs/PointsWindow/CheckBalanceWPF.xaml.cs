/*
 * Shows a client's bonus balance against an order and passes the chosen accrual or write-off back
 * through ShowBalanceWPF.BalanceClient. The constructor fills the name, balance and order sums,
 * then pre-fills the write-off amount, capped both by the balance and by MaxPercent of the order
 * sum. The calc button parses that amount and reveals the sum left to pay. The accrue and
 * write-off buttons each build a BalanceClientDTO, close the window and then set
 * ShowBalanceWPF.BalanceClient. In the button handlers, a failure closes the window, shows a popup
 * through the view manager and logs the error.
 */
using LormeDor.Plugins.Front.Dravaren.WPFs.FindClient.DTOs;
using LormeDor.Plugins.Front.Dravaren.WPFs.PointsWindow.DTOs;
using Resto.Front.Api;
using System;
using System.Windows;

namespace LormeDor.Plugins.Front.Dravaren.WPFs.PointsWindow
{
    public partial class CheckBalanceWPF : Window
    {
        /// <summary>
        /// Holds the order and view manager this window was opened with; the handlers use the view
        /// manager for their error popups.
        /// </summary>
        public (Resto.Front.Api.Data.Orders.IOrder, Resto.Front.Api.UI.IViewManager) vm { get; set; }
        /// <summary>
        /// Set by the calc button to the write-off amount it parsed.
        /// </summary>
        private decimal _points { get; set; }
        private Resto.Front.Api.Data.Orders.IOrder _order { get; set; }
        private ClientInfo _clientInfo { get; set; }

        public CheckBalanceWPF((Resto.Front.Api.Data.Orders.IOrder, Resto.Front.Api.UI.IViewManager) obj, ClientInfo clientInfo)
        {
            try
            {
                // The order is fetched again by id through PluginContext.Operations rather than
                // read from obj.Item1, and its ResultSum drives every sum shown.
                var order = PluginContext.Operations.GetOrderById(obj.Item1.Id);
                vm = obj;
                decimal _100 = new decimal(100);
                InitializeComponent();
                
                numberBox1.Text = clientInfo.Data.FirstName + " " + clientInfo.Data.LastName;
                numberBox2.Text = clientInfo.Data.Bonus.ToString();
                numberBox3.Text = $"{order.ResultSum} {Properties.Resources.Сurrency}.";
                numberBox4.Text = $"{order.ResultSum} {Properties.Resources.Сurrency}.";
                // Example: ResultSum 1000 and MaxPercent 30 give 300; with a balance of 200 the
                // field shows 200, with 500 it shows "300.00".
                var canWriteOff = order.ResultSum * (clientInfo.Data.MaxPercent / _100);
                if (canWriteOff > (decimal)clientInfo.Data.Bonus)
                    bonusesToWriteOff.Text = clientInfo.Data.Bonus.ToString();
                else
                    bonusesToWriteOff.Text = canWriteOff.ToString("#.00");

                _order = order;
                _clientInfo = clientInfo;
                // The result label and sum stay hidden until the calc button fills them.
                temperarureLabel6.Visibility = Visibility.Hidden;
                resultSum.Visibility = Visibility.Hidden;
            }
            catch (Exception e)
            {
                // The popup comes from the view manager passed in, as vm may not be set yet, and
                // the error goes on to the caller, so no closed window is shown.
                Close();
                obj.Item2.ShowOkPopup("Dravaren", Properties.Resources.PluginError);
                PluginContext.Log.Error("CheckBalance er", e);
                throw;
            }
        }

        /// <summary>
        /// Обработчик нажатия на кнопку "Начислить"
        /// </summary>
        private void BtnAccrue_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                BalanceClientDTO balanceClient = new BalanceClientDTO();
                balanceClient.ClientId = _clientInfo.Data.ClientId;
                balanceClient.CrmId = "11";
                // Accrual sends a zero paid amount, which is its only difference from a write-off.
                balanceClient.PayedBonus = decimal.Zero;

                Close();
                ShowBalanceWPF.BalanceClient = balanceClient;
            }
            catch (Exception ex)
            {
                Close();
                vm.Item2.ShowOkPopup("Dravaren", Properties.Resources.PluginError);
                PluginContext.Log.Error("CheckBalance er", ex);
            }
        }

        /// <summary>
        /// Обработчик нажатия на кнопку "закрыть"
        /// </summary>
        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Обработчик нажатия на кнопку "Посчитать"
        /// </summary>
        private void BtnCalc_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A value that is not a number throws here and lands in the catch, which closes
                // the window.
                _points = decimal.Parse(bonusesToWriteOff.Text);

                temperarureLabel6.Visibility = Visibility.Visible;
                resultSum.Visibility = Visibility.Visible;
                // Example: ResultSum 1000 minus 300 points shows "700" followed by the currency.
                resultSum.Text = $"{_order.ResultSum - _points} {Properties.Resources.Сurrency}.";
            }
            catch (Exception ex)
            {
                Close();
                vm.Item2.ShowOkPopup("LeadER", Properties.Resources.PluginError);
                PluginContext.Log.Error("CheckBalance er", ex);
            }
        }

        private void BtnWriteOff_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                BalanceClientDTO balanceClient = new BalanceClientDTO();
                balanceClient.ClientId = _clientInfo.Data.ClientId;
                balanceClient.CrmId = "11";
                // Takes the field as it stands when pressed, not _points, so any edit made after
                // calculating is what gets sent.
                balanceClient.PayedBonus = decimal.Parse(bonusesToWriteOff.Text);

                Close();
                ShowBalanceWPF.BalanceClient = balanceClient;
            }
            catch (Exception ex)
            {
                Close();
                vm.Item2.ShowOkPopup("LeadER", Properties.Resources.PluginError);
                PluginContext.Log.Error("CheckBalance er", ex);
            }
        }
    }
}
