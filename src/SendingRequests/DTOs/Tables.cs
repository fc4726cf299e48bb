/*
 * Two string-only data shapes: a table with name, id and hall id, and a table status entry with
 * id, status text, open time and order number.
 */
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.Data.Organization.Sections;

namespace LormeDor.Plugins.Front.Dravaren.SendingRequests.DTOs
{
    public class Tables
    {
        public string name { get; set; }

        public string guid { get; set; }

        public string hallGuid { get; set; }
    }

    public class TableStatusInfo
    {
        public string guid { get; set; }

        public string status { get; set; }

        public string openTime { get; set; }

        public string orderNumber { get; set; }

    }
}
