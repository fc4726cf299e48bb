/*
 * Tells the server over the web socket which tables an order occupies and whether they are busy or
 * free, sent as a "TableStatusChange" RPC. The order is looked up again by id so the current
 * status is used, not the status of the handled snapshot. If the lookup fails, the tables are
 * reported free.
 */
using LormeDor.Plugins.Front.Dravaren.SendingRequests.DTOs;
using Resto.Front.Api;
using System;
using System.Collections.Generic;

namespace LormeDor.Plugins.Front.Dravaren.SendingRequests
{
    internal class EntityChangedRequestSender
    {
        public static void TableStatusChanged(OrderPart handledOrder)
        {
            PluginContext.Log.Error("tableStatusChanged started");

            // The handled part carries only the id, tables and number used below, so the live
            // order is fetched to read its current status and open time.
            var realOrder = PluginContext.Operations.TryGetOrderById(handledOrder.Id);

            if (realOrder != null)
            {
                PluginContext.Log.Info($"line 22 {realOrder.Status}");

                // An open order (New or Bill) keeps its tables busy, as GetActiveTables reports
                // them; a closed or deleted one frees them.
                var status = realOrder.Status < Resto.Front.Api.Data.Orders.OrderStatus.Closed ? "busy" : "free";

                if (status != null)
                {
                    List<TableStatusInfo> tables = new List<TableStatusInfo>();

                    // One entry is built per table of the order, and all entries share one status,
                    // open time and order number.
                    foreach (var table in realOrder.Tables)
                    {
                        tables.Add(new TableStatusInfo()
                            {
                                guid = table.Id.ToString(),
                                status = status,
                                openTime = realOrder.OpenTime.ToString("yyyy-MM-ddTHH:mm:sszzzz"),
                                orderNumber = realOrder.Number.ToString(),
                            }
                        );
                    }

                    RpcRequestConstructor<List<TableStatusInfo>> request = new RpcRequestConstructor<List<TableStatusInfo>>("TableStatusChange", tables);
                    // The method name doubles as the log label for the send.
                    WebSocketClient.GetInstance().SendAndLog("TableStatusChange", request.ResultRequest);
                }


            }
            else
            {
                // The order no longer exists, so its tables are released. The snapshot supplies
                // the table ids and number, and the current time stands in as open time.
                PluginContext.Log.Info($"Couldn't find order with id {handledOrder.Id}");

                List<TableStatusInfo> tables = new List<TableStatusInfo>();

                foreach (var table in handledOrder.Tables)
                {

                    tables.Add(new TableStatusInfo()
                        {
                            guid = table.Id.ToString(),
                            status = "free",
                            openTime = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:sszzzz"),
                            orderNumber = handledOrder.Number.ToString(),
                        }
                    );
                }

                RpcRequestConstructor<List<TableStatusInfo>> request = new RpcRequestConstructor<List<TableStatusInfo>>("TableStatusChange", tables);
                WebSocketClient.GetInstance().SendAndLog("TableStatusChange", request.ResultRequest);
            }


        }
    }
}
