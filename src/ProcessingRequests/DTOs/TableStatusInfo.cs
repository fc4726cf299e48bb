/*
 * Table status entry with guid, status, open time and table, all strings, with property names used
 * as JSON names.
 */
namespace LormeDor.Plugins.Front.Dravaren.ProcessingRequests.DTOs
{
    public class TableStatusInfo
    {
        public string guid { get; set; }
        public string status { get; set; }
        public string openTime { get; set; }
        public string table { get; set; }
    }
}
