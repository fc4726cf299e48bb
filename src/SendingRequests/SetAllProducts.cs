/*
 * Copies every product from the front API into Products records, with id, type and price turned
 * into strings and name, unit, nutrition values, descriptions and foreign name passed through. It
 * then builds a GetAllProducts request and logs its text. Any failure is logged and surfaces as a
 * JsonRpcException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AustinHarris.JsonRpc;
using LormeDor.Plugins.Front.Dravaren.ProcessingRequests.DTOs;
using Resto.Front.Api;

namespace LormeDor.Plugins.Front.Dravaren.SendingRequests
{
    class SetAllProducts
    {
        public void SetAllProductsMethod()
        {
            try
            {
                var productsList = new List<Products>();

                foreach (var item in PluginContext.Operations.GetAllProducts())
                {
                    productsList.Add(new Products()
                    {
                        guid = item.Id.ToString(),
                        name = item.Name,
                        type = item.Type.ToString(),
                        measuringUnitName = item.MeasuringUnitName,
                        price = item.Price.ToString(),
                        foodValueCaloricity = item.FoodValueCaloricity,
                        foodValueCarbohydrate = item.FoodValueCarbohydrate,
                        foodValueProtein = item.FoodValueProtein,
                        foodValueFat = item.FoodValueFat,
                        descriptionForeign = item.DescriptionForeign,
                        foreignName = item.ForeignName,
                        description = item.Description
                    });
                }

                var response = new RpcRequestConstructor<Products[]>("GetAllProducts", productsList.ToArray());
                PluginContext.Log.Info(response.ResultRequest ?? "");
            }
            catch (JsonRpcException e)
            {
                // Errors that are already JSON-RPC errors are logged and rethrown unchanged.
                PluginContext.Log.Error($"Error in GetAllProducts method {e}");
                throw e;
            }
            catch (Exception e)
            {
                PluginContext.Log.Error($"Error in GetAllProducts method {e}");
                // Any other exception becomes a JsonRpcException with code -27000 and a message
                // holding the original exception text, so callers see one exception type.
                throw new JsonRpcException(-27000, $"Error in GetAllProducts method {e}", null);
            }
        }
    }
}
