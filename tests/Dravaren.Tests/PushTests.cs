/*
 * Checks the frames the plug-in pushes to the server unasked and the documents it prints while the
 * shared terminal creates, bills, moves and pays orders, opens and closes the session and runs
 * SetInfo. Pushes are read back from the server's recorded frames through TerminalFixture helpers.
 * Because they arrive asynchronously, each check polls with WaitUntil. Counting frames before an
 * action, or filtering by order number, keeps the checks apart from what startup and the other
 * tests already pushed.
 */
using LormeDor.Plugins.Front.Dravaren;
using Newtonsoft.Json.Linq;
using System.Linq;
using Xunit;

namespace Dravaren.Tests
{
    /// <summary>What the plug-in pushes to the service, and what it prints, as the terminal works.</summary>
    [Collection("terminal")]
    public class PushTests
    {
        private readonly TerminalFixture _fixture;

        public PushTests(TerminalFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public void BillAndReceiptCarryTheQrLinkBetweenTheChequeLines()
        {
            var terminal = _fixture.Terminal;
            var order = terminal.CreateOrder(2, "Borscht");
            // The expected link joins the QrUrl setting, the branch id and the order id with
            // slashes, as in base/branch/orderId.
            var link = $"{_fixture.Settings["QrUrl"]}/{_fixture.Settings["CompanyBranchId"]}/{order.Id}";

            terminal.Operations.PrintBillCheque(null, order, default);
            terminal.Pay(order, "Card");

            var bill = terminal.Operations.Printed.Single(d => d.ToString().Contains($"BILL #{order.Number}<"));
            var receipt = terminal.Operations.Printed.Single(d => d.ToString().Contains($"RECEIPT #{order.Number}<"));
            foreach (var document in new[] { bill, receipt })
            {
                // Only leaf elements are kept, so each list entry is one printed line and the
                // offsets below refer to neighbouring lines.
                var lines = document.Descendants().Where(e => !e.HasElements).Select(e => e.Value).ToList();
                var qr = lines.IndexOf(link);
                // The document's markup is the failure message, so a failing run shows what was
                // printed.
                Assert.True(qr > 0, document.ToString());
                // The caption must sit two lines above the link and the footer two lines below it;
                // the lines in between are not checked.
                Assert.Equal("Scan QR code using your smartphone", lines[qr - 2]);
                Assert.Equal("Powered by DRAVAREN.US", lines[qr + 2]);
            }
        }

        [Fact]
        public void SessionOpeningAndClosingPushTerminalStatus()
        {
            // A local function re-reads every frame on each call so WaitUntil sees new ones; it
            // keeps only the params of GetTerminalStatus pushes.
            JToken[] Pushes() => _fixture.Frames().Where(f => (string)f["method"] == "GetTerminalStatus").Select(f => f["params"]).ToArray();
            // Pushes made before this test are skipped by counting them first.
            var before = Pushes().Length;
            try
            {
                _fixture.Terminal.Session(false);
                _fixture.Terminal.Session(true);
            }
            finally
            {
                // Marks the session open again even if Session throws, so later tests start with
                // an open session.
                _fixture.Terminal.Operations.CafeSessionOpen = true;
            }

            Assert.True(TerminalFixture.WaitUntil(() => Pushes().Length == before + 2));
            // Closing then opening must give exactly two new pushes, in that order: false, then
            // true.
            Assert.Equal(new[] { false, true }, Pushes().Skip(before).Select(p => (bool)p["IsCafeSessionOpen"]));
        }

        [Fact]
        public void OrderChangesPushTableStatus()
        {
            var terminal = _fixture.Terminal;
            var order = terminal.CreateOrder(11, "Kompot");
            // Creating the order on table 11 gives its first push, with that table busy.
            Assert.True(TerminalFixture.WaitUntil(() => _fixture.TableStatusPushes(order.Number).Length == 1));
            Assert.Equal("busy", (string)Single(_fixture.TableStatusPushes(order.Number)[0], "11"));

            terminal.Operations.PrintBillCheque(null, order, default);
            Assert.True(TerminalFixture.WaitUntil(() => _fixture.TableStatusPushes(order.Number).Length == 2));
            // A billed order still holds its table, as GetActiveTables reports it.
            Assert.Equal("busy", (string)Single(_fixture.TableStatusPushes(order.Number)[1], "11"));

            // Moving the order to table 12 gives one push that carries both tables.
            terminal.MoveOrder(order, new[] { 12 });
            Assert.True(TerminalFixture.WaitUntil(() => _fixture.TableStatusPushes(order.Number).Length == 3));
            var moved = _fixture.TableStatusPushes(order.Number)[2];
            Assert.Equal("free", (string)Single(moved, "11"));
            Assert.Equal("busy", (string)Single(moved, "12"));

            // Recorded at start: nothing is pushed until it changes.
            var early = _fixture.EarlyOrder;
            // EarlyOrder was created before Start, so no push names it until paying it frees table
            // 3.
            Assert.Empty(_fixture.TableStatusPushes(early.Number));
            terminal.Pay(early, "Cash");
            Assert.True(TerminalFixture.WaitUntil(() => _fixture.TableStatusPushes(early.Number).Length == 1));
            Assert.Equal("free", (string)Single(_fixture.TableStatusPushes(early.Number)[0], "3"));
        }

        /// <summary>
        /// Finds the table whose Number prints as tableNumber, then picks the push entry whose guid
        /// is that table's id. Single throws if either is missing or repeated.
        /// </summary>
        private JToken Single(JObject push, string tableNumber)
        {
            var table = _fixture.Terminal.Data.Tables.Single(t => t.Number.ToString() == tableNumber);
            return push["params"].Single(t => (string)t["guid"] == table.Id.ToString())["status"];
        }

        [Fact]
        public void SetInfoLogsTheRequestsAndPrintsTheLastBill()
        {
            var order = _fixture.Terminal.CreateOrder(1, "Pelmeni");
            // Output length before the button press, so that only text logged after it is
            // searched.
            var from = _fixture.Text.Length;

            _fixture.Terminal.Press("SetInfo");

            var text = _fixture.Text.Substring(from);
            // Each of these requests must appear in the log as a JSON method field.
            foreach (var method in new[] { "GetUsers", "GetTables", "GetAllProducts", "GetHalls", "GetActiveTables", "GetOrder" })
                Assert.Contains($"\"method\":\"{method}\"", text);
            Assert.Contains("\"name\":\"Anna Waiter\"", text);
            Assert.Contains($"BILL #{order.Number}<", text);

            // A terminal with no open order on a table prints no bill and still logs the request.
            var empty = _fixture.NewTerminal(out var output);
            try
            {
                // With the new terminal activated, which holds no orders, SetInfo is called
                // directly rather than through a button.
                empty.Activate();
                DravarenPlugin.SetInfo(default);
                // With no order to look up, the GetOrder request is logged with null params.
                Assert.Contains("\"method\":\"GetOrder\",\"params\":null", output.ToString());
                Assert.Empty(empty.Operations.Printed);
            }
            finally
            {
                // Activates the fixture's terminal again for the remaining tests.
                _fixture.Terminal.Activate();
            }
        }
    }
}
