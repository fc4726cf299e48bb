/*
 * Checks what starting the plug-in does in two cases. With the shipped settings, read from the
 * fixture's already started terminal, it registers one payment system and its menu buttons and
 * logs its settings without the key's value. With an empty Url on a fresh terminal, it reports the
 * missing address, adds no buttons and stops.
 */
using FrontHost;
using LormeDor.Plugins.Front.Dravaren;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Dravaren.Tests
{
    /// <summary>
    /// Joining the "terminal" collection gives these tests the one shared TerminalFixture and keeps
    /// them from running in parallel with the other classes of that collection.
    /// </summary>
    [Collection("terminal")]
    public class PluginStartTests
    {
        private readonly TerminalFixture _fixture;

        public PluginStartTests(TerminalFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public void StartsWithShippedSettings_RegistersPaymentSystemButtonsAndLogsSettings()
        {
            var operations = _fixture.Terminal.Operations;
            Assert.Equal("Dravaren", Assert.Single(operations.PaymentSystems).PaymentSystemKey);
            var captions = operations.MenuButtons.Select(b => b.Caption).ToList();
            Assert.Contains("Dravaren authorization", captions);
            Assert.Contains("Restart WebSocket client", captions);
            Assert.Contains("Order history by phone", captions);
            Assert.Contains("SetInfo", captions);

            var text = _fixture.Text;
            Assert.Contains("[NOTIFICATION] Dravaren Plugin: Plugin started", text);
            Assert.Contains("[INFO] Url: ws://127.0.0.1:18765/Dravaren/socket/", text);
            Assert.Contains("[INFO] UrlForRequest: http://127.0.0.1:18765/api", text);
            Assert.Contains("[INFO] Key: set", text);
            // The key is only reported as "set": its actual value must not appear anywhere in the
            // output.
            Assert.DoesNotContain(_fixture.Settings["Key"], text);
        }

        [Fact]
        public void EmptyUrl_ShowsWrongAdressAndAddsNoButton()
        {
            // EnableWS off: disposing a plug-in closes the socket client that all plug-ins share.
            var settings = new Dictionary<string, string>(_fixture.Settings) { ["Url"] = "", ["EnableWS"] = "False" };
            var terminal = _fixture.NewTerminal(out var output);
            try
            {
                // The plug-in is started here on a new terminal with its own output, so the
                // messages checked below come only from this start.
                terminal.Start(settings);

                Assert.Contains("[ERROR MESSAGE] Dravaren Plugin: Dravaren service address is not set", output.ToString());
                Assert.Empty(terminal.Operations.MenuButtons);
                Assert.DoesNotContain("Plugin started", output.ToString());
                Assert.Contains("[INFO] Dravaren Plugin stopped", output.ToString());
            }
            finally
            {
                // Writes the shipped settings back for the plug-in's assembly, undoing the empty
                // Url. Activate then puts the fixture's terminal back in use for the tests that
                // follow.
                Terminal.ApplySettings(typeof(DravarenPlugin).Assembly, _fixture.Settings);
                _fixture.Terminal.Activate();
            }
        }
    }
}
