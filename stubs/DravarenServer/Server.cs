// Stand-in for the Dravaren loyalty service: takes the plug-in's WebSocket, prints what the plug-in
// sends and sends it the lines typed on the console.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using WebSocketSharp;
using WebSocketSharp.Server;

namespace DravarenServer
{
    public class Server : IDisposable
    {
        private readonly HttpServer _http;
        private readonly string _socketPath;
        private readonly object _lock = new object();

        public Server(int port, string socketPath, TextWriter output)
        {
            Output = output;
            _socketPath = socketPath;
            _http = new HttpServer(IPAddress.Loopback, port);
            _http.Log.Output = (data, path) => { };
            _http.AddWebSocketService<TerminalSocket>(socketPath, socket => socket.Server = this);
        }

        public TextWriter Output { get; }

        /// <summary>Every frame received from the plug-in, as text.</summary>
        public List<string> Frames { get; } = new List<string>();

        public List<string> Keys { get; } = new List<string>();

        public void Start()
        {
            _http.Start();
            Output.WriteLine($"[SERVER] listening on 127.0.0.1:{_http.Port}, socket {_socketPath}");
        }

        /// <summary>Sends one frame to every plug-in connected.</summary>
        public void Send(string frame)
        {
            _http.WebSocketServices[_socketPath].Sessions.Broadcast(frame);
            Output.WriteLine($"[SENT] {frame}");
        }

        internal void Opened(string key)
        {
            lock (_lock)
                Keys.Add(key);
            Output.WriteLine($"[CONNECTED] key={key}");
        }

        internal void Received(string frame)
        {
            lock (_lock)
                Frames.Add(frame);
            Output.WriteLine($"[RECEIVED] {frame}");
        }

        public void Dispose()
        {
            _http.Stop();
        }
    }

    public class TerminalSocket : WebSocketBehavior
    {
        public Server Server { get; set; }

        protected override void OnOpen()
        {
            Server.Opened(Context.QueryString["key"]);
        }

        protected override void OnMessage(MessageEventArgs e)
        {
            Server.Received(e.IsBinary ? Encoding.UTF8.GetString(e.RawData) : e.Data);
        }
    }
}
