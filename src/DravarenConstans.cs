/*
 * Names the request kinds that HttpClientDravaren.SendRequest compares against to pick method,
 * token and saving.
 */
namespace LormeDor.Plugins.Front.Dravaren
{
    class DravarenConstans
    {
        public const string PostRequest = "Post";
        public const string GetRequest = "Get";
        public const string RefreshRequest = "Refresh";
        public const string AuthRequest = "Auth";
    }
}
