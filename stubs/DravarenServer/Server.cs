// Stand-in for the Dravaren loyalty service: takes the plug-in's WebSocket, prints what the plug-in
// sends and sends it the lines typed on the console; answers the loyalty REST API under /api.
// Also stands in for the back-office report server under /resto/api (login, OLAP sales report, logout).
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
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

        public Server(int port, string socketPath, string dataFile, TextWriter output)
        {
            Output = output;
            _socketPath = socketPath;
            Data = JsonConvert.DeserializeObject<ServerData>(File.ReadAllText(dataFile));
            // Sales days are kept relative to today: DaysAgo and the precheque's time of day give
            // the open date and the precheque time.
            foreach (var row in Data.Sales)
            {
                var day = DateTime.Today.AddDays(-(int)row["DaysAgo"]);
                row.Remove("DaysAgo");
                row["OpenDate.Typed"] = day.ToString("yyyy-MM-dd");
                row["PrechequeTime"] = (day + TimeSpan.Parse((string)row["PrechequeTime"])).ToString("yyyy-MM-ddTHH:mm:ss");
            }
            _http = new HttpServer(IPAddress.Loopback, port);
            _http.Log.Output = (data, path) => { };
            _http.AddWebSocketService<TerminalSocket>(socketPath, socket => socket.Server = this);
            _http.OnGet += (sender, e) => Answer(e);
            _http.OnPost += (sender, e) => Answer(e);
        }

        public ServerData Data { get; }

        /// <summary>Every bonus and delivery pay request received, as JSON.</summary>
        public List<string> Records { get; } = new List<string>();

        private readonly HashSet<string> _tokens = new HashSet<string>();
        private readonly HashSet<string> _reportKeys = new HashSet<string>();

        /// <summary>Every OLAP request received by the report server, as JSON.</summary>
        public List<string> ReportRequests { get; } = new List<string>();

        private void Answer(HttpRequestEventArgs e)
        {
            var request = e.Request;
            string body;
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                body = reader.ReadToEnd();
            var path = request.Url.AbsolutePath.TrimEnd('/');
            int status;
            object reply;
            try
            {
                lock (_lock)
                    status = Route(request.HttpMethod, path, request.QueryString, request.Headers["Authorization"], body, out reply);
            }
            catch (Exception ex)
            {
                status = 400;
                reply = new { message = ex.Message };
            }
            Output.WriteLine($"[HTTP] {request.HttpMethod} {request.Url.PathAndQuery} {body} -> {status}");

            var bytes = Encoding.UTF8.GetBytes(reply as string ?? JsonConvert.SerializeObject(reply));
            e.Response.KeepAlive = false;
            e.Response.StatusCode = status;
            e.Response.ContentType = reply is string ? "text/plain" : "application/json";
            e.Response.ContentLength64 = bytes.Length;
            e.Response.OutputStream.Write(bytes, 0, bytes.Length);
            e.Response.OutputStream.Close();
        }

        private int Route(string method, string path, System.Collections.Specialized.NameValueCollection query, string authorization, string body, out object reply)
        {
            reply = new { message = "not found" };
            if (path.StartsWith("/resto/api/"))
                return Report(method, path, query, body, out reply);
            if (method == "POST" && path == "/api/auth")
            {
                var login = JObject.Parse(body);
                var staff = Data.Staff.FirstOrDefault(s => s.Login == (string)login["login"] && s.Password == (string)login["password"]);
                if (staff == null)
                {
                    reply = new { message = "wrong login or password" };
                    return 401;
                }
                var token = Guid.NewGuid().ToString("N");
                _tokens.Add(token);
                reply = new { data = new { access_token = token, refresh_token = Guid.NewGuid().ToString("N"), company_id = staff.CompanyId, stuff_id = staff.StuffId } };
                return 200;
            }
            if (path.StartsWith("/api/"))
            {
                if (authorization == null || !authorization.StartsWith("Bearer ") || !_tokens.Contains(authorization.Substring(7)))
                {
                    reply = new { message = "unauthorized" };
                    return 401;
                }
                if (method == "GET" && path == "/api/clients")
                {
                    var client = Data.Clients.FirstOrDefault(c =>
                        (query["phone"] != null && c.Phone == query["phone"]) ||
                        (query["card"] != null && c.Card == query["card"]) ||
                        (query["key"] != null && c.Key == query["key"]));
                    if (client == null)
                    {
                        reply = new { message = "client not found" };
                        return 404;
                    }
                    reply = Info(client);
                    return 200;
                }
                if (method == "POST" && path == "/api/bonus")
                {
                    var operation = JObject.Parse(body);
                    var client = Data.Clients.First(c => c.ClientId == (string)operation["client_id"]);
                    client.Bonus -= (decimal)operation["payed_bonus"];
                    Record(body);
                    Output.WriteLine($"[BONUS] client {client.ClientId} paid {(decimal)operation["payed_bonus"]}, balance {client.Bonus}");
                    reply = Info(client);
                    return 200;
                }
                if (method == "POST" && path == "/api/delivery/pay")
                {
                    Record(body);
                    reply = JObject.Parse(body);
                    return 200;
                }
            }
            return 404;
        }

        private int Report(string method, string path, System.Collections.Specialized.NameValueCollection query, string body, out object reply)
        {
            reply = "";
            if (path == "/resto/api/auth")
            {
                var user = Data.ReportUsers.FirstOrDefault(u => u.Login == query["login"] && Sha1(u.Password) == query["pass"]?.ToLowerInvariant());
                if (user == null)
                    return 401;
                var key = Guid.NewGuid().ToString();
                _reportKeys.Add(key);
                reply = key;
                return 200;
            }
            if (path == "/resto/api/logout")
            {
                _reportKeys.Remove(query["key"] ?? "");
                return 200;
            }
            if (!_reportKeys.Contains(query["key"] ?? ""))
                return 401;
            if (method == "POST" && path == "/resto/api/v2/reports/olap")
            {
                var olap = JObject.Parse(body);
                ReportRequests.Add(olap.ToString(Formatting.None));
                reply = new { data = Olap(olap) };
                return 200;
            }
            return 404;
        }

        /// <summary>
        /// The sales rows whose open date lies in the filter's range, grouped by the row fields,
        /// with the aggregate fields summed.
        /// </summary>
        private List<JObject> Olap(JObject request)
        {
            var range = request["filters"]["OpenDate.Typed"];
            var from = (string)range["from"];
            var to = (string)range["to"];
            var groupBy = request["groupByRowFields"].Select(f => (string)f).ToList();
            var aggregate = request["aggregateFields"].Select(f => (string)f).ToList();

            // Only the from and to dates of OpenDate.Typed are read, compared as text and included
            // at both ends. Here filterType, periodType, includeLow, includeHigh, groupByColFields
            // and any other filter are ignored, whereas the report server applies them.
            return Data.Sales
                .Where(r => string.CompareOrdinal((string)r["OpenDate.Typed"], from) >= 0 && string.CompareOrdinal((string)r["OpenDate.Typed"], to) <= 0)
                .GroupBy(r => string.Join("\u0001", groupBy.Select(f => r[f]?.ToString(Formatting.None) ?? "null")))
                .Select(g =>
                {
                    var row = new JObject();
                    foreach (var field in groupBy)
                        row[field] = g.First()[field]?.DeepClone() ?? JValue.CreateNull();
                    foreach (var field in aggregate)
                        row[field] = g.Sum(r => (decimal?)r[field] ?? 0m);
                    return row;
                })
                .ToList();
        }

        private static string Sha1(string text)
        {
            using (var sha1 = SHA1.Create())
                return string.Concat(sha1.ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("x2")));
        }

        private void Record(string body) => Records.Add(JObject.Parse(body).ToString(Formatting.None));

        private static object Info(LoyaltyClient client) => new
        {
            message = "ok",
            data = new { client_id = client.ClientId, bonus = client.Bonus, max_percent = client.MaxPercent, first_name = client.FirstName, last_name = client.LastName }
        };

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

    public class ServerData
    {
        public List<StaffMember> Staff { get; set; } = new List<StaffMember>();
        public List<LoyaltyClient> Clients { get; set; } = new List<LoyaltyClient>();
        public List<ReportUser> ReportUsers { get; set; } = new List<ReportUser>();
        public List<JObject> Sales { get; set; } = new List<JObject>();
    }

    public class ReportUser
    {
        public string Login { get; set; }
        public string Password { get; set; }
    }

    public class StaffMember
    {
        public string Login { get; set; }
        public string Password { get; set; }
        public int CompanyId { get; set; }
        public int StuffId { get; set; }
    }

    public class LoyaltyClient
    {
        public string ClientId { get; set; }
        public string Phone { get; set; }
        public string Card { get; set; }
        public string Key { get; set; }
        public decimal Bonus { get; set; }
        public decimal MaxPercent { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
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
