using RenderHeads.Media.AVProVideo;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    /// <summary>U7 and U8: the client's video units and fonts, on the engine stand-in with the server stand-in.</summary>
    [Collection("engine")]
    public class UnitDisplayTests : IDisposable
    {
        private static readonly byte[] Mp4 = DigitalHumanServer.StudioStore.Media("blank.mp4", 5);
        private readonly ClientHost host = new ClientHost();

        public UnitDisplayTests()
        {
            Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "materialcache", "st-1"));
            File.WriteAllBytes(Path.Combine(Application.persistentDataPath, "materialcache", "st-1", "mat-1"), Mp4);
        }

        public void Dispose() => host.Dispose();

        private static UnitData Unit(string id, string matId, string matType, string matUrl, string duration = "") => new UnitData
        {
            id = id, studio_id = "st-1", studio_page_id = "p-1", unit_type = "6", localvideo_duration = duration,
            attr = new UnitAttr { mat_id = matId, mat_type = matType, mat_url = matUrl, x = "0.1", y = "-0.2", width = "0.5", height = "0.25",
                rotate = "15", hierarchy = "0", silence = "1", volume = "5", lock_aspect_ratio = true }
        };

        private static GameObject Created(string id) => Singleton<ServerDataControll>.Instance._allCreatObj[id].newObj;
        private static MediaPlayer Player(string id) => Created(id).transform.Find("Mask/VideoBack/MediaPlayer").gameObject.GetComponent<MediaPlayer>();

        [Fact]
        public void VideoUnitFollowsAttrsEventsAndReportsItsDuration()
        {
            UnitData unit = Unit("u-cached", "mat-1", "2", "http://127.0.0.1:1/none.mp4");
            UICanvasManagerInit.Instance.LoadModuleData(unit);
            var rect = Created("u-cached").GetComponent<RectTransform>();
            MediaPlayer player = Player("u-cached");
            Assert.EndsWith(Path.Combine("materialcache", "st-1", "mat-1"), player.MediaPath.Path);
            Assert.True(player.AudioMuted);
            Assert.Equal(0.5f, player.AudioVolume);
            Assert.Equal(192f, rect.anchoredPosition.x);
            Assert.Equal(-216f, rect.anchoredPosition.y);
            Assert.Equal(-15f, rect.rotation.eulerAngles.z);

            ClientHost.Frames(() => player.Control.IsPlaying());
            ClientHost.Frames(() => unit.localvideo_duration == "5");
            Assert.Equal("5", UnitController.Instance.ShownVideoDuration);
            Assert.Equal(480f, rect.sizeDelta.x);
            Assert.Equal(270f, rect.sizeDelta.y);
            Assert.Equal(1, Created("u-cached").transform.Find("Mask/VideoBack").gameObject.GetComponent<CanvasGroup>().alpha);
            Assert.Contains(UnitController.Instance.LocalVideoInfoList, u => u.id == "u-cached" && u.localvideo_duration == "5.00");
            string reported = host.Http.GetStringAsync("/internal/studio/localDuration?studio_id=st-1").Result;
            Assert.Contains("\"mat_id\":\"mat-1\"", reported);
            Assert.Contains("\"duration\":\"5\"", reported);

            UnitData changed = Unit("u-cached", "mat-1", "2", "");
            changed.attr.x = "0";
            changed.attr.silence = "0";
            changed.attr.volume = "10";
            changed.play = false;
            UICanvasManagerInit.Instance.LoadModuleData(changed);
            Assert.Equal(0f, rect.anchoredPosition.x);
            Assert.False(player.AudioMuted);
            Assert.Equal(1f, player.AudioVolume);
            Assert.False(player.Control.IsPlaying());

            Singleton<EventManager>.Instance.Send("UIEventTrigger", UIEventType.LiveStatusResume);
            Assert.True(player.Control.IsPlaying());
            Singleton<EventManager>.Instance.Send("UIEventTrigger", UIEventType.LiveStatusPause);
            Assert.False(player.Control.IsPlaying());
            Singleton<EventManager>.Instance.Send("UIEventTrigger", UIEventType.Close);
            Assert.False(Created("u-cached").activeSelf);
        }

        [Fact]
        public void MissingCacheFallsBackToMatUrlOrIsLost()
        {
            string remote = Path.Combine(Application.persistentDataPath, "remote.mp4");
            File.WriteAllBytes(remote, Mp4);
            UICanvasManagerInit.Instance.LoadModuleData(Unit("u-fallback", "mat-404", "2", remote, "9"));
            Assert.Equal(remote, Player("u-fallback").MediaPath.Path);

            string served = host.Http.BaseAddress + "media/mat-406.mp4?seconds=3";
            UICanvasManagerInit.Instance.LoadModuleData(Unit("u-served", "mat-406", "2", served));
            Assert.Equal(served, Player("u-served").MediaPath.Path);
            UnitData webm = Unit("u-webm", "mat-407", "2", served);
            webm.unit_type = "1000";
            UICanvasManagerInit.Instance.LoadModuleData(webm);
            Assert.Equal(served, Created("u-webm").transform.Find("VideoPlayer").gameObject.GetComponent<UnityEngine.Video.VideoPlayer>().url);

            UICanvasManagerInit.Instance.LoadModuleData(Unit("u-lost", "mat-405", "2", ""));
            Assert.Null(Player("u-lost").MediaPath);
            ClientHost.Frames(() => Player("u-fallback").Control.IsPlaying()
                && Created("u-served").transform.Find("Mask/VideoBack").gameObject.GetComponent<CanvasGroup>().alpha == 1);
            Assert.Equal(0, Created("u-lost").transform.Find("Mask/VideoBack").gameObject.GetComponent<CanvasGroup>().alpha);
        }

        [Fact]
        public void FontsLoadByNameAndUnknownOnesFallBack()
        {
            Assert.Equal("思源宋体", UnitController.Instance.replaceMissingFont("思源宋体"));
            Assert.Equal("思源宋体", UnitController.Instance.loadFont("思源宋体", 24).name);
            Assert.Equal("阿里汉仪黑体", UnitController.Instance.replaceMissingFont("NoSuchFont"));
            Assert.Equal("阿里汉仪黑体", UnitController.Instance.loadFont("NoSuchFont", 24).name);
        }
    }
}
