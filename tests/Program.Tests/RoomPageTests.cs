using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    /// <summary>U1-U4 and U6: the room page state machine, from RoomController.Update each frame.</summary>
    [Collection("engine")]
    public class RoomPageTests
    {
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
                ClientHost.Frames(() => cloud.Get("/internal/reports").Any(r => r["status"]?.ToString() == "success"));
                Assert.Equal("p-2", SceneListController.Instance.CurSceneId);
                Assert.Contains("\"status\":\"2\"", cloud.Http.GetStringAsync("/internal/studio/info?studio_id=st-1").Result);
            }
        }

        [Fact]
        public void LiveLoopRunsTimerCommentsRankingAndPk()
        {
            using var host = new ClientHost();
            PlayerPrefs.SetInt("living", 1);
            PlayerPrefs.SetInt("api_takeover", 1);
            PlayerPrefs.SetInt("ranking_show", 1);
            host.Start();
            ClientHost.Frames(() => RoomController.Instance.PageStatus == "living");
            ClientHost.Frames(() => MainContainer.Instance.BestHttpWs.getWebSocket());
            host.SpiderSends("fan-1", "hello room");
            ClientHost.Frames(() => CommentListController.Instance.ShownComments.Any(c => c.nickname == "fan-1" && c.content == "hello room"));
            ClientHost.Frames(() => UnitController.Instance.RankList.Any(r => r.nickname == "fan-1" && r.score == 1));
            RoomController.Instance.wsPkList.Enqueue(new WsPKData { options = "a", nickname = "left-1" });
            ClientHost.Frames(() => MBSingleton<QAPK>.Instance.Left.Any(p => p.nickname == "left-1"));
            Assert.True(RoomController.Instance.LiveSeconds > 0);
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
