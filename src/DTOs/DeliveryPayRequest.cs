using Newtonsoft.Json;
using System;

namespace LormeDor.Plugins.Front.Dravaren.DTOs
{
    /// <summary>
    /// Pay request for a closed delivery, in the service's snake_case JSON.
    /// </summary>
    public class DeliveryPayRequest
    {
        public DeliveryPayRequest(string key, Guid orderId, string phone)
        {
            Key = key;
            OrderId = orderId;
            Phone = phone;
        }

        [JsonProperty("key")]
        public string Key { get; set; }

        [JsonProperty("order_id")]
        public Guid OrderId { get; set; }

        [JsonProperty("phone")]
        public string Phone { get; set; }
    }
}
