/*
 * Walks every terminal group, its restaurant sections and each section's tables, turning each
 * table into a DTOs.Tables record. The records go into a GetTables request whose text is logged.
 * The method catches nothing, so exceptions reach the caller unchanged.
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
    class SetTables
    {
        private WebSocketClient _webSocketClient { get; set; }

        public SetTables(WebSocketClient webSocketClient)
        {
            _webSocketClient = webSocketClient;
        }

        public void SetTablesMethod()
        {
            var tablesList = new List<DTOs.Tables>();
            foreach (ITerminalsGroup group in PluginContext.Operations.GetTerminalsGroups())
            {
                foreach (var section in PluginContext.Operations.GetTerminalsGroupRestaurantSections(group))
                {
                    foreach (var table in section.Tables)
                    {
                        // name holds the table number rather than a text name, and hallGuid links
                        // the table back to the section it was found in.
                        var newTable = new DTOs.Tables() { guid = table.Id.ToString(), name = table.Number.ToString(), hallGuid = section.Id.ToString() };
                        if (!tablesList.Contains(newTable))
                        {
                            tablesList.Add(newTable);
                        }
                    }
                }
            }

            var response = new RpcRequestConstructor<DTOs.Tables[]>("GetTables", tablesList.ToArray());
            PluginContext.Log.Info(response.ResultRequest ?? "");
        }
    }
}
