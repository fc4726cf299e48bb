/*
 * Small JSON shapes with Newtonsoft property names for a phone number, a key and a result text.
 */
using Newtonsoft.Json;


namespace LormeDor.Plugins.Front.Dravaren
{
    internal class PhoneDto
    {
        [JsonProperty("phoneNumber")]
        public string PhoneNumber { get; set; }
    }

    internal class KeyDTO
    {
        [JsonProperty("key")]
        public string Key { get; set; }
    }

    internal class CardDTO
    {
        [JsonProperty("Result")]
        public string Result { get; set; }
    }
}
