/*
 * Table with its guid, name and the guid of its hall, all held as strings.
 */
namespace LormeDor.Plugins.Front.Dravaren.ProcessingRequests.DTOs
{
    class Tables
    {
        public string guid { get; set; }

        public string name { get; set; }

        public string hallGuid { get; set; }
    }
}
