/*
 * Hall name and guid as strings; with no JsonProperty attributes, the JSON names are the property
 * names.
 */
namespace LormeDor.Plugins.Front.Dravaren.ProcessingRequests.DTOs
{
    class Halls
    {
        public string name { get; set; }
        public string guid { get; set; }
    }
}
