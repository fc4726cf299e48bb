/*
 * Carries one order as rebuilt from report rows: precheque time, delivery customer, cashier, sums,
 * ids, and separate dish and modifier lists. OrderHistoryWindow turns both lists into grid rows.
 * It later replaces both lists with only the marked rows before passing the object to
 * OrderCreater.
 */
using System;
using System.Collections.Generic;

namespace LormeDor.Plugins.Front.Dravaren.WPFs.ViewOrderHistory.DTOs
{
    public class IntermediateData
    {
        /// <summary>
        /// Nullable, so an order may lack a precheque time.
        /// </summary>
        public DateTime? PrechequeTime { get; set; }

        public string DeliveryCustomerPhone { get; set; }

        public string DeliveryCustomerName { get; set; }

        public string DeliveryAdress { get; set; }

        public string CashRegisterName { get; set; }

        public string Cashier { get; set; }

        public decimal DiscountSum { get; set; }

        public bool IsDelivery { get; set; }

        public decimal DishDiscountSumInt { get; set; }

        public object OrderDiscounts { get; set; }

        public decimal VATSum { get; set; }

        public int OrderNumber { get; set; }

        public Guid UniqOrderId { get; set; }

        /// <summary>
        /// Содержит данные о блюдах заказа
        /// </summary>
        public List<Item> Items { get; set; }

        /// <summary>
        /// Содержит данные о модификаторах заказа
        /// </summary>
        public List<Modifier> Modifiers { get; set; }
    }
}
