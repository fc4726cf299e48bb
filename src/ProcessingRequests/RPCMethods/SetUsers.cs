/*
 * Builds the same id and name list of front users that GetUsers returns, wraps it in an
 * RpcRequestConstructor for the GetUsers method, and logs that object's ResultRequest text, or an
 * empty string when it is null. Errors follow the service's pattern: JSON-RPC errors are logged
 * and rethrown, and others are wrapped as code -27000.
 */
namespace LormeDor.Plugins.Front.Dravaren.ProcessingRequests.RPCMethods {
    using AustinHarris.JsonRpc;
    using LormeDor.Plugins.Front.Dravaren.ProcessingRequests.DTOs;
    using Resto.Front.Api;
    using System;
    using System.Collections.Generic;

    class SetUsers {
        public void SetUsersMethod() {
            try {
                var userList = new List<Users>();
                foreach (var user in PluginContext.Operations.GetUsers())
                    userList.Add(new Users { guid = user.Id.ToString(), name = user.Name });
                RpcRequestConstructor<Users[]> dravarenResponse = new RpcRequestConstructor<Users[]>("GetUsers", userList.ToArray());
                PluginContext.Log.Info(dravarenResponse.ResultRequest ?? "");
            } catch (JsonRpcException ex) {
                PluginContext.Log.Error($"Error in GetUsers method {ex}");
                throw ex;
            } catch (Exception ex) {
                PluginContext.Log.Error($"Error in GetUsers method {ex}");
                throw new JsonRpcException(-27000, $"Error in GetPayments method {ex}", null);
            }
        }
    }
}
