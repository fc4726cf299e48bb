/*
 * Shape of the login response: a data object with access and refresh tokens plus the company_id
 * and stuff_id numbers, mapped from snake_case JSON keys.
 */
using Newtonsoft.Json;

namespace LormeDor.Plugins.Front.Dravaren.WPFs.InputLogPas.DTOs
{
    
    public class TokenDTO
    {
        [JsonProperty("data")]
        public Data Data { get; set; }
    }

    /// <summary>
    /// This Data class is separate from the FindClient Data class and is told apart by its
    /// namespace.
    /// </summary>
    public class Data
    {
        [JsonProperty("access_token")]
        public string AccessToken { get; set; }

        [JsonProperty("refresh_token")]
        public string RefreshToken { get; set; }

        [JsonProperty("company_id")]
        public int CompanyId { get; set; }

        [JsonProperty("stuff_id")]
        public int StuffId { get; set; }
    }
}
