/*
 * Links delivery orders to a bonus service over HTTP. When a delivery order reaches New status,
 * its phone is looked up and any client found is kept in _bonusDelivery under the order Id. On the
 * payment screen that entry sizes a bonus payment added to the order. Just before the cheque, the
 * entry is removed and the paid and bonus sums are posted. Separately, when EnableDeliveryPay is
 * set, each delivery order that reaches Closed is posted to delivery/pay with the configured key
 * and the phone. HTTP and order-editing calls sit inside try blocks that log failures.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using LormeDor.Plugins.Front.Dravaren.DTOs;
using LormeDor.Plugins.Front.Dravaren.Properties;
using LormeDor.Plugins.Front.Dravaren.WPFs.FindClient.DTOs;
using LormeDor.Plugins.Front.Dravaren.WPFs.PointsWindow.DTOs;
using Resto.Front.Api;
using Resto.Front.Api.Data.Common;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.Editors.Stubs;
using Resto.Front.Api.OperationContexts;
using Resto.Front.Api.UI;

namespace LormeDor.Plugins.Front.Dravaren.Observers
{
    public class DeliveryObserver : IDisposable
    {
        private readonly CompositeDisposable _subscriptions;
        /// <summary>
        /// Bonus clients by delivery order Id. DeliveryOrderCreated fills it,
        /// NavigatingToPaymentScreen reads it, and BeforeDoCheque clears the entry for an order. An
        /// order whose phone found no client has no entry, so the later handlers do nothing for it.
        /// </summary>
        private readonly Dictionary<Guid, ClientInfo> _bonusDelivery = new Dictionary<Guid, ClientInfo>();
        /// <summary>
        /// The payment type used for bonus payments, resolved once at construction. The
        /// payment-screen and cheque handlers recognise the bonus payment on an order by this
        /// type's Id.
        /// </summary>
        private IPaymentType _Quiqobonuses;

        public DeliveryObserver()
        {
            _subscriptions = new CompositeDisposable();
            // The delivery/pay subscription depends only on this setting and is subscribed whether
            // or not the bonus payment type below resolves.
            if (AppSettings.Default.EnableDeliveryPay)
            {
                _subscriptions.Add(PluginContext.Notifications.DeliveryOrderChanged
                .Where(e => e.Entity.Status == OrderStatus.Closed)
                .Subscribe(DeliveryOrderClosed));

            }
            // The bonus payment type must resolve from DefaultPaymentTypeId; without it, the
            // new-order, payment-screen and cheque handlers are never subscribed and a warning is
            // shown instead.
            _Quiqobonuses = PluginContext.Operations.TryGetPaymentTypeById(AppSettings.Default.DefaultPaymentTypeId);
            if (_Quiqobonuses != null)
            {
                _subscriptions.Add(PluginContext.Notifications.DeliveryOrderChanged
                .Where(e => e.Entity.Status == OrderStatus.New)
                .Subscribe(DeliveryOrderCreated));

                _subscriptions.Add(PluginContext.Notifications.NavigatingToPaymentScreen
                .Subscribe(NavigatingToPaymentScreen));

                _subscriptions.Add(PluginContext.Notifications.BeforeDoCheque
                .Subscribe(BeforeDoCheque));
            }
            else
            {
                PluginContext.Operations.AddWarningMessage("DefaultPaymentTypeId not configurated", "Dravaren");
                PluginContext.Log.Info("DefaultPaymentTypeId not configurated");
            }
            PluginContext.Log.Info("DeliveryObserver started");
        }

        private void BeforeDoCheque((IOrder order, IOperationService opService, IViewManager viewManager) obj)
        {
            try
            {
                if (_bonusDelivery.TryGetValue(obj.Item1.Id, out ClientInfo card))
                {
                    var balanceClientDTO = new BalanceClientDTO()
                    {
                        ClientId = card.Data.ClientId,
                        CrmId = "11",
                        SumOrder = obj.Item1.ResultSum,
                    };
                    // Matched by the payment item's type Id against the bonus payment type Id.
                    // Example: ResultSum 1000 with a 300 bonus payment gives SumCheck 700 and
                    // PayedBonus 300.
                    var sum = obj.Item1.Payments.FirstOrDefault(item => item.Type.Id == _Quiqobonuses.Id);
                    if (sum != null)
                    {
                        balanceClientDTO.SumCheck = obj.Item1.ResultSum - sum.Sum;
                        balanceClientDTO.PayedBonus = sum.Sum;
                    }
                    else
                    {
                        balanceClientDTO.SumCheck = obj.Item1.ResultSum;
                        balanceClientDTO.PayedBonus = 0m;
                    }
                    // Removed before the request, so a failing request still leaves no entry and a
                    // later cheque for the same order sends nothing.
                    _bonusDelivery.Remove(obj.Item1.Id);
                    HttpClientDravaren.SendRequest<ClientInfo>(DravarenConstans.PostRequest, "bonus", balanceClientDTO);
                }


            }
            catch (Exception ex)
            {
                PluginContext.Log.Error("DeliveryObserver BeforeDoCheque ex", ex);
            }
        }

        private void NavigatingToPaymentScreen((IOrder order, IPointOfSale arg2, IOperationService arg3, IViewManager arg4, INavigatingToPaymentScreenOperationContext arg5) obj)
        {
            try
            {
                if (_bonusDelivery.TryGetValue(obj.Item1.Id, out ClientInfo card))
                {
                    // Skips orders that already carry a bonus payment, so returning to the payment
                    // screen does not add a second one.
                    if (!obj.Item1.Payments.Any(item => item.Type.Id == _Quiqobonuses.Id))
                    {

                        var order = obj.Item1;
                        var mpercent = new decimal(100);
                        // Caps the bonus at MaxPercent of the order total, then at the client's
                        // balance. Example: ResultSum 2000 and MaxPercent 30 give summax 600; a
                        // Bonus of 450 gives sumPay 450, and a Bonus of 1000 gives sumPay 600.
                        var summax = order.ResultSum * (card.Data.MaxPercent / mpercent);
                        decimal sumPay;

                        if (summax > (decimal)card.Data.Bonus)
                        {
                            sumPay = decimal.Parse(card.Data.Bonus.ToString());
                        }
                        else
                        {
                            sumPay = summax;
                        }

                        // A zero amount, from a zero balance or a zero percent, adds no payment
                        // item.
                        if (sumPay != 0m)
                        {
                            var editorpayment = PluginContext.Operations.CreateEditSession();
                            editorpayment.AddPaymentItem(sumPay, null, _Quiqobonuses, order);
                            // The edit is submitted under the credentials obtained from the
                            // configured Pin.
                            PluginContext.Operations.SubmitChanges(PluginContext.Operations.AuthenticateByPin(AppSettings.Default.Pin), editorpayment);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                PluginContext.Log.Error("DeliveryObserver NavigatingToPaymentScreen ex", ex);
            }
        }

        /// <summary>
        /// Looks the delivery's phone up once and keeps the client found; a phone with no client
        /// keeps nothing.
        /// </summary>
        private void DeliveryOrderCreated(EntityChangedEventArgs<IDeliveryOrder> obj)
        {
            var order = obj.Entity;
            // Further changes to the order while it is still New run this handler again; the
            // stored client stops repeat lookups for the same order.
            if (_bonusDelivery.ContainsKey(order.Id))
            {
                return;
            }
            try
            {
                // The phone is URL-escaped before it goes into the query string.
                var client = HttpClientDravaren.SendRequest<ClientInfo>(DravarenConstans.GetRequest, "clients?phone=" + Uri.EscapeDataString(order.Phone));
                if (client?.Data != null)
                {
                    _bonusDelivery[order.Id] = client;
                }
            }
            catch (Exception ex)
            {
                PluginContext.Log.Error("DeliveryObserver DeliveryOrderCreated ex", ex);
            }
        }

        private void DeliveryOrderClosed(EntityChangedEventArgs<IDeliveryOrder> obj)
        {
            var order = obj.Entity;
            var payDeliveryRequest = new DeliveryPayRequest(AppSettings.Default.Key, order.Id, order.Phone);
            try
            {
                HttpClientDravaren.SendRequest<object>(DravarenConstans.PostRequest, "delivery/pay", payDeliveryRequest);
            }
            catch (Exception ex)
            {
                PluginContext.Log.Error("DeliveryObserver DeliveryOrderClosed ex", ex);
            }
        }

        public void Dispose()
        {
            PluginContext.Log.Info("DeliveryObserver Disposed");
            _subscriptions.Dispose();
        }
    }
}
