using FrontHost;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Xunit;

namespace Dravaren.Tests
{
    /// <summary>
    /// One stand-in terminal with the plug-in started from the terminal's shipped settings, shared
    /// by the tests of the collection (the plug-in keeps its socket client and settings in statics).
    /// </summary>
    public class TerminalFixture : IDisposable
    {
        public static readonly string Folder = AppDomain.CurrentDomain.BaseDirectory;

        public TerminalFixture()
        {
            DataFolder = Path.Combine(Path.GetTempPath(), "dravaren-tests-" + Guid.NewGuid().ToString("N"));
            Settings = Terminal.ReadSettings(Path.Combine(Folder, "FrontHost.exe"));
            Terminal = NewTerminal(out var output);
            Output = output;
            Terminal.Start(Settings);
        }

        public Dictionary<string, string> Settings { get; }
        public string DataFolder { get; }
        public Terminal Terminal { get; }
        public StringWriter Output { get; }
        public Queue<string> Input { get; } = new Queue<string>();

        public Terminal NewTerminal(out StringWriter output)
        {
            output = new StringWriter();
            return new Terminal(Path.Combine(Folder, "restaurant.json"), DataFolder, new QueueReader(Input), TextWriter.Synchronized(output));
        }

        public string Text => Output.ToString();

        /// <summary>Waits until the terminal's output holds the text, from the given position on.</summary>
        public bool WaitFor(string text, int from = 0, int seconds = 15)
        {
            var until = DateTime.Now.AddSeconds(seconds);
            while (DateTime.Now < until)
            {
                var all = Text;
                if (all.Length > from && all.IndexOf(text, from, StringComparison.Ordinal) >= 0)
                    return true;
                Thread.Sleep(50);
            }
            return false;
        }

        public void Dispose()
        {
            Terminal.Activate();
            Terminal.Dispose();
        }

        private class QueueReader : TextReader
        {
            private readonly Queue<string> _lines;
            public QueueReader(Queue<string> lines) { _lines = lines; }
            public override string ReadLine() => _lines.Count > 0 ? _lines.Dequeue() : null;
        }
    }

    [CollectionDefinition("terminal")]
    public class TerminalCollection : ICollectionFixture<TerminalFixture>
    {
    }
}
