using Newtonsoft.Json;
using Resto.Front.Api;
using System.IO;
using System.Text;

namespace LormeDor.Plugins.Front.Dravaren
{
    public static class HttpClientDravaren
    {
        private static readonly string _authPath = Path.Combine(PluginContext.Integration.GetDataStorageDirectoryPath(), "authData.json");


        /// <summary>
        /// Returns an empty string when authData.json is missing; the existence check uses the
        /// fixed path, not the argument.
        /// </summary>
        private static string GetAuthDataContent(string filePath)
        {
            var content = "";
            if (File.Exists(_authPath))
            {
                using (var dataStream = File.OpenRead(filePath))
                {
                    
                    var bytes = new byte[dataStream.Length];
                    dataStream.Read(bytes, 0, bytes.Length);
                    content = Encoding.Default.GetString(bytes);
                }
            }
            return content;
        }
    }
}
