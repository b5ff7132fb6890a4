using System.Text;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    /// <summary>U5: realtime living, RoomController on the realtimeLiving page running RealtimeController, against the server stand-in.</summary>
    [Collection("engine")]
    public class RealtimeTests
    {
        private static List<JToken> Received(ClientHost host) =>
            host.Get("/realtime/messages").Select(m => JObject.Parse(m.ToString())["Payload"]).ToList();

        private static List<JToken> Audio(ClientHost host) => Received(host).Where(p => p["Command"].ToString() == "SEND_AUDIO").ToList();

        // 1 s of a constant, non-silent 16 kHz voice in the cache, so the client sends it as it is
        private static void CacheLoudVoice(string id)
        {
            string dir = Path.Combine(Application.persistentDataPath, "voicecache", "st-1");
            Directory.CreateDirectory(dir);
            var wav = new MemoryStream();
            var w = new BinaryWriter(wav);
            w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + 32000); w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
            w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(16000); w.Write(32000); w.Write((short)2); w.Write((short)16);
            w.Write(Encoding.ASCII.GetBytes("data")); w.Write(32000);
            for (int i = 0; i < 16000; i++) w.Write((short)8192);
            File.WriteAllBytes(Path.Combine(dir, id + ".wav"), wav.ToArray());
        }

        [Fact]
        public void VoicesStreamAsPcmFramesWithSilenceAndSceneChanges()
        {
            using var host = new ClientHost();
            CacheLoudVoice("v-1");
            PlayerPrefs.SetInt("realtime_living", 1);
            host.Start();
            ClientHost.Frames(() => Audio(host).Any(p => (bool)p["Data"]["IsFinal"]));
            ClientHost.Frames(() => SceneListController.Instance.CurSceneId == "p-2");

            List<JToken> audio = Audio(host);
            Assert.Equal(Enumerable.Range(1, audio.Count), audio.Select(p => (int)p["Data"]["Seq"]));
            byte[] first = Convert.FromBase64String(audio[0]["Data"]["Audio"].ToString());
            Assert.Equal(5120, first.Length);
            Assert.All(Enumerable.Range(0, 2560), i => Assert.NotEqual(0, BitConverter.ToInt16(first, i * 2)));
            // 16000 samples: six whole frames, then 640 samples padded with silence, then a silent frame
            byte[] last = Convert.FromBase64String(audio[6]["Data"]["Audio"].ToString());
            Assert.NotEqual(0, BitConverter.ToInt16(last, 639 * 2));
            Assert.Equal(0, BitConverter.ToInt16(last, 640 * 2));
            Assert.All(Convert.FromBase64String(audio[7]["Data"]["Audio"].ToString()), b => Assert.Equal(0, b));
            // the silent s_5 voice ends its stream with a final frame, then keeps the link with heartbeats
            JToken final = audio.First(p => (bool)p["Data"]["IsFinal"]);
            Assert.Equal(2, Convert.FromBase64String(final["Data"]["Audio"].ToString()).Length);
            Assert.Equal("session-st-1", final["SessionId"].ToString());
            ClientHost.Frames(() => Received(host).Any(p => p["Command"].ToString() == "SEND_HEARTBEAT" && p["Data"]["Text"].ToString() == "PING"));
        }

        [Fact]
        public void TextDriveSendsScriptsInALoopAndCommentsWithTheirNotice()
        {
            using var host = new ClientHost();
            PlayerPrefs.SetInt("realtime_living", 1);
            PlayerPrefs.SetInt("text_drive", 1);
            host.Start();
            ClientHost.Frames(() => Received(host).Count(p => p["Command"].ToString() == "SEND_TEXT") >= 4);
            var texts = Received(host).Where(p => p["Command"].ToString() == "SEND_TEXT").Select(p => p["Data"]["Text"].ToString()).ToList();
            Assert.Equal(new[] { "welcome", "today we show", "this product", "welcome" }, texts.Take(4));

            ClientHost.Frames(() => MainContainer.Instance.BestHttpWs.getWebSocket());
            host.SpiderSends("fan-2", "how much is it");
            ClientHost.Frames(() => Received(host).Any(p => p["Data"]?["Text"]?.ToString() == "how much is it"));
            ClientHost.Frames(() => host.Get("/studio/notices").Any(n => n.ToString().Contains("\"action\":\"response\"")));
            JObject notice = JObject.Parse(host.Get("/studio/notices").First(n => n.ToString().Contains("response")).ToString());
            Assert.Equal("1", notice["data"]["status"].ToString());
            Assert.False(string.IsNullOrEmpty(notice["data"]["id"].ToString()));
        }

        [Fact]
        public void DroppedSocketAndStatusTwoBothReconnect()
        {
            using var host = new ClientHost();
            PlayerPrefs.SetInt("realtime_living", 1);
            host.Start();
            ClientHost.Frames(() => Audio(host).Count > 0);
            host.Http.PostAsync("/realtime/drop", null).Wait();
            ClientHost.Frames(() => host.Http.GetStringAsync("/realtime/connections").Result == "2");
            int before = Audio(host).Count;
            ClientHost.Frames(() => Audio(host).Count > before);

            host.Http.PostAsync("/internal/studio/streamStatus?studio_id=st-1&status=2", null).Wait();
            ClientHost.Frames(() => host.Http.GetStringAsync("/realtime/connections").Result == "3", 40);
            Assert.Contains("\"status\":\"1\"", host.Http.GetStringAsync("/internal/studio/streamStatus?studio_id=st-1").Result);
            Assert.False(RoomController.Instance.reConnectRealtime);
        }
    }
}
