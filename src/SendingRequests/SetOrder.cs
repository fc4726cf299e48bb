using System;
using System.Linq;
using AustinHarris.JsonRpc;
using LormeDor.Plugins.Front.Dravaren.Properties;
using LormeDor.Plugins.Front.Dravaren.ProcessingRequests;
using Resto.Front.Api;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Organization.Sections;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.Data.Print;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.Exceptions;

namespace LormeDor.Plugins.Front.Dravaren.SendingRequests
{
    /// <summary>
    /// Prints a bill for one order that has tables, then builds a GetOrder request from that order.
    /// </summary>
    class SetOrder
    {
        public void SetOrderMethod()
        {
            try
            {
                var credentials = PluginContext.Operations.AuthenticateByPin(AppSettings.Default.Pin);
                IOrder order = null;

                // Keeps the last open order in the list that has at least one table. The order
                // stays null when no open order has a table.
                foreach (var item in PluginContext.Operations.GetOrders())
                {
                    if (item.Tables.FirstOrDefault() != null && item.Status < OrderStatus.Closed)
                    {
                        order = item;
                    }
                }

                // Printing happens before the request is built, so a print failure means no
                // request is built; with no order there is no bill, and the request is still built.
                if (order != null)
                    PluginContext.Operations.PrintBillCheque(credentials, order, default(PrinterSelectionMode));

                var response = new RpcRequestConstructor<IOrder>("GetOrder", order);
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
                // Failures other than JSON-RPC errors become a JSON-RPC error with code -27000.
                throw new JsonRpcException(-27000, $"Error in GetHalls method {e}", null);
            }
        }
    }
}
