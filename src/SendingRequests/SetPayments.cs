/*
 * Lists every payment type from the front API as Payment records holding id, name and kind as
 * strings, then builds a GetPayments request from the array and logs its text. Errors are logged
 * under the SetPayments name. JSON-RPC errors are rethrown, and others are wrapped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AustinHarris.JsonRpc;
using LormeDor.Plugins.Front.Dravaren.ProcessingRequests.DTOs;
using Resto.Front.Api;

namespace LormeDor.Plugins.Front.Dravaren.SendingRequests
{
    class SetPayments
    {
        public void SetPaymentsMethod()
        {
            try
            {
                var paymentList = new List<Payment>();

                foreach (var item in PluginContext.Operations.GetPaymentTypes())
                {
                    paymentList.Add(new Payment()
                    {
                        paymentTypeId = item.Id.ToString(),
                        name = item.Name,
                        paymentTypeKind = item.Kind.ToString()
                    });
                }

                var response = new RpcRequestConstructor<Payment[]>("GetPayments", paymentList.ToArray());
                PluginContext.Log.Info(response.ResultRequest ?? "");

            }
            catch (JsonRpcException e)
            {
                PluginContext.Log.Error($"Error in SetPayments method {e}");
                throw e;
            }
            catch (Exception e)
            {
                PluginContext.Log.Error($"Error in SetPayments method {e}");
                // Wrapping uses code -27000, the same code the product and hall methods use, with
                // the original exception text in the message.
                throw new JsonRpcException(-27000, $"Error in SetPayments method {e}", null);
            }
        }
    }
}
