// Stand-in for the AustinHarris.JsonRpc library (not served by any package registry here).
// Written from the plug-in's calls: services register their [JsonRpcMethod] methods when they are
// constructed, and JsonRpcProcessor answers one JSON-RPC 2.0 request at a time.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace AustinHarris.JsonRpc
{
    [AttributeUsage(AttributeTargets.Method)]
    public class JsonRpcMethodAttribute : Attribute
    {
        public JsonRpcMethodAttribute(string name = "")
        {
            JsonMethodName = name;
        }

        public string JsonMethodName { get; }
    }

    public class JsonRpcException : Exception
    {
        public JsonRpcException(int code, string message, object data) : base(message)
        {
            this.code = code;
            this.message = message;
            this.data = data;
        }

        public int code { get; }
        public string message { get; }
        public object data { get; }
    }

    /// <summary>
    /// Constructing a service registers its public [JsonRpcMethod] methods, static ones too, under
    /// the attribute's name or else the method's own.
    /// </summary>
    public abstract class JsonRpcService
    {
        protected JsonRpcService()
        {
            var flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;
            foreach (var method in GetType().GetMethods(flags))
            {
                var attribute = method.GetCustomAttribute<JsonRpcMethodAttribute>();
                if (attribute == null)
                    continue;
                var name = string.IsNullOrEmpty(attribute.JsonMethodName) ? method.Name : attribute.JsonMethodName;
                JsonRpcProcessor.Methods[name] = (method.IsStatic ? null : this, method);
            }
        }
    }

    public static class JsonRpcProcessor
    {
        internal static readonly Dictionary<string, (object target, MethodInfo method)> Methods =
            new Dictionary<string, (object, MethodInfo)>();

        /// <summary>
        /// Runs one request and returns the JSON-RPC 2.0 reply. Params go by position or by name;
        /// a missing optional parameter takes its default.
        /// </summary>
        public static Task<string> Process(string request, object sessionId, object context = null)
        {
            // Here sessionId and context are ignored and all services share one method table,
            // whereas the library looks up a separate handler for each session id and makes the
            // context available to the called method.
            return Task.FromResult(Handle(request));
        }

        private static string Handle(string request)
        {
            JToken id = null;
            try
            {
                JObject call;
                try
                {
                    call = JObject.Parse(request);
                }
                catch (JsonException)
                {
                    return Error(null, -32700, "Parse error", null);
                }
                id = call["id"];
                var name = (string)call["method"];
                if (name == null || !Methods.TryGetValue(name, out var entry))
                    return Error(id, -32601, "Method not found", null);

                var parameters = entry.method.GetParameters();
                var values = new object[parameters.Length];
                var given = call["params"];
                for (var i = 0; i < parameters.Length; i++)
                {
                    var p = parameters[i];
                    JToken value = null;
                    if (given is JArray array && i < array.Count)
                        value = array[i];
                    else if (given is JObject named)
                        value = named.Properties().FirstOrDefault(n => string.Equals(n.Name, p.Name, StringComparison.OrdinalIgnoreCase))?.Value;

                    if (value != null)
                        values[i] = value.Type == JTokenType.Null ? null : value.ToObject(p.ParameterType);
                    else if (p.IsOptional)
                        values[i] = p.DefaultValue;
                    else
                        return Error(id, -32602, "Invalid params", $"missing parameter {p.Name}");
                }

                var result = entry.method.Invoke(entry.target, values);
                return JsonConvert.SerializeObject(new JObject
                {
                    ["jsonrpc"] = "2.0",
                    ["result"] = result == null ? JValue.CreateNull() : JToken.FromObject(result),
                    ["id"] = id
                });
            }
            catch (TargetInvocationException ex) when (ex.InnerException is JsonRpcException rpc)
            {
                return Error(id, rpc.code, rpc.message, rpc.data);
            }
            catch (TargetInvocationException ex)
            {
                return Error(id, -32603, "Internal error", ex.InnerException?.Message);
            }
            catch (Exception ex)
            {
                return Error(id, -32603, "Internal error", ex.Message);
            }
        }

        private static string Error(JToken id, int code, string message, object data)
        {
            return JsonConvert.SerializeObject(new JObject
            {
                ["jsonrpc"] = "2.0",
                ["error"] = new JObject
                {
                    ["code"] = code,
                    ["message"] = message,
                    ["data"] = data == null ? JValue.CreateNull() : JToken.FromObject(data)
                },
                ["id"] = id
            });
        }
    }
}
