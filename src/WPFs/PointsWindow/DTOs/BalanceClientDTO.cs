/*
 * Shape of a client balance record: client_id and crm_id, order and check sums and the bonus paid,
 * mapped from snake_case JSON keys.
 */
using Newtonsoft.Json;

namespace LormeDor.Plugins.Front.Dravaren.WPFs.PointsWindow.DTOs
{
    public class BalanceClientDTO
    {
        [JsonProperty("client_id")]
        public string ClientId { get; set; }

        [JsonProperty("crm_id")]
        public string CrmId { get; set; }

        [JsonProperty("sum_order")]
        public decimal SumOrder { get; set; }

        [JsonProperty("sum_check")]
        public decimal SumCheck { get; set; }

        [JsonProperty("payed_bonus")]
        public decimal PayedBonus { get; set; }
    }
}
