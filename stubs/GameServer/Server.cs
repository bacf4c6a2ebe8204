// Stand-in for the game's server (a host that can't be had): HTTP on 127.0.0.1, answers each request by its E_PROTOCOL id.
// Wire format: see src/VALLAZA_Assets/script/Util/Net/Opensource/AsyncProcess_Network.cs (POST form fields protocol, data;
// the answer is one flat JSON object of the game's own receive class). GET CationData/<path>/02.bin serves the master data.
// A protocol is answered by a method of this (partial) class marked [Protocol(E_PROTOCOL....)]: NetworkRecieveData M(Request q).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    [AttributeUsage(AttributeTargets.Method)]
    public class ProtocolAttribute : Attribute
    {
        public readonly E_PROTOCOL Protocol;
        public bool NoSession;   // answered before login (no session id yet)
        public ProtocolAttribute(E_PROTOCOL protocol) { Protocol = protocol; }
    }

    // Thrown by a handler: the answer carries this errorCode (and cm.msg when a message is given).
    public class ServerError : Exception
    {
        public readonly int Code;
        public readonly string Msg;
        public ServerError(int code, string message = null) : base("error " + code + " " + message) { Code = code; Msg = message; }
        public ServerError(E_ERROR code, string message = null) : this((int)code, message) { }
    }

    public class Request
    {
        public E_PROTOCOL Protocol;
        public JObject Data;
        public Player Player;   // the session's player (null for NoSession protocols)

        // The request as the game's send class (its public fields), built without running its constructor.
        public T Send<T>() where T : NetworkSendData
        {
            var send = (T)RuntimeHelpers.GetUninitializedObject(typeof(T));
            JsonConvert.PopulateObject(Data.ToString(), send);
            return send;
        }
    }

    public partial class Server
    {
        public readonly string DataDir;
        public readonly Dictionary<string, string> Conf;
        public readonly MasterData Master;
        public int Port { get; private set; }
        HttpListener listener;
        Thread thread;
        readonly Dictionary<E_PROTOCOL, (MethodInfo method, bool noSession)> handlers = new Dictionary<E_PROTOCOL, (MethodInfo, bool)>();

        // The answer to a request whose session id is unknown or ended (a newer login), by the request's locale (JP, TW).
        public static readonly string[] SessionEndedMessage = { "接続が切れました。タイトルからやり直してください。", "連線已中斷，請從標題畫面重新開始。" };

        public static string DefaultDataDir { get { return Path.Combine(AppContext.BaseDirectory, "data"); } }

        public Server(string dataDir)
        {
            DataDir = dataDir;
            Conf = ReadConf(Path.Combine(dataDir, "server.conf"));
            LoadPlayers();
            SeedReplays();
            Master = MasterData.Build(Path.Combine(dataDir, "master"));
            foreach (var m in GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                var a = m.GetCustomAttribute<ProtocolAttribute>();
                if (a != null) handlers[a.Protocol] = (m, a.NoSession);
            }
        }

        public static Dictionary<string, string> ReadConf(string path)
        {
            var conf = new Dictionary<string, string>();
            if (!File.Exists(path)) return conf;
            foreach (var line in File.ReadAllLines(path))
            {
                int i = line.IndexOf('=');
                if (i > 0) conf[line.Substring(0, i).Trim()] = line.Substring(i + 1).Trim();
            }
            return conf;
        }

        public int ConfInt(string key, int def) { return Conf.TryGetValue(key, out var v) && int.TryParse(v, out var n) ? n : def; }

        // port < 0: the port of server.conf; port 0: a free loopback port.
        public int Start(int port = -1)
        {
            if (port < 0) port = ConfInt("PORT", 18080);
            if (port == 0)
            {
                var l = new TcpListener(IPAddress.Loopback, 0);
                l.Start();
                port = ((IPEndPoint)l.LocalEndpoint).Port;
                l.Stop();
            }
            Port = port;
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            thread = new Thread(Loop) { IsBackground = true, CurrentCulture = System.Globalization.CultureInfo.InvariantCulture };
            thread.Start();
            return port;
        }

        public void Stop()
        {
            try { listener.Stop(); } catch (ObjectDisposedException) { }
        }

        void Loop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); } catch (Exception) { return; }
                try { lock (this) Handle(ctx); }
                catch (Exception e) when (listener.IsListening)
                {
                    Console.Error.WriteLine(e);
                    ctx.Response.StatusCode = 500;
                }
                catch (Exception) { return; }   // stopped while answering
                finally { try { ctx.Response.Close(); } catch (ObjectDisposedException) { } }
            }
        }

        void Handle(HttpListenerContext ctx)
        {
            var path = ctx.Request.Url.AbsolutePath.Split('/', StringSplitOptions.RemoveEmptyEntries);
            byte[] body;
            if (ctx.Request.HttpMethod == "POST")
            {
                string text;
                using (var r = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) text = r.ReadToEnd();
                var form = System.Web.HttpUtility.ParseQueryString(text);
                int.TryParse(form["protocol"], out int protocol);
                body = Encoding.UTF8.GetBytes(Answer((E_PROTOCOL)protocol, form["data"]));
                ctx.Response.ContentType = "application/json; charset=utf-8";
            }
            else if (path.Length == 3 && path[0] == "CationData" && path[2] == "02.bin")
            {
                body = Master.Bytes;
                ctx.Response.ContentType = "application/octet-stream";
            }
            else if (path.Length > 1 && path[0] == "bundle")
            {
                body = new byte[0];   // asset bundles are blank placeholders (BUNDLE_URL/<d5_path>/<name>)
                ctx.Response.ContentType = "application/octet-stream";
            }
            else
            {
                ctx.Response.StatusCode = 404;
                return;
            }
            ctx.Response.ContentLength64 = body.Length;
            ctx.Response.OutputStream.Write(body, 0, body.Length);
        }

        // One request's answer, as JSON (also callable without HTTP).
        public string Answer(E_PROTOCOL protocol, string json)
        {
            NetworkRecieveData recv;
            try
            {
                if (!handlers.TryGetValue(protocol, out var h))
                {
                    Console.Error.WriteLine("GameServer: no handler for " + protocol);
                    throw new ServerError(E_ERROR.SYSTEM_ERROR);
                }
                var q = new Request { Protocol = protocol, Data = JObject.Parse(string.IsNullOrEmpty(json) ? "{}" : json) };
                if (!h.noSession)
                {
                    sessions.TryGetValue((string)q.Data["sessionID"] ?? string.Empty, out q.Player);
                    if (q.Player == null) throw new ServerError(E_ERROR.SYSTEM_ERROR, SessionEndedMessage[(int?)q.Data["locale"] == 1 ? 1 : 0]);
                }
                try { recv = (NetworkRecieveData)h.method.Invoke(this, new object[] { q }); }
                catch (TargetInvocationException e) when (e.InnerException != null) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
                if (recv.errorCode == -1) recv.errorCode = 0;
            }
            catch (Exception e)
            {
                var se = e as ServerError;
                if (se == null) Console.Error.WriteLine(protocol + ": " + e);
                recv = new NetworkRecieveData { errorCode = se != null ? se.Code : (int)E_ERROR.SYSTEM_ERROR };
                if (se != null && se.Msg != null) recv.cm = new NetworkRecieveData.CustomMessage { er = true, erc = se.Code, msg = se.Msg };
            }
            recv.d5_path = "Open";   // unencrypted downloads (ThreadedIO.Decrypter)
            recv.d_path_n = Master.DataPath;
            recv.crc_d = Master.CrcText;
            return JsonConvert.SerializeObject(recv, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore });
        }
    }
}
