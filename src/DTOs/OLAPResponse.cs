/*
 * Receives the rows of the OLAP sales report. Newtonsoft maps the data array onto OrderResult rows
 * for a full request or PreviewResult rows for a preview, matching each property by the field name
 * in its JsonProperty attribute. Each row is one group of the requested row fields, so one order
 * can take several rows when dish fields are among them.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace LormeDor.Plugins.Front.Dravaren.DTOs
{
    /// <summary>
    /// Report rows of a FullData request; JSON names are the report fields that ApiServer requests.
    /// </summary>
    public class OLAPOrderResponse
    {
        [JsonProperty("data")]
        public List<OrderResult> Data { get; set; }
    }

    /// <summary>
    /// Report rows of a Preview request.
    /// </summary>
    public class OLAPPreviewResponse
    {
        [JsonProperty("data")]
        public List<PreviewResult> Data { get; set; }
    }

    public class OrderResult
    {
        /// <summary>
        /// Dotted names such as UniqOrderId.Id are single keys of the row object, not nested paths.
        /// The value must parse as a Guid, or deserialization fails.
        /// </summary>
        [JsonProperty("UniqOrderId.Id")]
        public Guid UniqOrderId { get; set; }

        [JsonProperty("Delivery.CustomerPhone")]
        public string DeliveryCustomerPhone { get; set; }

        [JsonProperty("Delivery.CustomerName")]
        public string DeliveryCustomerName { get; set; }

        [JsonProperty("Delivery.Address")]
        public string Address { get; set; }

        [JsonProperty("Delivery.IsDelivery")]
        public bool IsDelivery { get; set; }

        /// <summary>
        /// This property is nullable, so a JSON null here deserializes. The non-nullable fields,
        /// such as OrderNum, IsDelivery or the decimals, make Newtonsoft throw on a null value.
        /// </summary>
        [JsonProperty("PrechequeTime")]
        public DateTime? PrechequeTime { get; set; }

        [JsonProperty("OrderNum")]
        public int OrderNum { get; set; }

        [JsonProperty("Cashier")]
        public string Cashier { get; set; }

        [JsonProperty("CashRegisterName")]
        public string CashRegisterName { get; set; }

        /// <summary>
        /// Typed as object, so Newtonsoft keeps whatever token arrives, for example a JArray for a
        /// list or a plain string, and callers must test its shape.
        /// </summary>
        [JsonProperty("OrderDiscount.Type.IDs")]
        public object OrderDiscounts { get; set; }

        [JsonProperty("DishId")]
        public Guid DishId { get; set; }

        [JsonProperty("DishName")]
        public string DishName { get; set; }

        [JsonProperty("DishType")]
        public string DishType { get; set; }

        [JsonProperty("DishSize")]
        public string Size { get; set; }

        [JsonProperty("DishAmountInt")]
        public decimal DishAmountInt { get; set; }

        [JsonProperty("SoldWithDish")]
        public object SoldWithDish { get; set; }

        [JsonProperty("DishDiscountSumInt")]
        public decimal DishDiscountSumInt { get; set; }

        [JsonProperty("DiscountSum")]
        public decimal DiscountSum { get; set; }

        [JsonProperty("VAT.Sum")]
        public decimal VATSum { get; set; }
    }

    public class PreviewResult
    {
        [JsonProperty("UniqOrderId.Id")]
        public Guid UniqOrderId { get; set; }

        [JsonProperty("PrechequeTime")]
        public DateTime? PrechequeTime { get; set; }

        [JsonProperty("Delivery.IsDelivery")]
        public bool IsDelivery { get; set; }

        [JsonProperty("OrderNum")]
        public int OrderNum { get; set; }

        [JsonProperty("Delivery.CustomerPhone")]
        public string DeliveryCustomerPhone { get; set; }

        [JsonProperty("DishDiscountSumInt")]
        public decimal DishDiscountSumInt { get; set; }
    }
}
