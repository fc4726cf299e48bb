/*
 * Holds a login and password pair as plain strings.
 */
namespace LormeDor.Plugins.Front.Dravaren.SendingRequests.DTOs
{
    class UserData
    {
        public string login { get; set; }

        public string password { get; set; }
    }
}
