/*
 * JSON shape of a modifier: its Id, the product it stands for and its price, serialized as id,
 * product and price. The constructor sets all three, and they stay settable.
 */
using Newtonsoft.Json;
using System;

namespace LormeDor.Plugins.Front.Dravaren.ProcessingRequests.DTOs
{
    public class CommonModifier
    {
        public CommonModifier(Guid id, ProductAsItem productAsItem, decimal price)
        {
            Id = id;
            Product = productAsItem;
            Price = price;
        }

        [JsonProperty("id")]
        public Guid Id { get; set; }

        [JsonProperty("product")]
        public ProductAsItem Product { get; set; }

        [JsonProperty("price")]
        public decimal Price { get; set; }
    }
}
