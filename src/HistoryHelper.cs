/*
 * Turns the rows of an OLAP reply for one order into an IntermediateData summary and prints it as
 * a guest bill. OlapResultToIntermediateData copies order-level fields from the first row and sums
 * money fields over all rows. ModifyOrder sorts each row into the dish or modifier list.
 * PrintHistory builds the host's XML receipt markup from that summary, looks up product names,
 * prices and discount names in the terminal, and prints it on the receipt printer.
 */
using LormeDor.Plugins.Front.Dravaren.DTOs;
using LormeDor.Plugins.Front.Dravaren.Properties;
using LormeDor.Plugins.Front.Dravaren.WPFs.ViewOrderHistory.DTOs;
using Newtonsoft.Json;
using Resto.Front.Api;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;

namespace LormeDor.Plugins.Front.Dravaren
{
    public static class HistoryHelper
    {
        /// <summary>
        /// apiResponse must hold at least one row, all from the same order; an empty list throws on
        /// apiResponse[0].
        /// </summary>
        public static IntermediateData OlapResultToIntermediateData(List<OrderResult> apiResponse)
        {
            // Phone, name, address, cashier and discounts come from row 0 only. An empty or null
            // address becomes the text Empty, which the bill prints.
            var order = new IntermediateData
            {
                UniqOrderId = apiResponse[0].UniqOrderId,
                DeliveryCustomerPhone = apiResponse[0].DeliveryCustomerPhone,
                DeliveryCustomerName = apiResponse[0].DeliveryCustomerName,
                PrechequeTime = apiResponse[0].PrechequeTime,
                OrderNumber = apiResponse[0].OrderNum,
                DeliveryAdress = string.IsNullOrEmpty(apiResponse[0].Address) ? "Empty" : apiResponse[0].Address,
                Cashier = apiResponse[0].Cashier,
                CashRegisterName = apiResponse[0].CashRegisterName,
                IsDelivery = apiResponse[0].IsDelivery,
                OrderDiscounts = apiResponse[0].OrderDiscounts
            };

            // VAT, the dish sums and the discount are summed over every row, while each row is
            // also sorted into dishes or modifiers.
            foreach (var product in apiResponse)
            {
                order.VATSum += product.VATSum;
                order.DishDiscountSumInt += product.DishDiscountSumInt;
                order.DiscountSum += product.DiscountSum;
                ModifyOrder(product, ref order);
            }
            return order;
        }

        private static void ModifyOrder(OrderResult product, ref IntermediateData order)
        {
            try
            {
                // ToUpper makes the match case-insensitive; other types are skipped, and a null
                // DishType throws.
                switch (product.DishType.ToUpper())
                {
                    case "DISH":
                        // Lists are created on first use, so an order without dishes keeps Items
                        // null, which PrintHistory checks.
                        if (order.Items == null)
                        {
                            order.Items = new List<Item>();
                        }
                        order.Items.Add(new Item
                        {
                            DishId = product.DishId,
                            DishName = product.DishName,
                            DishAmountInt = product.DishAmountInt,
                            DishSize = product.Size
                        });
                        break;
                    case "MODIFIER":
                        // Only modifiers with no SoldWithDish are listed; those sold with a dish
                        // stay off the bill, though the caller still added their sums.
                        if (product.SoldWithDish == null)
                        {
                            if (order.Modifiers == null)
                            {
                                order.Modifiers = new List<Modifier>();
                            }
                            order.Modifiers.Add(new Modifier
                            {
                                ModifierId = product.DishId,
                                ModifierName = product.DishName,
                                ModifierAmountInt = product.DishAmountInt,
                                ModifierSize = product.Size

                            });
                        }
                        break;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        public static void PrintHistory(IntermediateData orderInfo)
        {
            try
            {
                // Null when no receipt printer is found; the document is still built and the miss
                // is reported at the end.
                var printer = PluginContext.Operations.TryGetReceiptChequePrinter();

                var doc = new XElement("doc");

                // The same element is added several times; XElement.Add copies an element that
                // already has a parent, so each use prints as its own separator.
                var lline = new XElement("line");
                doc.Add(lline);

                doc.Add(new XElement("left", $"{Resources.CashRegister}: {orderInfo.CashRegisterName}"));

                doc.Add(new XElement("center", Resources.GuestBill ?? ""));

                doc.Add(new XElement("pair",
                    new XAttribute("left", Resources.Date + ":"),
                    new XAttribute("right", $"{orderInfo.PrechequeTime}")));

                doc.Add(new XElement("pair",
                    new XAttribute("left", $"{Resources.Cashier}: {orderInfo.Cashier}"),
                    new XAttribute("right", $"{Resources.Order} {orderInfo.OrderNumber}")));

                doc.Add(new XElement("left", $"{Resources.Customer}: "));
                doc.Add(new XElement("left", $"{orderInfo.DeliveryCustomerPhone ?? ""}"));
                doc.Add(new XElement("left", $"{orderInfo.DeliveryCustomerName ?? ""}"));


                doc.Add(new XElement("left", $"{Resources.Address}: {orderInfo.DeliveryAdress}"));

                doc.Add(lline);
                doc.Add(new XElement("pair",
                    new XAttribute("left", Resources.NameProduct + " "),
                    new XAttribute("right", Resources.QtyAmout ?? "")));
                doc.Add(lline);

                if (orderInfo.Items != null)
                    foreach (var item in orderInfo.Items)
                    {
                        // Name and price come from the terminal's current product data, not the
                        // report, so a product unknown there is left off and the current catalog
                        // price is printed.
                        var dish = PluginContext.Operations.TryGetProductById(item.DishId);
                        if (dish == null) continue;
                        doc.Add(new XElement("pair",
                            new XAttribute("left", dish.Name ?? ""),
                            new XAttribute("right", $"{Convert.ToInt32(item.DishAmountInt)}   {dish.Price}")));
                    }
                if (orderInfo.Modifiers != null)
                {
                    foreach (Modifier modifier in orderInfo.Modifiers)
                    {
                        var dish = PluginContext.Operations.TryGetProductById(modifier.ModifierId);
                        if (dish == null) continue;
                        doc.Add(new XElement("pair",
                            new XAttribute("left", dish.Name ?? ""),
                            new XAttribute("right", $"{Convert.ToInt32(modifier.ModifierAmountInt)}   {dish.Price}")));
                    }
                }
                // The sales tax line appears only when the current culture is exactly en-US.
                if (CultureInfo.CurrentCulture.Name == "en-US")
                {
                    doc.Add(new XElement("pair",
                    new XAttribute("left", "Sales tax:"),
                    new XAttribute("right", $"{orderInfo.VATSum}")));
                }
                doc.Add(lline);
                // The full amount adds the discount back: with DishDiscountSumInt 900 and
                // DiscountSum 100 it prints 1000, while the total below prints 900.
                doc.Add(new XElement("pair",
                            new XAttribute("left", Resources.FullAmount + ":"),
                            new XAttribute("right", $"{orderInfo.DishDiscountSumInt + orderInfo.DiscountSum}")));

                // OrderDiscounts may hold one GUID or a list of them; a text that parses as a GUID
                // is read as a single one, otherwise as a JSON array. An order with no discount
                // has none.
                if (!string.IsNullOrEmpty(orderInfo.OrderDiscounts?.ToString()))
                {
                    var guids = new List<Guid>();
                    if (Guid.TryParse(orderInfo.OrderDiscounts.ToString(), out var single))
                    {
                        guids.Add(single);
                    }
                    else
                    {
                        // Any other text must be a JSON array of GUIDs, or deserialization throws
                        // into the catch below.
                        guids.AddRange(JsonConvert.DeserializeObject<List<Guid>>(orderInfo.OrderDiscounts.ToString()));
                    }
                    foreach (var guid in guids)
                    {
                        // Discount types the terminal does not know are skipped.
                        var discount = PluginContext.Operations.TryGetDiscountTypeById(guid);
                        if (discount != null) doc.Add(new XElement("left", Resources.Discount + ": " + discount.Name));
                    }

                }
                doc.Add(new XElement("pair",
                            new XAttribute("left", Resources.TotalSum + ": "),
                            new XAttribute("right", $"{orderInfo.DishDiscountSumInt}")));
                doc.Add(lline);

                if (printer != null)
                {
                    PluginContext.Operations.Print(printer, doc);
                    PluginContext.Log.Info("Cheque successfully printed!");
                }
                else
                {
                    PluginContext.Operations.AddNotificationMessage("Cheque printing error, printer not found",
                        "RalberelPayment plugin", null);
                    PluginContext.Log.Warn("Cheque printing error, printer not found");
                }
            }
            catch (Exception exp)
            {
                // Logged, then thrown on to the caller.
                PluginContext.Log.Error("Error printing check for payment info: ", exp);
                throw exp;
            }
        }
    }
}
