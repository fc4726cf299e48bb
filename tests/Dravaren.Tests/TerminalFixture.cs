/*
 * Builds the shared environment once for the "terminal" collection. It copies the data file into a
 * fresh temp folder, reads the terminal's and the server's shipped settings and starts the server.
 * It then creates a terminal that already holds one open order, starts the plug-in and waits for
 * its first socket connection. Tests read the server's recorded frames through Frames, send remote
 * calls with Call and poll with WaitUntil. Dispose activates the terminal, disposes it, then
 * disposes the server.
 */
using FrontHost;
using Newtonsoft.Json.Linq;
using System;
using System.Configuration;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Xunit;

namespace Dravaren.Tests
{
    /// <summary>
    /// The stand-in server and one stand-in terminal with the plug-in started from the terminal's
    /// shipped settings, shared by the tests of the collection (the plug-in keeps its socket client
    /// and settings in statics).
    /// </summary>
    public class TerminalFixture : IDisposable
    {
        public static readonly string Folder = AppDomain.CurrentDomain.BaseDirectory;

        public TerminalFixture()
        {
            // A new GUID in the folder name gives each run its own data folder.
            DataFolder = Path.Combine(Path.GetTempPath(), "dravaren-tests-" + Guid.NewGuid().ToString("N"));
            // The report server's address and login, as the terminal ships them.
            Directory.CreateDirectory(DataFolder);
            // Each run works on its own copy of the data file from the output folder's PluginData.
            File.Copy(Path.Combine(Folder, "PluginData", "TRNData.json"), Path.Combine(DataFolder, "TRNData.json"));
            Settings = Terminal.ReadSettings(Path.Combine(Folder, "FrontHost.exe"));
            // Port, SocketPath and DataFile come from the server executable's config file;
            // DataFile is taken relative to the output folder.
            var server = ConfigurationManager.OpenExeConfiguration(Path.Combine(Folder, "DravarenServer.exe")).AppSettings.Settings;
            Server = new DravarenServer.Server(int.Parse(server["Port"].Value), server["SocketPath"].Value, Path.Combine(Folder, server["DataFile"].Value), TextWriter.Synchronized(new StringWriter()));
            Server.Start();
            Terminal = NewTerminal(out var output);
            Output = output;
            // An order left open from before the plug-in started.
            EarlyOrder = Terminal.CreateOrder(3, "Kompot");
            Terminal.Start(Settings);
            // Waits up to 15 seconds for the plug-in's first connection; the result is not checked
            // here.
            WaitUntil(() => Server.Keys.Count > 0);
        }

        public DravarenServer.Server Server { get; }
        public Order EarlyOrder { get; }

        /// <summary>Sends a remote call over the socket and returns the plug-in's reply.</summary>
        public JObject Call(string method, object parameters)
        {
            // A fresh id lets the reply be picked out among all recorded frames.
            var id = Guid.NewGuid().ToString();
            var request = new JObject { ["jsonrpc"] = "2.0", ["method"] = method, ["params"] = JToken.FromObject(parameters), ["id"] = id };
            Server.Send(request.ToString(Newtonsoft.Json.Formatting.None));
            JObject reply = null;
            // A reply is a frame with this id and no method field, which keeps the request itself
            // from matching. The lambda stores the match in reply, so it is available once the
            // wait ends.
            Assert.True(WaitUntil(() => (reply = Frames().FirstOrDefault(f => (string)f["id"] == id && f["method"] == null)) != null), $"no reply to {method}");
            return reply;
        }

        public JObject[] Frames()
        {
            // Every frame is parsed afresh on each call, so callers get a new array of JObjects
            // each time.
            lock (Server.Frames)
                return Server.Frames.Select(JObject.Parse).ToArray();
        }

        /// <summary>The TableStatusChange pushes for one order number.</summary>
        public JObject[] TableStatusPushes(int orderNumber) =>
            Frames().Where(f => (string)f["method"] == "TableStatusChange" && f["params"].Any(t => (string)t["orderNumber"] == orderNumber.ToString())).ToArray();

        /// <summary>
        /// Polls every 50 ms and returns true as soon as the condition holds, even on the first
        /// check. It returns false once the limit has passed; with seconds = 1 that is about 20
        /// polls.
        /// </summary>
        public static bool WaitUntil(Func<bool> condition, int seconds = 15)
        {
            var until = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.Now > until)
                    return false;
                Thread.Sleep(50);
            }
            return true;
        }

        public Dictionary<string, string> Settings { get; }
        public string DataFolder { get; }
        public Terminal Terminal { get; }
        public StringWriter Output { get; }
        /// <summary>
        /// The lines every terminal from NewTerminal reads as its input, shared among them.
        /// </summary>
        public Queue<string> Input { get; } = new Queue<string>();

        /// <summary>
        /// Each terminal gets its own synchronized output writer but shares the data folder and the
        /// Input queue.
        /// </summary>
        public Terminal NewTerminal(out StringWriter output)
        {
            output = new StringWriter();
            return new Terminal(Path.Combine(Folder, "restaurant.json"), DataFolder, new QueueReader(Input), TextWriter.Synchronized(output));
        }

        public string Text => Output.ToString();

        public void Dispose()
        {
            Terminal.Activate();
            Terminal.Dispose();
            Server.Dispose();
        }

        private class QueueReader : TextReader
        {
            private readonly Queue<string> _lines;
            public QueueReader(Queue<string> lines) { _lines = lines; }
            /// <summary>
            /// Returns null once the queue is empty, which a TextReader caller reads as end of
            /// input.
            /// </summary>
            public override string ReadLine() => _lines.Count > 0 ? _lines.Dequeue() : null;
        }
    }

    /// <summary>
    /// Binds the collection name to the fixture: xUnit creates one TerminalFixture for all classes
    /// marked "terminal" and disposes it after their last test.
    /// </summary>
    [CollectionDefinition("terminal")]
    public class TerminalCollection : ICollectionFixture<TerminalFixture>
    {
    }
}
