// Stands in for the game's HTTP server (http://games.server.example/cat/<name>.php, mt.html) and for the partner-banner
// host (http://patch.example/banner/files/applink.json). The game reaches it through its proxy setting
// (http_proxy=http://127.0.0.1:PORT), so every request line carries an absolute address whatever the host name: the
// server routes on the path alone. This file holds the HTTP side (a small HTTP/1.1 handler, one request per
// connection); GameServer.Protocol.cs holds the php calls and the state they keep.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public sealed partial class GameServer
{
    // The same key as the game's Defines.ENCRYPT_KEY_STRING.
    private const string EncryptKey = "ENCRYPTION_KEY_PLACEHOLDER";

    private readonly int _port;
    private readonly string _dataDir;
    private TcpListener _listener;

    /// <summary>
    /// port 0 picks a free port (read it from Port after Start). dataDir holds coupons.json, products.json and
    /// applink.json; by default the program's own folder.
    /// </summary>
    public GameServer(int port, string dataDir = null)
    {
        _port = port;
        _dataDir = dataDir ?? AppContext.BaseDirectory;
        LoadData();
    }

    public int Port { get; private set; }

    /// <summary>
    /// The file that keeps the accounts and the rest across starts when set: read by Start, written after each call
    /// that changes it. Unset, the state lives in memory only.
    /// </summary>
    public string StatePath { get; set; }

    /// <summary>Each request as "METHOD path -> status body" when set.</summary>
    public TextWriter Log { get; set; }

    public void Start()
    {
        LoadState();
        _listener = new TcpListener(IPAddress.Loopback, _port);
        _listener.Start();
        Port = ((IPEndPoint)_listener.LocalEndpoint).Port;

        Thread thread = new Thread(AcceptLoop);
        thread.IsBackground = true;
        thread.Start(_listener);
    }

    private void AcceptLoop(object listener)
    {
        while (true)
        {
            TcpClient client;
            try
            {
                client = ((TcpListener)listener).AcceptTcpClient();
            }
            catch (SocketException)
            {
                return;
            }
            ThreadPool.QueueUserWorkItem(_ => Serve(client));
        }
    }

    private void Serve(TcpClient client)
    {
        using (client)
        {
            try
            {
                NetworkStream network = client.GetStream();
                network.ReadTimeout = 10000;
                Stream stream = new BufferedStream(network);

                string[] head = ReadHead(stream).Split("\r\n");
                string[] requestLine = head[0].Split(' ');
                int length = 0;
                foreach (string header in head)
                {
                    if (header.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
                    {
                        length = int.Parse(header.Substring("Content-Length:".Length).Trim());
                    }
                }
                byte[] body = new byte[length];
                stream.ReadExactly(body, 0, length);

                int status;
                string reply = Route(requestLine[0], PathOf(requestLine[1]), Encoding.UTF8.GetString(body), out status);
                if (Log != null)
                {
                    lock (Log)
                    {
                        Log.WriteLine("{0} {1} -> {2} {3}", requestLine[0], requestLine[1], status, reply);
                    }
                }
                WriteReply(network, status, reply);
            }
            catch (Exception)
            {
                // A broken or malformed HTTP request gets no answer; the connection is closed.
            }
        }
    }

    private string Route(string method, string path, string body, out int status)
    {
        status = 200;
        if (method == "GET" && path.EndsWith("/banner/files/applink.json"))
        {
            return _appLinks;
        }

        string name = path.Substring(path.LastIndexOf('/') + 1);
        if (method == "GET" && name == "mt.html")
        {
            return "{\"code\":\"0\"}";
        }
        if (method == "POST" && name.EndsWith(".php"))
        {
            try
            {
                Dictionary<string, string> param = DecodeParam(body);
                lock (_accounts)
                {
                    string reply = ToJson(Handle(name, param));
                    SaveState();
                    return reply;
                }
            }
            catch (Exception e) when (e is FormatException || e is KeyNotFoundException || e is OverflowException || e is System.Text.Json.JsonException)
            {
                // A field missing or not in its form.
                return ToJson(Reply("1"));
            }
        }

        // Banner images among them: the game then shows its placeholder.
        status = 404;
        return string.Empty;
    }

    /// <summary>
    /// The path of an absolute request target (as sent to a proxy) or of a plain one, without the query.
    /// </summary>
    private static string PathOf(string target)
    {
        Uri uri;
        if (Uri.TryCreate(target, UriKind.Absolute, out uri))
        {
            return uri.AbsolutePath;
        }
        int query = target.IndexOf('?');
        return query < 0 ? target : target.Substring(0, query);
    }

    /// <summary>
    /// Undoes Network.encryptParam: form field "a" = Base64(XOR(UTF8("k=v||k=v..."), key)) with '+' sent as '-'.
    /// </summary>
    private static Dictionary<string, string> DecodeParam(string body)
    {
        Dictionary<string, string> param = new Dictionary<string, string>();
        foreach (string field in body.Split('&'))
        {
            if (field.StartsWith("a=") == false)
            {
                continue;
            }

            byte[] bytes = Convert.FromBase64String(WebUtility.UrlDecode(field.Substring(2)).Replace('-', '+'));
            byte[] key = Encoding.UTF8.GetBytes(EncryptKey);
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = (byte)(bytes[i] ^ key[i % key.Length]);
            }

            foreach (string pair in Encoding.UTF8.GetString(bytes).Split("||"))
            {
                int equal = pair.IndexOf('=');
                if (equal > 0)
                {
                    param[pair.Substring(0, equal)] = pair.Substring(equal + 1);
                }
            }
        }
        return param;
    }

    private static string ReadHead(Stream stream)
    {
        StringBuilder head = new StringBuilder();
        while (head.Length < 4 || head.ToString(head.Length - 4, 4) != "\r\n\r\n")
        {
            int b = stream.ReadByte();
            if (b < 0)
            {
                throw new IOException("connection closed before the request head ended");
            }
            head.Append((char)b);
        }
        return head.ToString(0, head.Length - 4);
    }

    private static void WriteReply(Stream stream, int status, string reply)
    {
        byte[] body = Encoding.UTF8.GetBytes(reply);
        string head = string.Format("HTTP/1.1 {0} {1}\r\nContent-Type: application/json; charset=utf-8\r\nContent-Length: {2}\r\nConnection: close\r\n\r\n",
            status, status == 200 ? "OK" : "Not Found", body.Length);
        byte[] headBytes = Encoding.ASCII.GetBytes(head);
        stream.Write(headBytes, 0, headBytes.Length);
        stream.Write(body, 0, body.Length);
        stream.Flush();
    }
}
