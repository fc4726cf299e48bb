/*
 * Reserve request body: terminal group, table, items, guest, number, comment, payments and waiter.
 * Several C# names differ from the JSON: Guid maps to id, TableID to tableId and waiter to
 * waiterId. TerminalGroupId and Guid are nullable, so they stay null when absent.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace LormeDor.Plugins.Front.Dravaren.ProcessingRequests.DTOs
{
    public class Reserve
    {
        [JsonProperty("terminalGroupId")]
        public Guid? TerminalGroupId { get; set; }

        [JsonProperty("tableId")]
        public string TableID { get; set; }

        [JsonProperty("items")]
        public List<ItemInOrder> Items { get; set; }

        [JsonProperty("id")]
        public Guid? Guid { get; set; }

        [JsonProperty("guest")]
        public Guest Guest { get; set; }

        [JsonProperty("number")]
        public string Number { get; set; }

        [JsonProperty("comment")]
        public string Comment { get; set; }

        [JsonProperty("payments")]
        public List<PaymentItem> Payments { get; set; }

        [JsonProperty("waiterId")]
        public string waiter { get; set; }
    }
}
