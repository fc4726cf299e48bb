/*
 * Sends JSON-RPC requests to the plug-in through the server and checks its answers against the
 * shared terminal's restaurant data. The calls covered are reference lists, terminal status and
 * ping, open tables and orders, paying orders with surcharges and tips, adding a client by phone,
 * and the QR document. Result sends a call through TerminalFixture.Call, asserts the reply has no
 * error and returns its result; tests that expect a failure use Call directly and read the error.
 * Tests that change shared state, such as the session flag or the product list, put it back in
 * finally blocks.
 */
using FrontHost;
using Newtonsoft.Json.Linq;
using Resto.Front.Api.Data.Orders;
using System;
using System.Linq;
using Xunit;

namespace Dravaren.Tests
{
    /// <summary>Remote calls sent by the service over the socket and answered by the plug-in.</summary>
    [Collection("terminal")]
    public class RemoteCallTests
    {
        /// <summary>
        /// Fixed ids passed as the payment type, the tips payment type and the surcharge type.
        /// PayOrder is expected to resolve ServiceCharge to the "Service charge" discount type and
        /// to keep TipsByCard as the tip's payment type.
        /// </summary>
        private static readonly Guid Cash = Guid.Parse("000000a1-0000-4000-8000-000000000001");
        private static readonly Guid TipsByCard = Guid.Parse("000000a1-0000-4000-8000-000000000003");
        private static readonly Guid ServiceCharge = Guid.Parse("000000e1-0000-4000-8000-000000000001");

        private readonly TerminalFixture _fixture;
        /// <summary>
        /// The shared terminal's data, read once in the constructor; products added to it show up
        /// in the plug-in's answers.
        /// </summary>
        private readonly Restaurant _data;

        public RemoteCallTests(TerminalFixture fixture)
        {
            _fixture = fixture;
            _data = fixture.Terminal.Data;
        }

        private JToken Result(string method, object parameters = null)
        {
            // A call without parameters sends an empty array rather than null.
            var reply = _fixture.Call(method, parameters ?? new object[0]);
            Assert.Null(reply["error"]);
            return reply["result"];
        }

        [Fact]
        public void ConnectsWithItsKeyAndPings()
        {
            // The server's first connection must have come with the Key from the shipped settings.
            Assert.Equal(_fixture.Settings["Key"], _fixture.Server.Keys.First());
            Assert.True(TerminalFixture.WaitUntil(() => _fixture.Frames().Any(f =>
                (string)f["method"] == "Ping" && (string)f["params"]["message"] == "testConnection")));

            // The restart button connects again at once, not on a later reconnect tick.
            var connections = _fixture.Server.Keys.Count;
            _fixture.Terminal.Press("Restart WebSocket client");
            Assert.True(TerminalFixture.WaitUntil(() => _fixture.Server.Keys.Count == connections + 1, 1));
            // The new connection must answer calls.
            Assert.True((bool)Result("Ping", new { message = "testConnection" }));
        }

        [Fact]
        public void ReferenceCallsMatchTheRestaurant()
        {
            var products = Result("GetAllProducts");
            // The products must have the same ids, in the same order, as the restaurant's product
            // list.
            Assert.Equal(_data.Products.Select(p => p.Id.ToString()), products.Select(p => (string)p["guid"]));
            var borscht = products.First(p => (string)p["name"] == "Borscht");
            Assert.Equal("Hot dishes", (string)borscht["category"]);
            // The price is compared as the string "250".
            Assert.Equal("250", (string)borscht["price"]);
            // A product with no category is listed too.
            var tea = new Product { Id = Guid.NewGuid(), Name = "Tea", Price = 80 };
            _data.Products.Add(tea);
            try
            {
                // Tea has no category, so its entry must carry a null category rather than be left
                // out.
                Assert.Null((string)Result("GetAllProducts").Single(p => (string)p["name"] == "Tea")["category"]);
            }
            finally
            {
                // Removed in finally so the other tests see the original product list.
                _data.Products.Remove(tea);
            }

            var halls = Result("GetHalls");
            Assert.Equal(_data.Sections.Select(s => s.Name), halls.Select(h => (string)h["name"]));

            var tables = Result("GetTables");
            Assert.Equal(_data.Tables.Select(t => t.Number.ToString()), tables.Select(t => (string)t["name"]));
            // The first table listed belongs to the first section.
            Assert.Equal(_data.Sections.First().Id.ToString(), (string)tables.First()["hallGuid"]);

            Assert.Equal(_data.Users.Select(u => u.Name), Result("GetUsers").Select(u => (string)u["name"]));

            var payments = Result("GetPayments");
            // Payment kinds are returned as the enum member names.
            Assert.Equal(_data.PaymentTypes.Select(p => p.Kind.ToString()), payments.Select(p => (string)p["paymentTypeKind"]));

            // Only active flexible-sum discount types are offered.
            Assert.Equal(new[] { "Service charge", "Manager discount" }, Result("GetDiscountTypes").Select(d => (string)d["name"]));
        }

        [Fact]
        public void TerminalStatusFollowsTheSessionAndPingChecksItsMessage()
        {
            try
            {
                _fixture.Terminal.Session(false);
                // The status must follow the session flag set on the terminal, closed here and
                // open after the next step.
                Assert.False((bool)Result("GetTerminalStatus")["IsCafeSessionOpen"]);
                _fixture.Terminal.Session(true);
                var status = Result("GetTerminalStatus");
                Assert.True((bool)status["IsCafeSessionOpen"]);
                Assert.True((bool)status["IsMain"]);
            }
            finally
            {
                _fixture.Terminal.Operations.CafeSessionOpen = true;
            }

            Assert.True((bool)Result("Ping", new { message = "testConnection" }));
            // Ping answers true only for the message "testConnection"; any other message gives
            // false, not an error.
            Assert.False((bool)Result("Ping", new { message = "hello" }));
        }

        [Fact]
        public void ActiveTablesAndOrdersByOrderOrTable()
        {
            var order = _fixture.Terminal.CreateOrder(2, "Pelmeni*2");

            Assert.Contains(Result("GetActiveTables"), t => (string)t["table"] == "2" && (string)t["status"] == "busy");

            // tableOrOrder takes either an order id or a table id. An order id returns exactly
            // that order; a table id returns a list that includes it.
            var byOrder = Result("GetOrders", new { tableOrOrder = order.Id.ToString() });
            Assert.Equal(order.Id.ToString(), (string)Assert.Single(byOrder)["Id"]);
            var byTable = Result("GetOrders", new { tableOrOrder = order.Tables[0].Id.ToString() });
            Assert.Contains(byTable, o => (string)o["Id"] == order.Id.ToString());
            _fixture.Terminal.Pay(order, "Cash");
            // Once paid, the order is no longer returned for its id.
            Assert.Empty(Result("GetOrders", new { tableOrOrder = order.Id.ToString() }));

            var error = _fixture.Call("GetOrders", new { tableOrOrder = "table two" })["error"];
            // An argument that is not an id yields an error reply with code -27000 instead of a
            // result.
            Assert.Equal(-27000, (int)error["code"]);
        }

        [Fact]
        public void PayOrderPutsPaymentsSurchargeAndTipThenCloses()
        {
            var order = _fixture.Terminal.CreateOrder(1, "Borscht*2, Kompot");
            // The bill is printed before the order is paid remotely.
            _fixture.Terminal.Operations.PrintBillCheque(null, order, default);

            // One cash payment of 500, a tip of 50 paid by TipsByCard, and a surcharge of 100 of
            // the ServiceCharge type.
            var answer = Result("PayOrder", new
            {
                tableOrOrder = order.Id,
                payments = new[] { new { paymentTypeId = Cash, sum = 500m, paymentTypeKind = "Cash" } },
                tips = new { id = TipsByCard, sum = 50m },
                surcharges = new[] { new { surchargesTypeId = ServiceCharge, sum = 100m } }
            });

            // Here the answer is an object with a result field, while the short payment below
            // comes back as a bare false.
            Assert.True((bool)answer["result"]);
            Assert.Equal(OrderStatus.Closed, order.Status);
            Assert.Equal(500m, Assert.Single(order.Payments).Sum);
            // The surcharge is applied as a discount of the ServiceCharge type, and the tip as a
            // donation with its own payment type.
            Assert.Equal("Service charge", Assert.Single(order.Discounts).DiscountType.Name);
            Assert.Equal(50m, Assert.Single(order.Donations).Sum);
            Assert.Equal(TipsByCard, order.Donations[0].PaymentType.Id);

            // A delivery has no table: it is paid and the answer says so.
            var delivery = _fixture.Terminal.CreateDelivery("70000000001", "Kompot");
            // A delivery has no table, so it can only be named by its order id.
            var paid = Result("PayOrder", new { tableOrOrder = delivery.Id, payments = new[] { new { paymentTypeId = Cash, sum = 100m } } });
            Assert.True((bool)paid["result"]);
            Assert.Equal(OrderStatus.Closed, delivery.Status);
        }

        [Fact]
        public void PayOrderRefusesUnknownSurchargeAndShortPayments()
        {
            var order = _fixture.Terminal.CreateOrder(13, "Borscht");

            var unknown = Result("PayOrder", new
            {
                tableOrOrder = order.Id,
                payments = new[] { new { paymentTypeId = Cash, sum = 250m } },
                surcharges = new[] { new { surchargesTypeId = Guid.NewGuid(), sum = 10m } }
            });
            // An unknown surcharge type refuses the whole call: the order stays new with no
            // payment and no discount applied.
            Assert.False((bool)unknown["result"]);
            Assert.Equal(OrderStatus.New, order.Status);
            Assert.Empty(order.Payments);
            Assert.Empty(order.Discounts);

            // By table id: the open order on that table is paid.
            var shortPaid = Result("PayOrder", new
            {
                tableOrOrder = order.Tables[0].Id,
                payments = new[] { new { paymentTypeId = Cash, sum = 100m } }
            });
            // 100 against the 250 Borscht order is refused, and the order stays new.
            Assert.False((bool)shortPaid);
            Assert.Equal(OrderStatus.New, order.Status);

            // Paid by table, the payments go to one order: the next order on the table stays open.
            var next = _fixture.Terminal.CreateOrder(13, "Kompot");
            // Paid by table id, 250 closes the first order while the newer order on table 13 stays
            // new with no payments.
            Assert.True((bool)Result("PayOrder", new { tableOrOrder = order.Tables[0].Id, payments = new[] { new { paymentTypeId = Cash, sum = 250m } } })["result"]);
            Assert.Equal(OrderStatus.Closed, order.Status);
            Assert.Equal(OrderStatus.New, next.Status);
            Assert.Empty(next.Payments);
        }

        [Fact]
        public void PayByRewardsAddsTheClientByPhone()
        {
            var order = _fixture.Terminal.CreateOrder(12, "Kompot");
            var client = _data.Clients.First();

            Assert.True((bool)Result("PayByRewards", new { guestData = new { phoneNo = client.Phone }, orderId = order.Id }));
            // The client found by phone becomes the order's client.
            Assert.Equal(client.Id, order.ClientId);

            var unknown = _fixture.Call("PayByRewards", new { guestData = new { phoneNo = "70000000000" }, orderId = order.Id })["error"];
            Assert.Equal(-27000, (int)unknown["code"]);
            // An unknown phone gives an error reply with code -27000 and a message naming the
            // number.
            Assert.Equal("Client with number '70000000000' doesn't exist", (string)unknown["message"]);
            // The failed call adds no second guest.
            Assert.Single(order.Guests);
        }

        [Fact]
        public void GetQrGivesTheLinkBetweenTheChequeLines()
        {
            var table = _data.Tables.First();
            var qr = Result("GetQr", new { tableId = table.Id, organizationId = "7" }).ToString();

            // The link is QrUrl, the organizationId and the table id joined by slashes, here with
            // "7" as the organization. A position above 0 means other text precedes it.
            var link = qr.IndexOf($"{_fixture.Settings["QrUrl"]}/7/{table.Id}", StringComparison.Ordinal);
            Assert.True(link > 0);
            Assert.Contains("Scan QR code using your smartphone", qr);
        }
    }
}
