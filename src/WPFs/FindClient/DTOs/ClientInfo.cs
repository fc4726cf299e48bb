/*
 * Shape of the client lookup response: a message plus a data object with the client's id, bonus,
 * maximum percent, first name and last name, mapped from snake_case JSON keys.
 */
using Newtonsoft.Json;

namespace LormeDor.Plugins.Front.Dravaren.WPFs.FindClient.DTOs
{
    public class ClientInfo
    {
        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("data")]
        public Data Data { get; set; }
    }

    public class Data
    {
        [JsonProperty("client_id")]
        public string ClientId { get; set; }

        [JsonProperty("bonus")]
        public float Bonus { get; set; }

        [JsonProperty("max_percent")]
        public decimal MaxPercent { get; set; }

        [JsonProperty("first_name")]
        public string FirstName { get; set; }

        [JsonProperty("last_name")]
        public string LastName { get; set; }
    }
}
