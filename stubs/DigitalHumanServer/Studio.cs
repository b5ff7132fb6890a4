// Stand-in for the digital-human server (not the real one): the studio REST calls, the studio websocket and
// blank media that the Unity client uses. Studios are seeded from studios.json and change with what clients send.
using System.Collections.Concurrent;
using System.Text;
using Newtonsoft.Json.Linq;

namespace DigitalHumanServer
{
    public class StudioStore
    {
        private readonly JObject seed;
        public readonly ConcurrentDictionary<string, string> Status = new ConcurrentDictionary<string, string>();
        public readonly ConcurrentDictionary<string, string> StreamStatus = new ConcurrentDictionary<string, string>();
        public readonly ConcurrentQueue<Dictionary<string, string>> Reports = new ConcurrentQueue<Dictionary<string, string>>();
        public readonly ConcurrentQueue<JObject> Notices = new ConcurrentQueue<JObject>();
        public readonly ConcurrentDictionary<string, ConcurrentBag<Link>> Sockets = new ConcurrentDictionary<string, ConcurrentBag<Link>>();
        private readonly ConcurrentDictionary<string, ConcurrentDictionary<string, int>> commentCounts = new ConcurrentDictionary<string, ConcurrentDictionary<string, int>>();
        private int commentId;

        public StudioStore(string dataFile)
        {
            seed = JObject.Parse(File.ReadAllText(dataFile));
            foreach (JToken studio in seed["studios"]) Status[studio["id"].ToString()] = studio["status"].ToString();
        }

        public JToken Studio(string id) => seed["studios"].FirstOrDefault(s => s["id"].ToString() == id);

        public static IResult Ok(object data) => Json(new { code = 0, message = "ok", data });
        public static IResult NotFound() => Json(new { code = 404, message = "studio not found" });
        private static IResult Json(object value) => Results.Text(Newtonsoft.Json.JsonConvert.SerializeObject(value), "application/json");

        public IResult Info(string id)
        {
            JToken studio = Studio(id);
            if (studio == null) return NotFound();
            int index = Status[id] == "1" ? Status.Count(s => s.Value == "1" && string.CompareOrdinal(s.Key, id) < 0) : 0;
            return Ok(new { id, name = studio["name"], status = Status[id], studio_type = studio["studio_type"], index });
        }

        /// <summary>Scenes with units and voices; voice times run on through the scenes (ms), urls point at this server.</summary>
        public JArray Scenes(string id, string host)
        {
            var scenes = new JArray();
            int time = 0;
            foreach (JToken scene in Studio(id)["scenes"])
            {
                var voices = new JArray();
                int start = time;
                foreach (JToken voice in scene["voices"])
                {
                    int length = (int)((double)voice["duration"] * 1000);
                    voices.Add(new JObject
                    {
                        ["id"] = voice["id"], ["page_id"] = scene["id"], ["content"] = voice["content"],
                        ["url"] = $"{host}/media/{voice["id"]}.wav?seconds={voice["duration"]}",
                        ["start_time"] = time, ["end_time"] = time + length
                    });
                    time += length;
                }
                var units = new JArray(scene["units"].Select(u =>
                {
                    var unit = (JObject)u.DeepClone();
                    unit["studio_id"] = id;
                    unit["studio_page_id"] = scene["id"];
                    unit["attr"]["mat_url"] = host + unit["attr"]["mat_url"];
                    return unit;
                }));
                scenes.Add(new JObject
                {
                    ["id"] = scene["id"], ["studio_id"] = id, ["content"] = scene["content"], ["bg_url"] = host + scene["bg_url"],
                    ["voice_duration"] = ((time - start) / 1000.0).ToString(System.Globalization.CultureInfo.InvariantCulture),
                    ["units"] = units, ["voices"] = voices
                });
            }
            return scenes;
        }

        /// <summary>A page's lip video lasts as long as the page's voices.</summary>
        public JArray LipVideos(string id, string host)
        {
            JArray scenes = Scenes(id, host);
            return new JArray(Studio(id)["lip_videos"].Select(page => new JObject
            {
                ["page_id"] = page, ["size"] = 0, ["final_output2"] = $"{host}/media/lip-{page}.mp4?seconds=" +
                    scenes.First(s => s["id"].ToString() == page.ToString())["voice_duration"]
            }));
        }

        /// <summary>A comment from the spider goes to the studio's websockets; it also counts for the ranking.</summary>
        public async Task PassOnComment(JObject data)
        {
            string studio = data["studio_id"]?.ToString() ?? "";
            string nickname = data["nickname"]?.ToString() ?? "";
            commentCounts.GetOrAdd(studio, _ => new ConcurrentDictionary<string, int>()).AddOrUpdate(nickname, 1, (k, v) => v + 1);
            var comment = new JObject
            {
                ["cacheId"] = Interlocked.Increment(ref commentId).ToString(), ["nickname"] = nickname,
                ["content"] = data["content"], ["msg_type"] = data["msg_type"] ?? "chat"
            };
            foreach (Link link in Sockets.GetValueOrDefault(studio) ?? new ConcurrentBag<Link>())
            {
                await link.Send(new JObject { ["cmd"] = "interact.spider", ["data"] = comment });
            }
        }

        public IResult Ranking(string studio) => Ok((commentCounts.GetValueOrDefault(studio) ?? new ConcurrentDictionary<string, int>())
            .OrderByDescending(c => c.Value).Select(c => new { nickname = c.Key, score = c.Value, headimg = "" }));

        /// <summary>Blank media: silent 16 kHz WAV of the asked length, an MP4 header (1280x720) of the asked length, or an empty file.</summary>
        public static byte[] Media(string name, double seconds)
        {
            if (name.EndsWith(".wav"))
            {
                int samples = (int)(16000 * seconds);
                var wav = new MemoryStream();
                var w = new BinaryWriter(wav);
                w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + samples * 2); w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
                w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(16000); w.Write(32000); w.Write((short)2); w.Write((short)16);
                w.Write(Encoding.ASCII.GetBytes("data")); w.Write(samples * 2); w.Write(new byte[samples * 2]);
                return wav.ToArray();
            }
            if (name.EndsWith(".mp4"))
            {
                static byte[] Box(string type, byte[] body) => BE(8 + body.Length).Concat(Encoding.ASCII.GetBytes(type)).Concat(body).ToArray();
                static byte[] BE(int v) => BitConverter.GetBytes(System.Buffers.Binary.BinaryPrimitives.ReverseEndianness(v));
                byte[] mvhd = Box("mvhd", new byte[12].Concat(BE(1000)).Concat(BE((int)(seconds * 1000))).Concat(new byte[80]).ToArray());
                byte[] tkhd = Box("tkhd", new byte[76].Concat(BE(1280 << 16)).Concat(BE(720 << 16)).ToArray());
                return Box("ftyp", new byte[8]).Concat(Box("moov", mvhd.Concat(Box("trak", tkhd)).ToArray())).ToArray();
            }
            return Array.Empty<byte>();
        }
    }
}
