/*
 * Table identity as id and number. The class has only this one constructor, so Newtonsoft builds
 * it from JSON through the id and number parameters.
 */
using Newtonsoft.Json;
using System;

namespace LormeDor.Plugins.Front.Dravaren.ProcessingRequests.DTOs
{
    public class Table
    {
        public Table(Guid id, int number)
        {
            Id = id;
            Number = number;
        }

        [JsonProperty("id")]
        public Guid Id { get; set; }

        [JsonProperty("number")]
        public int Number { get; set; }
    }
}
