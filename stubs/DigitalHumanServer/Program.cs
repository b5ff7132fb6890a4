// Stand-in for the digital-human server (not the real one): a small ASP.NET Core app on 127.0.0.1.
// Spider link (/spider), notify link (/notify); state is only what the clients sent.
// Operator calls: GET /spider/messages[?cmd=..], POST /spider/response?type=50|45&content=..&uuid=..,
// POST /spider/notice?code=20001&close_date=.. | code=20002&id=.., POST /spider/ping?answer=false, POST /notify/close.
// Client REST: POST /internal/studio/localDuration (kept; GET lists them per studio); the studio calls in Studio.cs.
// Arguments: port [studios data file].
using System.Collections.Concurrent;
using System.Net.WebSockets;
using System.Text;
using Newtonsoft.Json.Linq;

namespace DigitalHumanServer
{
    public class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 5080;
            WebApplication app = Create(port, args.Length > 1 ? args[1] : null);
            app.Run();
        }

        public static WebApplication Create(int port, string dataFile = null)
        {
            var builder = WebApplication.CreateBuilder();
            builder.WebHost.UseUrls($"http://127.0.0.1:{port}");
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            var app = builder.Build();
            var state = new ServerState();
            var studios = new StudioStore(dataFile ?? Path.Combine(AppContext.BaseDirectory, "studios.json"));
            state.Studios = studios;
            string Host(HttpRequest req) => $"{req.Scheme}://{req.Host}";
            Dictionary<string, string> Form(HttpRequest req) => req.Form.ToDictionary(f => f.Key, f => f.Value.ToString());
            app.UseWebSockets();
            app.Map("/spider", async ctx => await state.Spider.Serve(ctx, state.OnSpiderMessage));
            app.Map("/notify", async ctx => await state.Notify.Serve(ctx, (link, msg) => Task.CompletedTask));
            app.MapGet("/spider/messages", (string cmd) => state.Received
                .Where(m => cmd == null || m["cmd"]?.ToString() == cmd).Select(m => m.ToString()).ToList());
            app.MapPost("/spider/response", async (string type, string content, string uuid) =>
                await state.Spider.Send(new JObject { ["method"] = "sendResponse",
                    ["data"] = new JObject { ["interact_type"] = type, ["content"] = content, ["uuid"] = uuid } }));
            app.MapPost("/spider/notice", async (string code, string close_date, string id) =>
                await state.Spider.Send(new JObject { ["method"] = "noticeSpider",
                    ["data"] = new JObject { ["interact_type"] = "99", ["code"] = code, ["close_date"] = close_date, ["id"] = id } }));
            app.MapPost("/spider/ping", (bool answer) => state.AnswerPing = answer);
            app.MapPost("/notify/close", async () => await state.Notify.Send(new JObject { ["action"] = "CloseSpider" }));
            // 客户端上报的视频本地时长
            app.MapPost("/internal/studio/localDuration", (HttpRequest req) =>
            {
                var form = req.Form.ToDictionary(f => f.Key, f => f.Value.ToString());
                state.LocalDurations.Enqueue(form);
                return Results.Json(new { code = 0, message = "ok" });
            }).DisableAntiforgery();
            app.MapGet("/internal/studio/localDuration", (string studio_id) => state.LocalDurations.Where(d => d.GetValueOrDefault("studio_id") == studio_id));
            app.MapGet("/internal/studio/info", (string studio_id) => studios.Info(studio_id));
            app.MapPost("/internal/studio/status", (HttpRequest req) =>
            {
                var form = Form(req);
                if (studios.Studio(form["studio_id"]) == null) return StudioStore.NotFound();
                studios.Status[form["studio_id"]] = form["status"];
                return StudioStore.Ok(null);
            }).DisableAntiforgery();
            app.MapGet("/internal/studio/scenes", (string studio_id, HttpRequest req) =>
                studios.Studio(studio_id) == null ? StudioStore.NotFound() : StudioStore.Ok(studios.Scenes(studio_id, Host(req))));
            app.MapGet("/internal/studio/voices", (string studio_id, string page_id, HttpRequest req) =>
                studios.Studio(studio_id) == null ? StudioStore.NotFound() : StudioStore.Ok(studios.Scenes(studio_id, Host(req))
                    .SelectMany(s => s["voices"]).Where(v => string.IsNullOrEmpty(page_id) || v["page_id"].ToString() == page_id)));
            app.MapGet("/internal/studio/lipVideos", (string studio_id, HttpRequest req) =>
                studios.Studio(studio_id) == null ? StudioStore.NotFound() : StudioStore.Ok(studios.LipVideos(studio_id, Host(req))));
            app.MapGet("/internal/studio/rankList", (string studio_id) => studios.Ranking(studio_id));
            app.MapGet("/internal/studio/randomScript", (string studio_id) =>
            {
                JToken scenes = studios.Studio(studio_id)?["scenes"];
                return scenes == null ? StudioStore.NotFound() : StudioStore.Ok(new { id = scenes[Random.Shared.Next(scenes.Count())]["id"] });
            });
            app.MapGet("/internal/studio/streamStatus", (string studio_id) => StudioStore.Ok(new { status = studios.StreamStatus.GetValueOrDefault(studio_id, "0") }));
            foreach (string report in new[] { "/internal/cloud/render", "/internal/cloud/liveStatus", "/internal/studio/cover", "/internal/studio/optimization" })
            {
                app.MapPost(report, (HttpRequest req) =>
                {
                    var form = Form(req);
                    form["report"] = report;
                    studios.Reports.Enqueue(form);
                    // 云渲染的结果决定直播间状态: success 为 2, fail 为 3
                    if (report == "/internal/cloud/render" && form.TryGetValue("studio_id", out string id) && studios.Studio(id) != null)
                    {
                        studios.Status[id] = form.GetValueOrDefault("status") == "success" ? "2" : "3";
                    }
                    return StudioStore.Ok(null);
                }).DisableAntiforgery();
            }
            app.MapGet("/internal/reports", () => studios.Reports);
            app.MapGet("/media/{name}", (string name, double? seconds) => Results.Bytes(StudioStore.Media(name, seconds ?? 1),
                name.EndsWith(".wav") ? "audio/wav" : name.EndsWith(".mp4") ? "video/mp4" : "application/octet-stream"));
            app.Map("/studio/ws", async ctx =>
            {
                var link = new Link(null);
                studios.Sockets.GetOrAdd(ctx.Request.Query["studio_id"].ToString(), _ => new ConcurrentBag<Link>()).Add(link);
                await link.Serve(ctx, (l, msg) =>
                {
                    studios.Notices.Enqueue(msg);
                    return Task.CompletedTask;
                });
            });
            app.MapGet("/studio/notices", () => studios.Notices.Select(n => n.ToString(Newtonsoft.Json.Formatting.None)));
            return app;
        }
    }

    public class ServerState
    {
        public readonly ConcurrentQueue<JObject> Received = new ConcurrentQueue<JObject>();
        public readonly Link Spider = new Link(new JObject { ["method"] = "sendResponse", ["data"] = new JObject { ["interact_type"] = "0" } });
        public readonly Link Notify = new Link(null);
        public bool AnswerPing = true;
        public StudioStore Studios;
        public readonly ConcurrentQueue<Dictionary<string, string>> LocalDurations = new ConcurrentQueue<Dictionary<string, string>>();

        public async Task OnSpiderMessage(Link link, JObject msg)
        {
            Received.Enqueue(msg);
            string cmd = msg["cmd"]?.ToString();
            Console.WriteLine($"spider -> {msg.ToString(Newtonsoft.Json.Formatting.None)}");
            if (cmd == "user.spiderRelation")
                await link.Send(new JObject { ["method"] = "spiderRelation", ["cmd"] = "system.success" });
            else if (cmd == "user.ping" && AnswerPing)
                await link.Send(new JObject { ["cmd"] = "user.ping" });
            else if (cmd == "interact.spider")
                await Studios.PassOnComment((JObject)msg["data"]);
        }
    }

    /// <summary>One websocket link; the newest client connected is the one sends go to.</summary>
    public class Link
    {
        private readonly JObject greeting;
        private readonly SemaphoreSlim sendLock = new SemaphoreSlim(1);
        private WebSocket socket;

        public Link(JObject greeting) { this.greeting = greeting; }

        public async Task Serve(HttpContext ctx, Func<Link, JObject, Task> onMessage)
        {
            if (!ctx.WebSockets.IsWebSocketRequest) { ctx.Response.StatusCode = 400; return; }
            WebSocket ws = await ctx.WebSockets.AcceptWebSocketAsync();
            socket = ws;
            if (greeting != null) await Send(greeting);
            var buffer = new byte[8192];
            var ms = new MemoryStream();
            try
            {
                while (ws.State == WebSocketState.Open)
                {
                    WebSocketReceiveResult result = await ws.ReceiveAsync(buffer, ctx.RequestAborted);
                    if (result.MessageType == WebSocketMessageType.Close) break;
                    ms.Write(buffer, 0, result.Count);
                    if (!result.EndOfMessage) continue;
                    string text = Encoding.UTF8.GetString(ms.ToArray());
                    ms.SetLength(0);
                    await onMessage(this, JObject.Parse(text));
                }
            }
            catch (Exception e) when (e is WebSocketException || e is OperationCanceledException) { }
        }

        public async Task<bool> Send(JObject message)
        {
            WebSocket ws = socket;
            if (ws == null || ws.State != WebSocketState.Open) return false;
            await sendLock.WaitAsync();
            try
            {
                await ws.SendAsync(Encoding.UTF8.GetBytes(message.ToString(Newtonsoft.Json.Formatting.None)), WebSocketMessageType.Text, true, CancellationToken.None);
                return true;
            }
            finally { sendLock.Release(); }
        }
    }
}
