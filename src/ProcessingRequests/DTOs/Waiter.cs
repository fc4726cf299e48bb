/*
 * Waiter data serialized as id, name, cellPhone and code. The single constructor sets all four,
 * and Newtonsoft reads JSON through it by matching its parameter names to the JSON keys.
 */
using Newtonsoft.Json;
using System;

namespace LormeDor.Plugins.Front.Dravaren.ProcessingRequests.DTOs
{
    public class Waiter
    {
        public Waiter(Guid id, string name, string cellPhone, string code)
        {
            Id = id;
            Name = name;
            CellPhone = cellPhone;
            Code = code;
        }

        [JsonProperty("id")]
        public Guid Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("cellPhone")]
        public string CellPhone { get; set; }

        [JsonProperty("code")]
        public string Code { get; set; }
    }
}
