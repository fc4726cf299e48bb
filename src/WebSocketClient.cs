/*
 * Keeps a WebSocket link to the remote service, over which it receives JSON-RPC calls and returns
 * their replies. GetInstance lazily creates one shared client, whose constructor connects at once
 * using the URL and key from settings. Incoming messages containing "method" go to
 * JsonRpcProcessor, and the reply is sent back on the same socket; any other message is only
 * logged. Two timers share one period: one pings the server, and the other checks the link and
 * reconnects, retrying at half the period while it stays down. Disconnect stops both timers and
 * drops the shared instance.
 */
using LormeDor.Plugins.Front.Dravaren.Properties;
using LormeDor.Plugins.Front.Dravaren.WPFs.ViewOrderHistory.DTOs;
using Newtonsoft.Json;
using Resto.Front.Api;
using Resto.Front.Api.UI;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Threading;
using AustinHarris.JsonRpc;

namespace LormeDor.Plugins.Front.Dravaren
{
    class WebSocketClient
    {
        private static WebSocketClient _instance;
        private WebSocketSharp.WebSocket _ws;

        private Timer _checkConnection;
        private Timer _pingConnectionWS;
        private bool _changeConnectStatus = false;

        public bool IsConnected { get; set; }
        public object sendedRequest { get; set; }

        private string _url = AppSettings.Default.Url;
        private string _key = AppSettings.Default.Key;
        /// <summary>
        /// The setting is in seconds; e.g. 30 becomes 30000 ms for both timers.
        /// </summary>
        private int _timerCallBackTimeOut = AppSettings.Default.TimeWebSoketSecond * 1000;
        public WebSocketClient()
        {
            // The key is sent as a query parameter of the URL.
            _ws = new WebSocketSharp.WebSocket($"{_url}?key={_key}");
            startWs();
            PluginContext.Log.Info($"WebSocketClient instance constructed");
        }

        public static WebSocketClient GetInstance()
        {
            if (_instance == null)
            {
                _instance = new WebSocketClient();
            }
            return _instance;
        }
        public void startWs()
        {
            try
            {
                // Handlers are attached before Connect, so a call sent right after the handshake
                // is answered.
                _ws.OnMessage += OnMessageHandler;
                _ws.OnError += OnErrorHandler;

                _ws.Connect();

                // Both timers first fire 5 s after start and then once every period.
                _checkConnection = new Timer(ConnectionCheck, null, 5000, _timerCallBackTimeOut);

                _pingConnectionWS = new Timer(BackgroundPingConnection, null, 5000, _timerCallBackTimeOut);

                if (_ws.IsAlive)
                {
                    PluginContext.Log.Info($"Connection successed");
                }
                else
                {
                    PluginContext.Log.Warn($"Couldn't connect to socket {_url}");
                    // While not connected, checks run at half the period; e.g. a 30 s period gives
                    // 15 s.
                    _checkConnection.Change(_timerCallBackTimeOut / 2, _timerCallBackTimeOut / 2);
                }
            }
            catch (Exception ex)
            {
                PluginContext.Log.Error($"Error in WebSocket logic {ex}");
            }
        }
        private void BackgroundPingConnection(object obj)
        {
            Dictionary<string, string> paramser = new Dictionary<string, string>()
                {
                    { "message", "testConnection" },
                };
            // Each ping is a JSON-RPC call to Ping with params {"message":"testConnection"} and a
            // fresh id.
            var description = new RpcRequestConstructor<Dictionary<string, string>>("Ping", paramser);

            // Sent on this client's own socket, also after Disconnect has let go of it; pings are
            // also sent while the socket is down, and those failures are only logged.
            SendAndLog("Ping", description.ResultRequest);
        }
        public void OnErrorHandler(Object sender, WebSocketSharp.ErrorEventArgs e)
        {
            PluginContext.Log.Error($"WebSocket Error " + e.Message);
            PluginContext.Log.Error($"{e}");
        }
        #region ==== do thing
        /// <summary>
        /// Messages are routed by a plain substring test: any text containing "method" is handed to
        /// the RPC processor.
        /// </summary>
        public void OnMessageHandler(Object sender, WebSocketSharp.MessageEventArgs e)
        {
            try
            {
                Guid processId = System.Guid.NewGuid();
                if (e.Data.Contains("method"))
                {
                    // GetCurrentTime calls are left out of the log in both directions, but they
                    // are still answered.
                    if (!e.Data.Contains("GetCurrentTime"))
                    {
                        PluginContext.Log.Info($"\n **************************************" +
                            $" \n Dravaren=>IIKO : \n **************************************" +
                            $" \n {e.Data}" +
                            "\n **************************************" +
                            " \n "); 
                    }
                    // Reading Result waits here until the handler has produced its reply.
                    var result = JsonRpcProcessor.Process(e.Data, processId, null);

                    string reply = result.Result;

                    // Replies containing this marker are not sent back at all, so the caller gets
                    // no response for that call.
                    if (reply.Contains("EntityAlreadyInUseException catched"))
                    {
                        //Здесь не надо логгировать, поскольку в логах дублируются сообщения.
                    }
                    else
                    {
                        byte[] bytedata = Encoding.UTF8.GetBytes(reply);

                        // The reply is skipped when the socket is not open, but it is still logged
                        // below as sent.
                        if (_ws.ReadyState == WebSocketSharp.WebSocketState.Open)
                            {
                                _ws.Send(bytedata);
                            }
                        if (!e.Data.Contains("GetCurrentTime"))
                        {
                            PluginContext.Log.Info($"\n **************************************" +
                                $" \n IIKO=>Dravaren : " +
                                $"\n **************************************" +
                                $" \n {reply}" +
                                $"\n **************************************" +
                                $" \n ");
                        }
                    }

                }
                else
                {
                    PluginContext.Log.Info($"\n **************************************" +
                        $" \n Dravaren=>IIKO : \n" +
                        $" **************************************" +
                        $" \n {e.Data}" +
                        $"\n **************************************" +
                        $" \n ");
                }
            }
            catch (Exception ex)
            {
                // Errors are logged at Info level and swallowed, so one bad message does not stop
                // the handling of later ones.
                PluginContext.Log.Info($"OnMessageHandler:::::::{ex}");
            }
        }

        #endregion

        #region ==== Implement logging while sending
        //Обертка с логом
        public void SendAndLog(string methodName, string requestBody)
        {
            // Send errors, such as on a closed socket, are only logged, and the caller cannot tell
            // that the message was not delivered.
            try
            {
                PluginContext.Log.Info($"\n **************************************" +
                    $" \n IIKO=>Dravaren {methodName}: \n" +
                    $" {requestBody}" +
                    $" \n **************************************" +
                    $" \n ");

                _ws.Send(requestBody);
            }
            catch (Exception ex)
            {
                PluginContext.Log.Error(ex.Message);
            }
        }

        #endregion ==========

        #region ==== Check and Recconect if connection was lost
        /// <summary>
        /// Each run reschedules its own timer: the full period while connected, and half the period
        /// while reconnecting.
        /// </summary>
        private void ConnectionCheck(object obj)
        {
            try
            {
                if (_ws.IsAlive)
                {
                    // Set while the link is up, so its loss is logged once.
                    _changeConnectStatus = true;
                    _checkConnection.Change(_timerCallBackTimeOut, _timerCallBackTimeOut);
                }
                else
                {
                    if (_changeConnectStatus)
                    {
                        PluginContext.Log.Info($"Connection to websocket  {_url}  lost =(");
                        PluginContext.Log.Info($"Trying to connect...");
                        _changeConnectStatus = false;
                    }

                    // A new attempt is made on every run for as long as the link stays down.
                    _ws.Connect();
                    if (_ws.IsAlive)
                    {
                        PluginContext.Log.Info($"Connection restored!");
                        _checkConnection.Change(_timerCallBackTimeOut, _timerCallBackTimeOut);
                    }
                    else
                    {
                        _checkConnection.Change(_timerCallBackTimeOut / 2, _timerCallBackTimeOut / 2);
                    }
                }
            }
            catch (Exception ex)
            {
                PluginContext.Log.Error($"Error in connection recovery {ex}");
            }
        }
        #endregion ============

        public WebSocketClient Disconnect()
        {
            // The timers stop, so the socket stays closed, and the next GetInstance builds a new
            // client.
            _checkConnection?.Dispose();
            _pingConnectionWS?.Dispose();
            _instance = null;
            _ws.Close();
            // Returns null so callers can clear their reference in one assignment.
            return null;
        }
    }
}
