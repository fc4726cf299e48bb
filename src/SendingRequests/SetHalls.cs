/*
 * Gathers the restaurant sections of every terminal group as Halls records with id and name,
 * builds a GetHalls request from them and logs its text. Failures are logged. JSON-RPC errors are
 * rethrown as they are, and others are wrapped in a new JsonRpcException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AustinHarris.JsonRpc;
using LormeDor.Plugins.Front.Dravaren.ProcessingRequests.DTOs;
using Resto.Front.Api;
using Resto.Front.Api.Data.Organization;

namespace LormeDor.Plugins.Front.Dravaren.SendingRequests
{
    class SetHalls
    {
        private WebSocketClient _webSocketClient { get; set; }

        public SetHalls(WebSocketClient webSocketClient)
        {
            _webSocketClient = webSocketClient;
        }

        public void SetHallsMethod()
        {
            try
            {
                var hallsList = new List<Halls>();
                foreach (ITerminalsGroup group in PluginContext.Operations.GetTerminalsGroups())
                {
                    foreach (var section in PluginContext.Operations.GetTerminalsGroupRestaurantSections(group))
                    {
                        var hall = new Halls()
                        {
                            guid = section.Id.ToString(),
                            name = section.Name,
                        };
                        // List.Contains uses the default equality of Halls, so a section reached
                        // through several groups is skipped only if that type treats two records
                        // with the same values as equal.
                        if (!hallsList.Contains(hall))
                        {
                            hallsList.Add(hall);
                        }
                    }
                    
                }

                var response = new RpcRequestConstructor<Halls[]>("GetHalls", hallsList.ToArray());
                PluginContext.Log.Info(response.ResultRequest ?? "");
            }
            catch (JsonRpcException e)
            {
                PluginContext.Log.Error($"Error in GetHalls method {e}");
                throw e;
            }
            catch (Exception e)
            {
                PluginContext.Log.Error($"Error in GetHalls method {e}");
                // Non-JSON-RPC failures are wrapped with code -27000, and the original exception
                // text goes into the message.
                throw new JsonRpcException(-27000, $"Error in GetHalls method {e}", null);
            }

        }
    }
}
