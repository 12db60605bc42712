// Stand-in for the SybeLio trading server, which can't be had: it runs here so the client has
// something to talk to. This file is the HTTP side: HttpListener on 127.0.0.1, service name from
// the query string, a form-encoded `k=v&k=v` body, the JSON envelope {ret, data, msg}, the plain
// HTML pages (product detail, announcements), and one log line per request.
// Start: dotnet run --project stubs/ExchangeServer -- --port 8080
using System.Globalization;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace ExchangeServer;

static class Program
{
    static readonly JsonSerializerOptions Json = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    static Exchange exchange;

    static void Main(string[] args)
    {
        int port = 8080;
        int i = Array.IndexOf(args, "--port");
        if (i >= 0 && i + 1 < args.Length) port = int.Parse(args[i + 1], CultureInfo.InvariantCulture);
        string baseUrl = $"http://127.0.0.1:{port}";
        exchange = new Exchange(Path.Combine(AppContext.BaseDirectory, "seed.json"), baseUrl);
        var listener = new HttpListener();
        listener.Prefixes.Add(baseUrl + "/");
        listener.Start();
        Console.WriteLine($"Trading server stand-in on {baseUrl}/?service=…  salt \"{exchange.Salt}\", products {string.Join(", ", exchange.Codes)}");
        while (true)
        {
            var ctx = listener.GetContext();
            ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
        }
    }

    static void Handle(HttpListenerContext ctx)
    {
        try
        {
            string path = ctx.Request.Url.AbsolutePath;
            if (path.StartsWith("/item/"))
            {
                string html = exchange.ItemPage(path.Substring("/item/".Length));
                Write(ctx, html == null ? 404 : 200, html ?? "<html><body>not found</body></html>", "text/html; charset=utf-8");
                Console.WriteLine($"{DateTime.Now:HH:mm:ss} GET {path} {(html == null ? 404 : 200)}");
                return;
            }
            if (path == "/index.php")
            {
                Write(ctx, 200, exchange.NoticePage(), "text/html; charset=utf-8");
                Console.WriteLine($"{DateTime.Now:HH:mm:ss} GET {path} 200");
                return;
            }
            string service = ctx.Request.QueryString["service"] ?? "";
            string body;
            using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
            var p = new Dictionary<string, string>();
            foreach (var part in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = part.IndexOf('=');
                if (eq < 0) p[part] = "";
                else p[part.Substring(0, eq)] = WebUtility.UrlDecode(part.Substring(eq + 1));
            }
            var (ret, data, msg) = exchange.Call(service, p);
            var reply = new Dictionary<string, object> { ["ret"] = ret, ["data"] = data, ["msg"] = msg };
            Write(ctx, 200, JsonSerializer.Serialize(reply, Json), "application/json; charset=utf-8");
            Console.WriteLine($"{DateTime.Now:HH:mm:ss} {service} user={p.GetValueOrDefault("user_id", "-")} ret={ret} code={data["code"]}"
                + (ret != 200 || !Equals(data["code"], 0) ? " " + data["msg"] : ""));
        }
        catch (Exception e)
        {
            Console.WriteLine($"{DateTime.Now:HH:mm:ss} error: {e}");
            try { Write(ctx, 500, "{\"ret\":500,\"data\":{\"code\":500,\"msg\":\"server error\"},\"msg\":\"server error\"}", "application/json"); }
            catch { }
        }
    }

    static void Write(HttpListenerContext ctx, int status, string text, string type)
    {
        var bytes = Encoding.UTF8.GetBytes(text);
        ctx.Response.StatusCode = status;
        ctx.Response.ContentType = type;
        ctx.Response.ContentLength64 = bytes.Length;
        ctx.Response.OutputStream.Write(bytes);
        ctx.Response.OutputStream.Close();
    }
}
