/*
 * Drives the plug-in's order history path against the fixture's report server. PastOrder pulls a
 * full-data report, keeps the rows of one order and converts them with HistoryHelper into an
 * IntermediateData. The tests feed that into PrintHistory and OrderCreater.CreateOrUpdateOrder and
 * check the printed documents and the terminal's orders. The first test presses the plug-in button
 * with a queued phone and checks the JSON of the report request. The TerminalFixture is shared
 * with LoyaltyTests through the "terminal" collection, which xUnit runs one test at a time. Its
 * text log, input queue, printed list and order list keep growing, so each check looks only at
 * what was added last.
 */
using FrontHost;
using LormeDor.Plugins.Front.Dravaren;
using LormeDor.Plugins.Front.Dravaren.DTOs;
using LormeDor.Plugins.Front.Dravaren.WPFs.ViewOrderHistory.DTOs;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace Dravaren.Tests
{
    /// <summary>Order history read from the stand-in report server: the chain the history windows drive.</summary>
    [Collection("terminal")]
    public class HistoryTests
    {
        /// <summary>
        /// UniqOrderId values of orders that the report server holds; PastOrder keeps only the
        /// report rows carrying the given one.
        /// </summary>
        private static readonly Guid WithDiscount = Guid.Parse("0000f001-0000-4000-8000-000000000101");
        private static readonly Guid DeliveryWithModifiers = Guid.Parse("0000f001-0000-4000-8000-000000000102");
        private static readonly Guid LaterDelivery = Guid.Parse("0000f001-0000-4000-8000-000000000103");

        private readonly TerminalFixture _fixture;

        public HistoryTests(TerminalFixture fixture)
        {
            _fixture = fixture;
        }

        /// <summary>
        /// Asks a FullData report for the span from ten days ago to today, with both dates written
        /// yyyy-MM-dd. It then converts only the rows of the given order, so an order opened before
        /// that span gives the converter no rows.
        /// </summary>
        private static IntermediateData PastOrder(Guid id)
        {
            var report = ApiServer.GetReport<OLAPOrderResponse>(DateTime.Today.AddDays(-10).ToString("yyyy-MM-dd"), DateTime.Today.ToString("yyyy-MM-dd"), ApiServer.TypeRequest.FullData);
            return HistoryHelper.OlapResultToIntermediateData(report.Data.Where(r => r.UniqOrderId == id).ToList());
        }

        [Fact]
        public void HistoryButtonAsksThePreviewOfTheLastDaysForThePhone()
        {
            // The text log holds output from every earlier test, so only the text past this mark
            // is checked.
            var from = _fixture.Text.Length;
            // The queued text answers the phone prompt that the button opens; this phone has no
            // orders on the server, so the plug-in only posts a notification.
            _fixture.Input.Enqueue("+70000000000");
            _fixture.Terminal.Press("Order history by phone");

            Assert.Contains("[NOTIFICATION] Dravaren: No orders found for this phone", _fixture.Text.Substring(from));
            var request = JObject.Parse(_fixture.Server.ReportRequests.Last());
            // Assert.Equal compares sequences item by item, so the group-by fields must also come
            // in this order.
            Assert.Equal(new[] { "PrechequeTime", "Delivery.IsDelivery", "OrderNum", "UniqOrderId.Id", "Delivery.CustomerPhone" },
                request["groupByRowFields"].Select(f => (string)f));
            Assert.Equal(new[] { "DishDiscountSumInt" }, request["aggregateFields"].Select(f => (string)f));
            var range = request["filters"]["OpenDate.Typed"];
            // The from date is today minus the DaysForSearch setting, so a setting of 30 gives a
            // date 30 days back; int.Parse throws if the setting is not a whole number.
            Assert.Equal(DateTime.Today.AddDays(-int.Parse(_fixture.Settings["DaysForSearch"])).ToString("yyyy-MM-dd"), (string)range["from"]);
            Assert.Equal(DateTime.Today.ToString("yyyy-MM-dd"), (string)range["to"]);

            // A phone with orders reaches the history window, which cannot open under Mono.
            from = _fixture.Text.Length;
            // This phone does have orders, so the flow goes past the not-found notice.
            _fixture.Input.Enqueue("79001234567");
            _fixture.Terminal.Press("Order history by phone");
            var text = _fixture.Text.Substring(from);
            Assert.DoesNotContain("No orders found", text);
            Assert.Contains("OrderHistory.ShowPersonOrderHistory", text);
        }

        [Fact]
        public void FullDataReportGivesTheOrderRows()
        {
            var order = PastOrder(DeliveryWithModifiers);

            Assert.Equal(102, order.OrderNumber);
            Assert.Equal("+79001234567", order.DeliveryCustomerPhone);
            Assert.Equal("12 Lenina St, apt 5", order.DeliveryAdress);
            // Assert.Single both checks that the order has exactly one item and returns it.
            Assert.Equal("Pelmeni", Assert.Single(order.Items).DishName);
            // The modifier sold with the dish is not a line of its own.
            var bread = Assert.Single(order.Modifiers);
            Assert.Equal("Bread", bread.ModifierName);
            Assert.Equal(2m, bread.ModifierAmountInt);
            Assert.Equal(51m, order.VATSum);
        }

        [Fact]
        public void PrintHistoryPrintsItemsDiscountAndTotals()
        {
            // This is the terminal's live list; each PrintHistory call appends one document, so
            // Last is the one just printed.
            var printed = _fixture.Terminal.Operations.Printed;

            HistoryHelper.PrintHistory(PastOrder(WithDiscount));
            var bill = printed.Last();
            // Pairs gives left|right for each pair; 2 × 250 + 1 × 100 = 600 matches the full
            // amount checked below, and the total of 550 leaves 50 to the discount.
            Assert.Contains(Pairs(bill), p => p == "Borscht|2   250");
            Assert.Contains(Pairs(bill), p => p == "Kompot|1   100");
            Assert.Contains("Discount: Manager discount", bill.Elements("left").Select(e => e.Value));
            Assert.Equal(600m, Amount(bill, "Full amount:"));
            Assert.Equal(550m, Amount(bill, "Total: "));

            // One discount id, as a plain text, prints too.
            var single = PastOrder(WithDiscount);
            // The cast shows that this order's report gave its discounts as a JArray; its first
            // element's text replaces the array to test the single-value form.
            single.OrderDiscounts = ((JArray)single.OrderDiscounts)[0].ToString();
            HistoryHelper.PrintHistory(single);
            Assert.Contains("Discount: Manager discount", printed.Last().Elements("left").Select(e => e.Value));

            // An order with no discount prints too.
            HistoryHelper.PrintHistory(PastOrder(DeliveryWithModifiers));
            // The modifier gets its own printed pair, with its amount of 2.
            Assert.Contains(Pairs(printed.Last()), p => p == "Bread|2   30");
        }

        /// <summary>
        /// Finds the one pair whose left label matches and parses its right side in the invariant
        /// culture, so the check does not depend on the machine's culture; Single throws if the
        /// label is missing or appears twice.
        /// </summary>
        private static decimal Amount(XElement document, string left) =>
            decimal.Parse((string)document.Elements("pair").Single(p => (string)p.Attribute("left") == left).Attribute("right"), System.Globalization.CultureInfo.InvariantCulture);

        private static string[] Pairs(XElement document) =>
            document.Elements("pair").Select(p => $"{(string)p.Attribute("left")}|{(string)p.Attribute("right")}").ToArray();

        [Fact]
        public void CreateOrUpdateOrderMakesOrExtendsADelivery()
        {
            // The terminal's live order list: a new delivery appears at its end.
            var orders = _fixture.Terminal.Data.Orders;

            // A null order makes CreateOrUpdateOrder create a delivery; passing an existing order
            // adds the lines to that order instead, as the second call shows.
            OrderCreater.CreateOrUpdateOrder(PastOrder(DeliveryWithModifiers), null);
            var created = orders.Last();
            Assert.True(created.IsDelivery);
            Assert.Equal("+79001234567", created.Phone);
            // The delivery address is stored as the delivery's comment.
            Assert.Equal("12 Lenina St, apt 5", created.Comment);
            Assert.Equal("Ivan Petrov", Assert.Single(created.Guests).Name);
            // The modifier, which IntermediateData keeps apart from the dishes, becomes a separate
            // line after the dish, with its amount of 2.
            Assert.Equal(new[] { "Pelmeni x1", "Bread x2" }, created.Items.Select(i => $"{i.Name} x{i.Amount}"));

            OrderCreater.CreateOrUpdateOrder(PastOrder(LaterDelivery), created);
            // Assert.Same shows that no second order was created; the later order's lines were
            // appended to the first.
            Assert.Same(created, orders.Last());
            Assert.Equal(new[] { "Pelmeni x1", "Bread x2", "Borscht x1" }, created.Items.Select(i => $"{i.Name} x{i.Amount}"));

            // A dish with its modifiers is one line that carries them.
            var dish = created.Items[0];
            // Built by hand: the dish of the first line, with the product of the second line,
            // Bread, attached as its assigned modifier.
            var withModifier = new IntermediateData { Items = new List<Item> { new Item { DishId = dish.ProductId, DishAmountInt = 1, AssignedModifier = new List<Modifier> { new Modifier { ModifierId = created.Items[1].ProductId, ModifierAmountInt = 1 } } } } };
            OrderCreater.CreateOrUpdateOrder(withModifier, created);
            Assert.Equal(new[] { "Pelmeni x1", "Bread x2", "Borscht x1", "Pelmeni x1" }, created.Items.Select(i => $"{i.Name} x{i.Amount}"));
            Assert.Equal("Bread", Assert.Single(created.Items.Last().Modifiers).Name);

            var count = orders.Count;
            // Assert.Throws checks the exact type, so the failure must be a plain Exception. The
            // unchanged count shows that no partly built order is left behind.
            Assert.Throws<Exception>(() => OrderCreater.CreateOrUpdateOrder(new IntermediateData(), null));
            Assert.Equal(count, orders.Count);
        }
    }
}
