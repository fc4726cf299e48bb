/*
 * Payment line of a reserve. The C# names differ from the JSON names: Guid is written as
 * paymentTypeId and Kind as paymentTypeKind.
 */
using System;
using Newtonsoft.Json;

namespace LormeDor.Plugins.Front.Dravaren.ProcessingRequests.DTOs
{
    public class PaymentItem
    {
        [JsonProperty("paymentTypeId")]
        public Guid Guid { get; set; }

        [JsonProperty("sum")]
        public decimal Sum { get; set; }

        [JsonProperty("paymentTypeKind")]
        public string Kind { get; set; }
    }
}
