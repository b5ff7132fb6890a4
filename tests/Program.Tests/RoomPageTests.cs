using Newtonsoft.Json.Linq;
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    /// <summary>U1-U4 and U6: the room page state machine, from RoomController.Update each frame.</summary>
    [Collection("engine")]
    public class RoomPageTests
    {
        // 数字人单元的口型视频播放器
        private static MediaPlayer Lip(string unit) =>
            Singleton<ServerDataControll>.Instance._allCreatObj.TryGetValue(unit, out var created) ? created.newObj.GetComponent<MediaPlayer>() : null;

        [Fact]
        public void RoomStartDownloadsMaterialsAndSelectsTheFirstScene()
        {
            using var host = new ClientHost();
            host.Start();
            ClientHost.Frames(() => !Loading.Showing);
            Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "materialcache", "st-1", "mat-2")));
            ClientHost.Frames(() => SceneListController.Instance.CurSceneId == "p-1");
            Assert.True(Singleton<ServerDataControll>.Instance._allCreatObj["u-video-1"].newObj.activeSelf);
            Assert.Equal("u-human", SceneListController.Instance.AihumanId);
            Assert.Equal("main", RoomController.Instance.PageStatus);
        }

        [Fact]
        public void FailedDownloadIsShownAndReportedOnACloudServer()
        {
            string data = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".json");
            JObject seed = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "studios.json")));
            seed["studios"][0]["scenes"][0]["units"][0]["attr"]["mat_url"] = "/missing/mat-1.mp4";
            File.WriteAllText(data, seed.ToString());
            using (var host = new ClientHost(data))
            {
                host.Start();
                ClientHost.Frames(() => Toast.Showing && Toast.Title == "下载失败");
                Assert.Contains("/missing/mat-1.mp4", Toast.Desc);
            }
            using (var cloud = new ClientHost(data))
            {
                PlayerPrefs.SetInt("cloud_server", 1);
                PlayerPrefs.SetString("system_uuid", "render-9");
                cloud.Start();
                ClientHost.Frames(() => cloud.Get("/internal/reports").Any(r => r["status"]?.ToString() == "fail"));
                Assert.Equal("render-9", cloud.Get("/internal/reports").First()["system_uuid"].ToString());
                ClientHost.Frames(() => MainContainer.Instance.CurrentView == "cloudrender");
                // 直播间以外的页面: 直播间页面不再更新, 不再上报
                int reports = cloud.Get("/internal/reports").Count;
                for (int i = 0; i < 20; i++) EngineLoop.Tick();
                Assert.Equal(reports, cloud.Get("/internal/reports").Count);
            }
            File.Delete(data);

            using (var offline = new ClientHost())
            {
                CommonUtil.API_HOST = "http://127.0.0.1:1";
                offline.Start();
                ClientHost.Frames(() => Toast.Showing && Toast.Title == "网络错误");
            }
        }

        [Fact]
        public void PreviewPlaysTheVoicesInOrderWithSceneSwitches()
        {
            using var host = new ClientHost();
            PlayerPrefs.SetInt("video_preview", 1);
            host.Start();
            ClientHost.Frames(() => SceneListController.Instance.CurSceneId == "p-1");
            RoomController.Instance.ViewSwitch("voiceCheck");
            ClientHost.Frames(() => RoomController.Instance.PageStatus == "preview");
            ClientHost.Frames(() => SceneListController.Instance.CurSceneId == "p-2");
            ClientHost.Frames(() => RoomController.Instance.PageStatus == "main");
            Assert.Equal(0, PlayerPrefs.GetInt("video_preview"));
        }

        [Fact]
        public void ExportWaitsForTheRenderAndTheCloudClientRendersIt()
        {
            using (var host = new ClientHost())
            {
                PlayerPrefs.SetInt("video_preview", 3);
                host.Start();
                ClientHost.Frames(() => SceneListController.Instance.CurSceneId == "p-1");
                RoomController.Instance.ViewSwitch("voiceCheck");
                ClientHost.Frames(() => RoomController.Instance.PageStatus == "videoGenerating");
                ClientHost.Frames(() => host.Http.GetStringAsync("/internal/studio/info?studio_id=st-1").Result.Contains("\"status\":\"1\""));
                host.Http.PostAsync("/internal/cloud/render", new FormUrlEncodedContent(new Dictionary<string, string> { { "studio_id", "st-1" }, { "status", "success" } })).Wait();
                ClientHost.Frames(() => RoomController.Instance.PageStatus == "videoGenerated");
            }

            using (var cloud = new ClientHost())
            {
                PlayerPrefs.SetInt("cloud_server", 1);
                PlayerPrefs.SetInt("export_video", 1);
                cloud.Start();
                ClientHost.Frames(() => RoomController.Instance.PageStatus == "videoExporting");
                ClientHost.Frames(() => Lip("u-human-2")?.MediaPath?.Path.EndsWith("p-2.mp4") == true);
                ClientHost.Frames(() => cloud.Get("/internal/reports").Any(r => r["status"]?.ToString() == "success"));
                Assert.Equal("p-2", SceneListController.Instance.CurSceneId);
                Assert.EndsWith(".mp4", cloud.Get("/internal/reports").First()["url"].ToString());
                Assert.Contains("\"status\":\"2\"", cloud.Http.GetStringAsync("/internal/studio/info?studio_id=st-1").Result);
            }
        }

        [Fact]
        public void LiveLoopRunsTimerCommentsRankingAndPk()
        {
            using var host = new ClientHost();
            var log = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(TextWriter.Synchronized(log));
            try
            {
                PlayerPrefs.SetInt("living", 1);
                PlayerPrefs.SetInt("api_takeover", 1);
                PlayerPrefs.SetInt("ranking_show", 1);
                host.Start();
                ClientHost.Frames(() => RoomController.Instance.PageStatus == "living");
                Assert.Contains(host.Get("/studio/notices"), n => n.ToString().Contains("\"action\":\"start\""));
                host.SpiderSends("fan-1", "hello room");
                ClientHost.Frames(() => CommentListController.Instance.ShownComments.Any(c => c.nickname == "fan-1" && c.content == "hello room"));
                ClientHost.Frames(() => UnitController.Instance.RankList.Any(r => r.nickname == "fan-1" && r.score == 1));
                RoomController.Instance.wsPkList.Enqueue(new WsPKData { options = "a", nickname = "left-1" });
                ClientHost.Frames(() => MBSingleton<QAPK>.Instance.Left.Any(p => p.nickname == "left-1"));
                ClientHost.Frames(() => log.ToString().Contains("直播时长 00:00:01"));
            }
            finally
            {
                Console.SetOut(console);
            }
        }

        [Fact]
        public void DigitalHumanPlaysEachSceneLipVideoToItsEndThenTheNextScene()
        {
            using var host = new ClientHost();
            PlayerPrefs.SetInt("living", 1);
            PlayerPrefs.SetInt("api_takeover", 1);
            host.Start();
            ClientHost.Frames(() => Lip("u-human")?.Control.IsPlaying() == true);
            Assert.EndsWith("lipvideocache/st-1/p-1.mp4", Lip("u-human").MediaPath.Path);
            Assert.Equal(2.5, Lip("u-human").Info.GetDuration(), 3);
            AiHuman human = Lip("u-human").gameObject.GetComponent<AiHuman>();
            Assert.Equal("welcome", human.CurrentText);
            ClientHost.Frames(() => human.CurrentText == "today we show");
            Assert.Equal("p-1", SceneListController.Instance.CurSceneId);

            ClientHost.Frames(() => SceneListController.Instance.CurSceneId == "p-2");
            Assert.True(Lip("u-human").Control.GetCurrentTime() >= 2.5);
            ClientHost.Frames(() => Lip("u-human-2")?.Control.IsPlaying() == true);
            Assert.EndsWith("p-2.mp4", Lip("u-human-2").MediaPath.Path);
            Assert.Equal(6, Lip("u-human-2").Info.GetDuration(), 3);
            ClientHost.Frames(() => SceneListController.Instance.CurSceneId == "p-1");
            Assert.True(Lip("u-human-2").Control.GetCurrentTime() >= 6);
            ClientHost.Frames(() => Lip("u-human").Control.IsPlaying());
        }

        [Fact]
        public void LiveWithoutADigitalHumanStartsByTheUserAndLoopsItsVoices()
        {
            string data = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".json");
            JObject seed = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "studios.json")));
            seed.SelectTokens("$..units[?(@.unit_type == '9')]").ToList().ForEach(u => u.Remove());
            File.WriteAllText(data, seed.ToString());
            using var host = new ClientHost(data);
            PlayerPrefs.SetInt("living", 1);
            PlayerPrefs.SetInt("api_takeover", 1);
            host.Start();
            ClientHost.Frames(() => MainContainer.Instance.TipTitle == "直播创建成功");
            Assert.Equal("main", RoomController.Instance.PageStatus);
            Assert.Empty(host.Get("/studio/notices"));

            RoomController.Instance.UserStartLive();
            Assert.Equal("living", RoomController.Instance.PageStatus);
            ClientHost.Frames(() => host.Get("/studio/notices").Any(n => n.ToString().Contains("\"action\":\"start\"")));
            ClientHost.Frames(() => SceneListController.Instance.CurSceneId == "p-2");
            ClientHost.Frames(() => SceneListController.Instance.CurSceneId == "p-1");
            File.Delete(data);
        }

        [Fact]
        public void Live2dDriverLoadsTheVoicesAndSwitchesScenes()
        {
            using var host = new ClientHost();
            PlayerPrefs.SetInt("living", 1);
            PlayerPrefs.SetInt("api_takeover", 1);
            PlayerPrefs.SetInt("live2d", 1);
            host.Start();
            ClientHost.Frames(() => RoomController.Instance.PageStatus == "live2dDriver");
            ClientHost.Frames(() => SceneListController.Instance.CurSceneId == "p-2");
            ClientHost.Frames(() => SceneListController.Instance.CurSceneId == "p-1");
        }
    }
}
