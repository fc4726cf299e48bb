using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Resto.Front.Api;
using Resto.Front.Api.Data.Common;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.Exceptions;
using LormeDor.Plugins.Front.Dravaren.Properties;
using LormeDor.Plugins.Front.Dravaren.ProcessingRequests.DTOs;

namespace LormeDor.Plugins.Front.Dravaren.ProcessingRequests
{
    /// <summary>
    /// Класс для вспомогательных методов Front
    /// </summary>
    public static class Helpers
    {

        /// <summary>
        /// Метод добавления наличного, кредитного платежа и скидки
        /// </summary>
        /// <param name="reserveId">Id бронирования заказа</param>
        /// <param name="credentials">Данные о пользователе</param>
        /// <param name="payments">Данные о полученных из Dravaren платежей</param>
        /// <param name="tips">Данные о полученных чаевых</param>
        /// <param name="surcharges">Данные о скидке</param>
        public static bool PayOrder(Guid reserveId, ICredentials credentials, List<PaymentItem> payments, Tip tips, List<Surcharge> surcharges)
        {
            try
            {

                // An unknown id throws here and the catch below reports it.
                var order = PluginContext.Operations.GetOrderById(reserveId);

                // A closed or deleted order counts as already settled and reports success, so a
                // repeated request does not pay it twice.
                if (order.Status >= OrderStatus.Closed)
                {
                    PluginContext.Log.Info($"Order {order.Id} was closed or deleted.");
                    return true;
                }

                // The totals below are only logged; they are never compared with each other or
                // used to decide whether to pay.
                var totalSum = payments.Sum(s => s.Sum);


                var totalPrepaySum = order.ResultSum - order.Payments.Where(w => w.IsPrepay)
                    .Sum(s => s.Sum);

                if (surcharges != null)
                {
                    // Surcharges are subtracted from the received payments only for the log line.
                    // For example, payments of 1200 and surcharges of 200 log 1000.
                    totalSum -= surcharges.Sum(s => s.Sum);
                    PluginContext.Log.Info($"Total amount including prepayment - { totalPrepaySum } , amount received from server - { totalSum } ||  + surchages = { surcharges.Sum(s => s.Sum) }");
                }
                else
                {
                    PluginContext.Log.Info($"Total amount including prepayment - {totalPrepaySum} , amount received from server - {totalSum}");
                }
                // Returning false here, before any change, lets the caller retry while the order
                // is locked or cannot be edited.
                if (!PluginContext.Operations.CheckCanEditOrder(credentials, order))
                {
                    PluginContext.Log.Info($"Unable to pay order {order.Number}. Try again later.");
                    return false;
                }

                var addOrder = PluginContext.Operations.GetOrderById(reserveId);

                // An order in Bill status has its bill cancelled first so that payments and
                // discounts can be changed.
                if (addOrder.Status == OrderStatus.Bill)
                {
                    PluginContext.Operations.CancelBill(credentials, addOrder);
                }

                // The order is read again after CancelBill because the earlier object no longer
                // reflects the order's current state; the edit session works on this fresh copy.
                addOrder = PluginContext.Operations.GetOrderById(reserveId);
                var session = PluginContext.Operations.CreateEditSession();

                // Delete other payment types
                if (addOrder.Payments.Count != 0)
                {
                    // Only non-prepaid payments are removed, so prepayments stay on the order and
                    // the received payments are added alongside them.
                    foreach (var payment in addOrder.Payments.Where(w => !w.IsPrepay))
                    {
                        session.DeletePaymentItem(payment, addOrder);
                        PluginContext.Log.Info($"Delete type = { payment.Type.Kind }, sum = { payment.Sum }");
                    }
                }

                // Add and register the purchase of the necessary payment types  
                foreach (var payment in payments)
                {
                    session.AddPaymentItem(payment.Sum, null, GetPaymentType(payment), addOrder);
                    PluginContext.Log.Info($"Added type = { payment.Kind }, sum = { payment.Sum }");
                }

                // Search and register a discount from Dravaren
                if (surcharges != null)
                {
                    foreach (var surcharge in surcharges)
                    {
                        var discountType = PluginContext.Operations.TryGetDiscountTypeById(surcharge.SurchargesTypeId);
                        if (discountType == null)
                        {
                            // This exception is caught below: staff see the failure warning and
                            // the method returns false, and none of the session's changes are
                            // submitted.
                            throw new Exception($"Could't find SurchargesTypeId with id - { surcharge.SurchargesTypeId }");
                        }
                        else
                        {
                            // An existing discount of the same type is removed before the new sum
                            // is added, so a repeated request replaces the discount rather than
                            // stacking a second one.
                            var discount = addOrder.Discounts?.FirstOrDefault(o => surcharge.SurchargesTypeId == o.DiscountType.Id);
                            if (discount != null)
                            {
                                session.DeleteDiscount(discount, addOrder);
                                PluginContext.Log.Info($"Delete type = {discount.DiscountType.Name}");
                            }  
                        }
                        session.AddFlexibleSumDiscount(surcharge.Sum, discountType, addOrder);
                        PluginContext.Log.Info($"Added SurchargesType  {discountType.Name}, sum = { surcharge.Sum }");
                    }
                }

                // Add tips
                AddTipsToOrder(addOrder, tips, credentials);

                PluginContext.Operations.SubmitChanges(credentials, session);

                // The order is read again after a one-second pause so that PayOrder is called on
                // the state that includes the submitted changes and the tip.
                Thread.Sleep(1000);
                addOrder = PluginContext.Operations.GetOrderById(reserveId);
                
                PluginContext.Operations.PayOrder(credentials, addOrder, null);
                                
                // The notice uses the first table of the order, as does the warning in the catch
                // block; an order with no table, such as a delivery, shows none.
                PluginContext.Operations.AddNotificationMessage(
                $"{Resources.Table} {order.Tables.FirstOrDefault()?.Number} {Resources.TablePayed}.",
                $"{"Dravaren"}", null);
                PluginContext.Log.Info("Remote payment processed successfully. ");
                return true;
            }
            catch (Exception ex)
            {

                // The order is looked up again here because the variable from the try block cannot
                // be used in this block; it may not exist or have no table.
                PluginContext.Operations.AddWarningMessage($"{Resources.Table} {PluginContext.Operations.TryGetOrderById(reserveId)?.Tables.FirstOrDefault()?.Number} { Resources.TableNorPayed}", "Dravaren", null);
                PluginContext.Log.Error($"Error in AddPayOrder method {ex}");
                return false;
            }

        }

        /// <summary>
        /// Метод получения типа оплаты
        /// </summary>
        /// <param name="payment">Данные о платеже</param>
        public static IPaymentType GetPaymentType(PaymentItem payment)
        {
            // Returns the payment type whose id equals the received Guid; an unknown id fails the
            // payment with its own message.
            return PluginContext.Operations.TryGetPaymentTypeById(payment.Guid)
                ?? throw new Exception($"Could't find PaymentTypeId with id - { payment.Guid }");
        }

        /// <summary>
        /// Метод добавления чаевых
        /// </summary>
        /// <param name="order">Заказ</param>
        /// <param name="tips">Данные о чаевых</param>
        /// <param name="credentials">Данные о пользователе</param>
        private static void AddTipsToOrder(IOrder order, Tip tips, ICredentials credentials)
        {
            if (tips == null)
                return;
            PluginContext.Log.Info("Adding tip to order");

            // Picks the first donation type compatible with the order that offers the payment type
            // whose id equals TipTypeId.
            var donationType = PluginContext.Operations.GetDonationTypesCompatibleWith(order).FirstOrDefault(dt =>
                dt.PaymentTypes.Any(pt =>
                    pt.Id == tips.TipTypeId));
            if (donationType == null)
            {
                throw new Exception($"Could't find TipTypeId with id - { tips.TipTypeId }");
            }
            var paymentType = donationType.PaymentTypes
                .FirstOrDefault(pt => pt.Id == tips.TipTypeId);

            // The tip is added by its own call with the credentials, separately from the edit
            // session used for payments and discounts.
            PluginContext.Operations.AddDonation(credentials, order, donationType, paymentType, null, true, tips.Sum);

            PluginContext.Log.Info($"Tip '{tips.Sum}' added. Order '{order.Number}' id '{order.Id}'");
        }
    }
}
