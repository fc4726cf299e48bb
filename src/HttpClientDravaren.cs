/*
 * Sends JSON requests to the configured UrlForRequest service and keeps the bearer token between
 * calls in authData.json in the plugin data folder. After an Auth call SendRequest writes the
 * file, and GetAuthDataContent reads it back for every other call. A successful Auth must
 * therefore come first for later calls to carry a token.
 */
using LormeDor.Plugins.Front.Dravaren.Properties;
using LormeDor.Plugins.Front.Dravaren.WPFs.InputLogPas.DTOs;
using Newtonsoft.Json;
using Resto.Front.Api;
using System.IO;
using System.Net;
using System.Text;

namespace LormeDor.Plugins.Front.Dravaren
{
    public static class HttpClientDravaren
    {
        /// <summary>
        /// Computed once, when the class is first used.
        /// </summary>
        private static readonly string _authPath = Path.Combine(PluginContext.Integration.GetDataStorageDirectoryPath(), "authData.json");

        /// <summary>
        /// Sends a request of a kind named by DravarenConstans to UrlForRequest/path with the body as
        /// JSON and returns the reply as T. Every kind but Auth carries the saved access token; the
        /// token that Auth returns is saved in authData.json. An HTTP error status throws.
        /// </summary>
        public static T SendRequest<T>(string requestType, string path, object body = null)
        {
            var request = (HttpWebRequest)WebRequest.Create(AppSettings.Default.UrlForRequest + "/" + path);
            // Every kind but Get goes as POST, Refresh and Auth included.
            request.Method = requestType == DravarenConstans.GetRequest ? "GET" : "POST";
            request.ContentType = "application/json";
            request.Timeout = 10000;
            if (requestType != DravarenConstans.AuthRequest)
            {
                var token = JsonConvert.DeserializeObject<TokenDTO>(GetAuthDataContent(_authPath));
                // With no file or no token in it, the header is sent as Bearer followed by
                // nothing.
                request.Headers.Add("Authorization", "Bearer " + token?.Data?.AccessToken);
            }
            if (body != null)
            {
                var bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(body));
                using (var dataStream = request.GetRequestStream())
                {
                    dataStream.Write(bytes, 0, bytes.Length);
                }
            }

            string content;
            // Both response and reader are disposed after the body is read.
            using (var response = request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                content = reader.ReadToEnd();
            }
            if (requestType == DravarenConstans.AuthRequest)
            {
                // The reply is saved unchanged, so the file holds the JSON that TokenDTO later
                // reads.
                File.WriteAllText(_authPath, content);
            }
            return JsonConvert.DeserializeObject<T>(content);
        }


        private static string GetAuthDataContent(string filePath)
        {
            var content = "";
            // Returns an empty string when the file is absent, which JsonConvert turns into null.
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
