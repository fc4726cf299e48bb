/*
 * Plugs a bonus-points payment type into the front payment flow. CollectData runs first: it has
 * the cashier find a client and choose bonuses in two popups and keeps the result in instance
 * fields. When no bonus is paid, it also subscribes to order changes so that BeforeDoCheque
 * records the order sums once the order reaches the bill stage. OnPaymentAdded then sets the
 * payment item sum to the chosen bonus, and Pay sends the client, bonus and sums to the remote
 * service. State lives on the instance between these calls, while subscriptions are kept per order
 * in a static dictionary.
 */
using LormeDor.Plugins.Front.Dravaren.Properties;
using LormeDor.Plugins.Front.Dravaren.WPFs.FindClient;
using LormeDor.Plugins.Front.Dravaren.WPFs.FindClient.DTOs;
using LormeDor.Plugins.Front.Dravaren.WPFs.PointsWindow;
using LormeDor.Plugins.Front.Dravaren.WPFs.PointsWindow.DTOs;
using Resto.Front.Api;
using Resto.Front.Api.Data.Common;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.Exceptions;
using Resto.Front.Api.UI;
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Windows;

namespace LormeDor.Plugins.Front.Dravaren
{
    public class PaymentProcessor : MarshalByRefObject, IPaymentProcessor
    {
        /// <summary>
        /// Set by CollectData and read by the later callbacks; the last CollectData call on this
        /// instance wins.
        /// </summary>
        private ClientInfo _clientInfo;
        /// <summary>
        /// Null means no bonus data: CanPaySilently then returns true, and OnPaymentAdded fails the
        /// payment.
        /// </summary>
        private BalanceClientDTO _balanceClient;
        /// <summary>
        /// Holds only the order of the latest subscription, and BeforeDoCheque matches events
        /// against it.
        /// </summary>
        private Guid _orderId;
        /// <summary>
        /// Static, so it is shared by all instances; it holds at most one subscription per order
        /// id, and CollectData replaces it on each call for that order.
        /// </summary>
        public static Dictionary<Guid, IDisposable> _subscribesToPay = new Dictionary<Guid, IDisposable>();
        public string PaymentSystemKey { get; } = "Dravaren";
        public string PaymentSystemName { get; } = "Dravaren API";
        public PaymentProcessor() { }
        #region Работает перед выбором метода оплаты
        /// <summary>
        /// Any earlier subscription for the same order is disposed first, so repeated entries into
        /// payment add no second handler and the Add below does not hit a duplicate key.
        /// </summary>
        public void CollectData(Guid orderId, Guid paymentTypeId, IUser cashier, IReceiptPrinter printer, IViewManager viewManager, IPaymentDataContext context)
        {
            try
            {
                if (_subscribesToPay.ContainsKey(orderId))
                {
                    _subscribesToPay[orderId].Dispose();
                    _subscribesToPay.Remove(orderId);
                }
                IOrder order = PluginContext.Operations.GetOrderById(orderId);
                // Blocks until the popup closes; a null result means no client was chosen.
                _clientInfo = ShowCheckClientWPF.ShowPopup((order, viewManager));
                if (_clientInfo != null)
                {
                    _balanceClient = ShowBalanceWPF.ShowPopup((order, viewManager), _clientInfo);
                }
                else
                {
                    _balanceClient = null;
                    // Closing the client search cancels the payment; the cancel passes the catch
                    // below unchanged.
                    throw new PaymentActionCancelledException();
                }
                if (_balanceClient != null)
                {
                    // A paid bonus of zero shows a notification and starts watching the order, so
                    // its sums can be captured once it is billed.
                    if (_balanceClient.PayedBonus == 0)
                    {
                        PluginContext.Operations.AddNotificationMessage(Resources.AddBonuses, "Dravaren", default);
                        _orderId = orderId;
                        _subscribesToPay.Add(orderId, PluginContext.Notifications.OrderChanged.Subscribe(BeforeDoCheque));
                    }
                }
            }
            catch (PaymentActionCancelledException)
            {
                throw;
            }
            catch (Exception ex)
            {
                PluginContext.Log.Error($"{ex}");
                throw new PaymentActionFailedException("Payment wasn't added");
            }
        }
        private void BeforeDoCheque(EntityChangedEventArgs<IOrder> obj)
        {
            try
            {
                // Reacts only to the tracked order once it is billed, closed or deleted, then
                // unsubscribes so the sums are taken once.
                if (obj.Entity.Id == _orderId && (obj.Entity.Status >= OrderStatus.Bill))
                {
                    // Example: FullSum 1000 and ResultSum 900 with PayedBonus 0 give SumOrder 1000
                    // and SumCheck 900.
                    _balanceClient.SumOrder = obj.Entity.FullSum;
                    _balanceClient.SumCheck = obj.Entity.ResultSum - _balanceClient.PayedBonus;
                    _subscribesToPay[_orderId].Dispose();
                    // Removing the entry lets a later CollectData for this order subscribe again
                    // through Add.
                    _subscribesToPay.Remove(_orderId);
                }
            }
            catch (Exception ex)
            {
                PluginContext.Log.Error($"{ex}");
                throw new PaymentActionFailedException(ex.Message);
            }
        }
        #endregion
        public bool OnPreliminaryPaymentEditing(IOrder order, IPaymentItem paymentItem, IUser cashier, IOperationService operationService, IReceiptPrinter printer, IViewManager viewManager, IPaymentDataContext context)
        {
            return true;
        }
        public void EmergencyCancelPaymentSilently(decimal sum, Guid? orderId, Guid paymentTypeId, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, IReceiptPrinter printer, IPaymentDataContext context)
        {
        }
        /// <summary>
        /// Returns false whenever bonus data from CollectData is held on this instance, and true
        /// otherwise.
        /// </summary>
        public bool CanPaySilently(decimal sum, Guid? orderId, Guid paymentTypeId, IPaymentDataContext context)
        {
            if (_balanceClient != null)
            {
                return false;
            }
            return true;
        }
        public void Dispose()
        {
        }
        public void EmergencyCancelPayment(decimal sum, Guid? orderId, Guid paymentTypeId, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, IReceiptPrinter printer, IViewManager viewManager, IPaymentDataContext context)
        {
        }
        #region Срабатывает после того как добавлен метод оплаты
        public void OnPaymentAdded(IOrder order, IPaymentItem paymentItem, IUser cashier, IOperationService operationService, IReceiptPrinter printer, IViewManager viewManager, IPaymentDataContext context)
        {
            try
            {
                IEditSession session = operationService.CreateEditSession();
                // Credentials are taken by PIN anew on each call and used only for this submit.
                ICredentials Credentials = PluginContext.Operations.AuthenticateByPin("PIN_PLACEHOLDER");
                if (_balanceClient != null)
                {
                    // All three sum arguments get the bonus amount, so for example a PayedBonus of
                    // 150 makes a payment item of 150.
                    session.ChangePaymentItemSum(_balanceClient.PayedBonus, _balanceClient.PayedBonus, _balanceClient.PayedBonus, paymentItem, order);
                    operationService.SubmitChanges(Credentials, session);
                }
                else
                {
                    viewManager.ShowErrorPopup(Resources.ErrorPaymentAdd);
                    // The popup tells the cashier, and the exception fails the payment.
                    throw new PaymentTypeConfigurationException(paymentItem.Id, Resources.ErrorPaymentAdd);
                }
            }
            catch (Exception e)
            {
                PluginContext.Log.Error(e.Message);
                throw new PaymentActionFailedException(e.Message);
            }
        }
        #endregion
        public void OnPaymentDeleting(IOrder order, IPaymentItem paymentItem, IUser cashier, IReceiptPrinter printer, IViewManager viewManager, IPaymentDataContext context)
        {
        }
        public void ReturnPaymentWithoutOrder(decimal sum, Guid? orderId, Guid paymentTypeId, IPointOfSale pointOfSale, IUser cashier, IReceiptPrinter printer, IViewManager viewManager)
        {
        }
        public void PaySilently(decimal sum, IOrder order, IPaymentItem paymentItem, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, IReceiptPrinter printer, IPaymentDataContext context)
        {
        }
        public void ReturnPayment(decimal sum, Guid? orderId, Guid paymentTypeId, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, IReceiptPrinter printer, IViewManager viewManager, IPaymentDataContext context)
        {
        }
        #region Срабатывает с нажатием кнопки провести после добавления способа оплаты
        public void Pay(decimal sum, IOrder order, IPaymentItem paymentItem, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, IOperationService operationService, IReceiptPrinter printer, IViewManager viewManager, IPaymentDataContext context)
        {
            try
            {
                // With no bonus data, Pay returns without sending anything.
                if (_balanceClient!=null)
                {
                    // A bonus of exactly 0.01 is treated as zero before the sums are computed;
                    // e.g. ResultSum 500 then sends SumCheck 500 rather than 499.99.
                    if (_balanceClient.PayedBonus == 0.01m)
                    {
                        _balanceClient.PayedBonus = 0m;
                    }
                    // The sums are recomputed from the order at pay time, replacing any values
                    // BeforeDoCheque stored; e.g. ResultSum 800 and PayedBonus 200 send SumCheck
                    // 600.
                    _balanceClient.SumOrder = order.FullSum;
                    _balanceClient.SumCheck = order.ResultSum - _balanceClient.PayedBonus;
                    // The response is not used; a failure shows up only if SendRequest throws,
                    // which brings up the error popup and fails the payment.
                    HttpClientDravaren.SendRequest<ClientInfo>(DravarenConstans.PostRequest, "bonus", _balanceClient);
                }
            }
            catch (Exception e)
            {
                viewManager.ShowErrorPopup(Resources.ErrorPaymentPay);
                PluginContext.Log.Error("Pay error - ", e);
                throw new PaymentActionFailedException(e.Message);
            }
        }
        #endregion
        /// <summary>
        /// Returning null gives this remoting object an unlimited lease, so it is not reclaimed
        /// while the host still holds a proxy to it.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
