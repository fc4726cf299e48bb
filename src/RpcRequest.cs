/*
 * Builds a JSON-RPC 2.0 request string: the constructor fills a JsonRpcStruct with the method
 * name, the parameters and a fresh GUID id, and serializes it with Json.NET into ResultRequest.
 */
using Newtonsoft.Json;
using System;

namespace LormeDor.Plugins.Front.Dravaren
{
    class RpcRequestConstructor<T>
    {
        string _method { get; set; }
        public string ResultRequest { get; set; }
        public RpcRequestConstructor(string _method, T _params)
        {
            JsonRpcStruct<T> request = new JsonRpcStruct<T>();
            request.jsonrpc = "2.0";
            request.method = _method;
            request._params = _params;
            // Each request gets its own id, which lets the other side pair its reply with this
            // call.
            request.id = Guid.NewGuid().ToString();

            ResultRequest = JsonConvert.SerializeObject(request);
        }
    }
    class JsonRpcStruct<T>
    {
        /// <summary>
        /// JsonProperty makes Json.NET serialize these internal properties under the protocol's
        /// names, so _params goes out as "params".
        /// </summary>
        [JsonProperty("jsonrpc")]
        internal string jsonrpc { get; set; }
        [JsonProperty("method")]
        internal string method { get; set; }
        [JsonProperty("params")]
        internal T _params { get; set; }
        [JsonProperty("id")]
        internal string id { get; set; }
    }
}
