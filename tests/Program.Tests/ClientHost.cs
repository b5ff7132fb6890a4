using System.Net.WebSockets;
using System.Text;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    /// <summary>The engine's statics are shared: the client's tests run one after another.</summary>
    [CollectionDefinition("engine")]
    public class EngineCollection { }

    /// <summary>The client as the engine runs it: the server stand-in, prefs, the scene objects and the room page
    /// (RoomOwner) calling RoomController.Instance.Update() each frame.</summary>
    public class ClientHost : IDisposable
    {
        public readonly WebApplication Server;
        public readonly HttpClient Http;
        private readonly string dataDir = Path.Combine(Path.GetTempPath(), "client-" + Guid.NewGuid().ToString("N"));
        private GameObject owner;

        public ClientHost(string dataFile = null)
        {
            Server = DigitalHumanServer.Program.Create(0, dataFile);
            Server.StartAsync().Wait();
            string address = Server.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
            Http = new HttpClient { BaseAddress = new Uri(address) };
            CommonUtil.API_HOST = address;
            Application.persistentDataPath = dataDir;
            Time.deltaTime = 0.1f;
            PlayerPrefs.DeleteAll();
            PlayerPrefs.SetString("studio_id", "st-1");
            PlayerPrefs.SetString("token", "t1");
            if (GameObject.Find("Front_Canvas/BackGround/PlayGameParent") == null)
            {
                var canvas = new GameObject("Front_Canvas");
                var background = new GameObject("BackGround");
                background.transform.SetParent(canvas.transform);
                new GameObject("PlayGameParent").transform.SetParent(background.transform);
            }
            if (GameObject.Find("Front_Canvas/HiddenParent") == null)
            {
                new GameObject("HiddenParent").transform.SetParent(GameObject.Find("Front_Canvas").transform);
            }
        }

        /// <summary>Enters the room with the prefs set so far.</summary>
        public void Start()
        {
            owner = new GameObject("Room");
            owner.AddComponent<RoomOwner>();
        }

        public static void Frames(Func<bool> until, int seconds = 20)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            do
            {
                EngineLoop.Tick();
                Thread.Sleep(3);
            } while (!until() && DateTime.Now < end);
            Assert.True(until());
        }

        public JArray Get(string path) => JArray.Parse(Http.GetStringAsync(path).Result);

        /// <summary>Sends an event as the spider does on its link.</summary>
        public void SpiderSends(string nickname, string content)
        {
            using var ws = new ClientWebSocket();
            ws.ConnectAsync(new Uri(Http.BaseAddress.ToString().Replace("http", "ws") + "spider"), CancellationToken.None).Wait();
            string msg = new JObject { ["cmd"] = "interact.spider", ["data"] = new JObject
            {
                ["type"] = 1, ["msg_type"] = "chat", ["nickname"] = nickname, ["content"] = content, ["studio_id"] = "st-1"
            } }.ToString();
            ws.SendAsync(Encoding.UTF8.GetBytes(msg), WebSocketMessageType.Text, true, CancellationToken.None).Wait();
            ws.CloseAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None).Wait();
        }

        public void Dispose()
        {
            if (owner != null)
            {
                // 离开房间后, 已登记的计时器 (UnityTimer, 2 秒) 在本房间的状态下走完
                UnityEngine.Object.Destroy(owner);
                for (int i = 0; i < 30; i++) EngineLoop.Tick();
                RoomController.Instance.Dispose();
            }
            // 画布上留下的数字人单元不再是当前场景的
            SceneListController.Instance.AihumanId = "";
            UnityEngine.Object.Destroy(MainContainer.Instance.gameObject);
            Server.StopAsync(new CancellationTokenSource(TimeSpan.FromSeconds(1)).Token).Wait();
            if (Directory.Exists(dataDir)) Directory.Delete(dataDir, true);
        }
    }
}
