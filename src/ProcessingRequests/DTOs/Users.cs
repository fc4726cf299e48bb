/*
 * User guid and name as strings, with the property names used as JSON names.
 */
namespace LormeDor.Plugins.Front.Dravaren.ProcessingRequests.DTOs
{
    public class Users
    {
        public string guid { get; set; }
        public string name { get; set; }
    }
}
