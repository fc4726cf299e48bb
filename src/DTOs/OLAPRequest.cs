/*
 * Shapes the JSON body of an OLAP report request: the report type, the fields to group rows and
 * columns by, the fields to aggregate, and one date-range filter on the order's open date.
 * Newtonsoft writes each property under the name given in its JsonProperty attribute.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace LormeDor.Plugins.Front.Dravaren.DTOs
{
    /// <summary>
    /// OLAP report request to the back-office report server.
    /// </summary>
    public class OLAPRequest
    {
        [JsonProperty("reportType")]
        public string ReportType { get; set; }

        [JsonProperty("groupByRowFields")]
        public List<string> GroupByRowFields { get; set; }

        [JsonProperty("groupByColFields")]
        public List<object> GroupByColFields { get; set; }

        [JsonProperty("aggregateFields")]
        public List<string> AggregateFields { get; set; }

        [JsonProperty("filters")]
        public Filters Filters { get; set; }
    }

    public class Filters
    {
        /// <summary>
        /// The dotted name is a single JSON key, so the range is written as {"OpenDate.Typed":
        /// {...}} and not as a nested OpenDate object.
        /// </summary>
        [JsonProperty("OpenDate.Typed")]
        public OpendateTyped OpenDateTyped { get; set; }
    }

    public class OpendateTyped
    {
        [JsonProperty("filterType")]
        public string FilterType { get; set; }

        [JsonProperty("periodType")]
        public string PeriodType { get; set; }

        [JsonProperty("from")]
        public string From { get; set; }

        [JsonProperty("to")]
        public string To { get; set; }

        [JsonProperty("includeLow")]
        public bool IncludeLow { get; set; }

        [JsonProperty("includeHigh")]
        public bool IncludeHigh { get; set; }
    }
}
