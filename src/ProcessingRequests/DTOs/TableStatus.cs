/*
 * Status of a table by guid, with the guid of a linked reserve; all are strings and the class is
 * internal.
 */
namespace LormeDor.Plugins.Front.Dravaren.ProcessingRequests.DTOs
{
    class TableStatus
    {
        public string guid { get; set; }

        public string status { get; set; }

        public string reserveGUID { get; set; }
    }
}
