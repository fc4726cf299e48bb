/*
 * Tip line in which the tip type Id is written as id and the amount as sum.
 */
using Newtonsoft.Json;
using System;

namespace LormeDor.Plugins.Front.Dravaren.ProcessingRequests.DTOs
{
    public class Tip
    {
        [JsonProperty("id")]
        public Guid TipTypeId { get; set; }

        [JsonProperty("sum")]
        public decimal Sum { get; set; }
    }
}
