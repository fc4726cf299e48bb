/*
 * Guest data for a reserve, mapped to guid, coins and name; Guid is nullable, so an absent guid
 * stays null.
 */
using Newtonsoft.Json;
using System;

namespace LormeDor.Plugins.Front.Dravaren.ProcessingRequests.DTOs
{
    public class Guest
    {

        [JsonProperty("guid")]
        public Guid? Guid { get; set; }

        [JsonProperty("coins")]
        public int Coins { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }
    }
}
