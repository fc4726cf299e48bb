/*
 * Collects every table of each non-banquet order whose status is below Closed. It marks each table
 * busy with the order's open time and table number, then wraps the array in a GetActiveTables
 * request whose text is logged.
 */
using System.Collections.Generic;
using System.Linq;
using AustinHarris.JsonRpc;
using LormeDor.Plugins.Front.Dravaren.ProcessingRequests.DTOs;
using Resto.Front.Api;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Organization;

namespace LormeDor.Plugins.Front.Dravaren.SendingRequests
{
    class SetActiveTables
    {
        public void SetActiveTablesMethod()
        {
            var orders = PluginContext.Operations.GetOrders().Where(o => o.Status < OrderStatus.Closed && !o.IsBanquetOrder).ToList();

            var tableList = new List<TableStatusInfo>();
            // An order on two tables yields two entries, and a table shared by two orders appears
            // once per order.
            foreach (var order in orders)
            {
                foreach (var table in order.Tables)
                {
                    tableList.Add(new TableStatusInfo()
                    {
                        guid = table.Id.ToString(),
                        openTime = order.OpenTime.ToString(),
                        table = table.Number.ToString(),
                        status = "busy"
                    });
                }
            }

            var response = new RpcRequestConstructor<TableStatusInfo[]>("GetActiveTables", tableList.ToArray());
            PluginContext.Log.Info(response.ResultRequest ?? "");
        }
    }
}
