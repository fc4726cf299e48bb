/*
 * Holds a login, a password and a URL as three string properties.
 */
namespace LormeDor.Plugins.Front.Dravaren.WPFs.RefreshTRNData.DTOs
{
    internal class OLAPDataDTO
    {
        public string login { get; set; }

        public string password { get; set; }

        public string URL { get; set; }
    }
}
