// Stand-in for the digital-human server (not the real one): a small ASP.NET Core app on 127.0.0.1.
// Spider link (/spider), notify link (/notify); state is only what the clients sent.
// Operator calls: GET /spider/messages[?cmd=..], POST /spider/response?type=50|45&content=..&uuid=..,
// POST /spider/notice?code=20001&close_date=.. | code=20002&id=.., POST /spider/ping?answer=false, POST /notify/close,
// POST /spider/send (the body, a JSON message, goes to the spider as it is).
// Client REST: POST /internal/studio/localDuration (kept; GET lists them per studio); the studio calls in Studio.cs.
// Realtime websocket /realtime (GET /realtime/messages lists what it got, POST /realtime/drop drops it),
// POST /internal/studio/streamStatus?studio_id=..&status=2 asks the client to reconnect.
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
            app.MapPost("/spider/send", async (HttpRequest req) =>
                await state.Spider.Send(JObject.Parse(await new StreamReader(req.Body).ReadToEndAsync())));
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
            foreach (string report in new[] { "/internal/cloud/render", "/internal/cloud/liveStatus", "/internal/studio/cover" })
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
            // 实时驱动: 创建推流, 推流的 wss 信息, 推流状态 (操作员可设为 2 让客户端重连)
            app.MapPost("/internal/studio/realtimeCreate", (HttpRequest req) =>
            {
                studios.StreamStatus[Form(req)["studio_id"]] = "1";
                return StudioStore.Ok(null);
            }).DisableAntiforgery();
            app.MapPost("/internal/studio/streamStatus", (string studio_id, string status) =>
            {
                studios.StreamStatus[studio_id] = status;
                return StudioStore.Ok(null);
            });
            app.MapGet("/internal/studio/liveStreamWss", (string studio_id, HttpRequest req) => StudioStore.Ok(new
            {
                url = $"ws://{req.Host}/realtime?studio_id={studio_id}",
                payload = new { Payload = new { ReqId = "", SessionId = "session-" + studio_id, Command = "SEND_AUDIO", Data = new { } } }
            }));
            app.Map("/realtime", async ctx => await state.Realtime.Serve(ctx, state.OnRealtimeMessage));
            app.MapGet("/realtime/messages", () => state.RealtimeReceived.Select(m => m.ToString(Newtonsoft.Json.Formatting.None)));
            app.MapPost("/realtime/drop", () => state.Realtime.Abort());
            app.MapGet("/realtime/connections", () => state.Realtime.Connections);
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
        public readonly Link Realtime = new Link(null);
        public readonly ConcurrentQueue<JObject> RealtimeReceived = new ConcurrentQueue<JObject>();

        /// <summary>Keeps what the realtime client sends; a text, or the final frame of an audio, is answered with SPEECH_END.</summary>
        public async Task OnRealtimeMessage(Link link, JObject msg)
        {
            RealtimeReceived.Enqueue(msg);
            JToken payload = msg["Payload"];
            bool text = payload?["Command"]?.ToString() == "SEND_TEXT";
            bool finalAudio = payload?["Data"]?["IsFinal"]?.Value<bool>() == true;
            if (text || finalAudio)
            {
                await link.Send(new JObject { ["Payload"] = new JObject { ["Command"] = "SPEECH_END", ["ReqId"] = payload["ReqId"] } });
            }
        }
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
        public int Connections;

        public Link(JObject greeting) { this.greeting = greeting; }

        public async Task Serve(HttpContext ctx, Func<Link, JObject, Task> onMessage)
        {
            if (!ctx.WebSockets.IsWebSocketRequest) { ctx.Response.StatusCode = 400; return; }
            WebSocket ws = await ctx.WebSockets.AcceptWebSocketAsync();
            socket = ws;
            Interlocked.Increment(ref Connections);
            if (greeting != null) await Send(greeting);
            var buffer = new byte[8192];
            var ms = new MemoryStream();
            try
            {
                while (ws.State == WebSocketState.Open)
                {
                    WebSocketReceiveResult result = await ws.ReceiveAsync(buffer, ctx.RequestAborted);
                    if (result.MessageType == WebSocketMessageType.Close)
                    {
                        await ws.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
                        break;
                    }
                    ms.Write(buffer, 0, result.Count);
                    if (!result.EndOfMessage) continue;
                    string text = Encoding.UTF8.GetString(ms.ToArray());
                    ms.SetLength(0);
                    await onMessage(this, JObject.Parse(text));
                }
            }
            catch (Exception e) when (e is WebSocketException || e is OperationCanceledException) { }
        }

        /// <summary>Drops the connection without a close handshake.</summary>
        public bool Abort()
        {
            WebSocket ws = socket;
            ws?.Abort();
            return ws != null;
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
