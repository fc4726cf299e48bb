/*
 * Tests the plug-in's loyalty HTTP client against the fixture's service, and the bonus steps run
 * by the fixture's terminal. xUnit builds a new instance for each test, so the constructor logs in
 * before every test; no test depends on another having stored a token. Balance reads a client's
 * bonus from the server's data. LastRecord finds the newest recorded request body with a given
 * field value. The delivery tests create an order, open the payment screen, where a bonus payment
 * is added, then pay the order. They then check the write-off record, the payment record and the
 * balance.
 */
using FrontHost;
using LormeDor.Plugins.Front.Dravaren;
using LormeDor.Plugins.Front.Dravaren.WPFs.FindClient.DTOs;
using LormeDor.Plugins.Front.Dravaren.WPFs.InputLogPas.DTOs;
using LormeDor.Plugins.Front.Dravaren.WPFs.PointsWindow.DTOs;
using Newtonsoft.Json.Linq;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Exceptions;
using System;
using System.IO;
using System.Linq;
using System.Net;
using Xunit;

namespace Dravaren.Tests
{
    /// <summary>The loyalty REST calls, against the stand-in service, and the delivery bonus flow.</summary>
    [Collection("terminal")]
    public class LoyaltyTests
    {
        // The request kinds of DravarenConstans.
        private const string Auth = "Auth", Get = "Get", Post = "Post";
        /// <summary>
        /// The payment type that the bonus payments carry in the terminal's data; the tests look it
        /// up by this id.
        /// </summary>
        private static readonly Guid BonusPaymentType = Guid.Parse("72c2277f-8e38-4a4a-ab5c-a8b6bed1c89d");

        private readonly TerminalFixture _fixture;

        public LoyaltyTests(TerminalFixture fixture)
        {
            _fixture = fixture;
            HttpClientDravaren.SendRequest<TokenDTO>(Auth, "auth", new { login = "manager", password = "secret" });
        }

        /// <summary>
        /// Single throws if the server has no client with this id, or more than one.
        /// </summary>
        private decimal Balance(string clientId) => _fixture.Server.Data.Clients.Single(c => c.ClientId == clientId).Bonus;

        /// <summary>
        /// Records are raw JSON bodies, and each is parsed here. A body without the field casts to
        /// null and does not match, and Last throws when no body matches.
        /// </summary>
        private JObject LastRecord(string field, string value) =>
            _fixture.Server.Records.Select(JObject.Parse).Last(r => (string)r[field] == value);

        [Fact]
        public void AuthStoresTheTokenThatLaterRequestsCarry()
        {
            // File.Delete does nothing if the file is absent, so the check below proves that the
            // refused login wrote nothing.
            var authFile = Path.Combine(_fixture.DataFolder, "authData.json");
            File.Delete(authFile);

            var refused = Assert.Throws<WebException>(() =>
                HttpClientDravaren.SendRequest<TokenDTO>(Auth, "auth", new { login = "manager", password = "wrong" }));
            // The server's refusal comes back as a WebException whose response carries the 401
            // status.
            Assert.Equal(HttpStatusCode.Unauthorized, ((HttpWebResponse)refused.Response).StatusCode);
            Assert.False(File.Exists(authFile));

            var token = HttpClientDravaren.SendRequest<TokenDTO>(Auth, "auth", new { login = "manager", password = "secret" });
            // The stored file keeps the reply's shape, with the token under data.access_token.
            Assert.Equal(token.Data.AccessToken, (string)JObject.Parse(File.ReadAllText(authFile))["data"]["access_token"]);
            Assert.Equal(7, token.Data.StuffId);
            // This lookup succeeds only because it carries the token that was just stored.
            Assert.Equal("c-1001", HttpClientDravaren.SendRequest<ClientInfo>(Get, "clients?phone=79001234567").Data.ClientId);
        }

        [Fact]
        public void ClientLookupsAndTheBonusRequest()
        {
            // The same client is found by phone, by card and by key.
            foreach (var query in new[] { "phone=79001234567", "card=4000123412341234", "key=qr-key-1001" })
                Assert.Equal("Ivan", HttpClientDravaren.SendRequest<ClientInfo>(Get, "clients?" + query).Data.FirstName);
            // A card with no client gives a 404, which surfaces as a WebException.
            var unknown = Assert.Throws<WebException>(() => HttpClientDravaren.SendRequest<ClientInfo>(Get, "clients?card=0000"));
            Assert.Equal(HttpStatusCode.NotFound, ((HttpWebResponse)unknown.Response).StatusCode);

            var before = Balance("c-1001");
            var reply = HttpClientDravaren.SendRequest<ClientInfo>(Post, "bonus", new BalanceClientDTO
            {
                ClientId = "c-1001", CrmId = "11", SumOrder = 600m, SumCheck = 590m, PayedBonus = 10m
            });

            // The reply's Bonus is the client's new balance: the old one less the 10 paid in
            // bonus.
            Assert.Equal(before - 10m, (decimal)reply.Data.Bonus);
            var sent = LastRecord("client_id", "c-1001");
            // The DTO reaches the server under snake_case names.
            Assert.Equal(600m, (decimal)sent["sum_order"]);
            Assert.Equal(590m, (decimal)sent["sum_check"]);
            Assert.Equal(10m, (decimal)sent["payed_bonus"]);

            // A loyalty payment added with no client balance chosen fails the payment.
            var operations = _fixture.Terminal.Operations;
            // Single also checks that the plug-in registered exactly one payment system.
            var processor = (PaymentProcessor)operations.PaymentSystems.Single();
            var order = _fixture.Terminal.CreateOrder(2, "Kompot");
            // Made by hand rather than through the payment screen, so no client balance has been
            // chosen for it.
            var payment = new PaymentItem { Id = Guid.NewGuid(), Type = _fixture.Terminal.Data.PaymentTypes.Single(p => p.Id == BonusPaymentType), Sum = 100m };
            Assert.Throws<PaymentActionFailedException>(() => processor.OnPaymentAdded(order, payment, null, operations, null, operations.ViewManager, null));
        }

        [Fact]
        public void DeliveryBonusIsAddedOnceWrittenOffOnPaymentAndPaidOnClosing()
        {
            var terminal = _fixture.Terminal;
            var delivery = terminal.CreateDelivery("79001234567", "Borscht*2");

            terminal.OpenPaymentScreen(delivery);
            // Opening the screen a second time must not add a second bonus payment; Assert.Single
            // below checks this.
            terminal.OpenPaymentScreen(delivery);

            // 20 percent of 500 is less than the balance.
            var bonus = Assert.Single(delivery.Payments);
            Assert.Equal(BonusPaymentType, bonus.Type.Id);
            Assert.Equal(100m, bonus.Sum);

            var before = Balance("c-1001");
            // Cash pays the 400 that the bonus leaves.
            terminal.Pay(delivery, "Cash");

            Assert.Equal(OrderStatus.Closed, delivery.Status);
            var writeOff = LastRecord("client_id", "c-1001");
            Assert.Equal(500m, (decimal)writeOff["sum_order"]);
            // The check sum is 500 less the 100 bonus, and the balance drops by that same 100.
            Assert.Equal(400m, (decimal)writeOff["sum_check"]);
            Assert.Equal(100m, (decimal)writeOff["payed_bonus"]);
            Assert.Equal(before - 100m, Balance("c-1001"));

            // The record of the closed order, found by its id, carries the client's phone and the
            // Key setting.
            var pay = LastRecord("order_id", delivery.Id.ToString());
            Assert.Equal("79001234567", (string)pay["phone"]);
            Assert.Equal(_fixture.Settings["Key"], (string)pay["key"]);
        }

        [Fact]
        public void BonusIsCappedByTheBalanceAndUnknownPhonesGetNone()
        {
            var terminal = _fixture.Terminal;
            // The balance is read before the screen opens, since the bonus payment is capped at
            // it.
            var balance = Balance("c-1002");
            var capped = terminal.CreateDelivery("79007654321", "Pelmeni*2");
            terminal.OpenPaymentScreen(capped);
            Assert.Equal(balance, Assert.Single(capped.Payments).Sum);

            // No client has this phone, so the screen adds no bonus payment.
            var stranger = terminal.CreateDelivery("70000000000", "Pelmeni");
            terminal.OpenPaymentScreen(stranger);
            Assert.Empty(stranger.Payments);
        }
    }
}
