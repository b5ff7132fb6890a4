using System;
using System.Collections.Generic;
using System.Linq;
using RenderHeads.Media.AVProVideo;
using UnityEngine;

/// <summary>
/// PK 互动: 左右两方的参与者
/// </summary>
public class QAPK : MBSingleton<QAPK>
{
    public readonly List<WsPKData> Left = new List<WsPKData>();
    public readonly List<WsPKData> Right = new List<WsPKData>();

    public void addLeft(string headimg, string nickname)
    {
        Left.Add(new WsPKData { options = "a", headimg = headimg, nickname = nickname });
    }

    public void addRight(string headimg, string nickname)
    {
        Right.Add(new WsPKData { options = "b", headimg = headimg, nickname = nickname });
    }
}

/// <summary>
/// 数字人单元: 播放当前场景的口型视频 (直播与导出), 同步讲话文本; 直播时口型视频播完进入下一个场景
/// </summary>
public class AiHuman : MonoBehaviour
{
    private MediaPlayer mediaPlayer;
    private bool finished;

    private string currentSceneId = "";
    private Action<object[]> onTriggerEvent;
    public string CurrentText { get; private set; } = "";

    private void Awake()
    {
        mediaPlayer = gameObject.AddComponent<MediaPlayer>();
        mediaPlayer.Events.AddListener((mp, eventType, code) => finished |= eventType == MediaPlayerEvent.EventType.FinishedPlaying);
        // 导出开始录制时口型视频从头播放
        Singleton<EventManager>.Instance.Register("UIEventTrigger", onTriggerEvent = param =>
        {
            if ((UIEventType)param[0] == UIEventType.VideoExportStart)
            {
                mediaPlayer.Control.Seek(0);
            }
        });
    }

    private void OnDestroy()
    {
        Singleton<EventManager>.Instance.UnRegister("UIEventTrigger", onTriggerEvent);
    }

    private void Update()
    {
        if (SceneListController.Instance.AihumanId != name)
        {
            // 当前场景的数字人不是本单元
            currentSceneId = "";
            mediaPlayer.Stop();
            return;
        }
        // 直播间正在播放的场景, 且其单元已创建
        string sceneId = RoomController.Instance.curLiveSceneId;
        if (sceneId == currentSceneId || sceneId != SceneListController.Instance.CurSceneId)
        {
            return;
        }
        currentSceneId = sceneId;
        finished = false;
        string path = Application.persistentDataPath + "/lipvideocache/" + PlayerPrefs.GetString("studio_id") + "/" + sceneId + ".mp4";
        mediaPlayer.OpenMedia(MediaPathType.AbsolutePathOrURL, path, true);
        CommonUtil.LogInfo($"AiHuman scene:{sceneId} lip video:{path}");
    }

    public void SyncScriptText(int sceneIndex, List<SceneData> scenes, List<VoiceData> voices)
    {
        if (sceneIndex < 0 || sceneIndex >= scenes.Count || scenes[sceneIndex].id != currentSceneId)
        {
            return;
        }
        List<VoiceData> sceneVoices = voices.Where(v => v.page_id == currentSceneId).OrderBy(v => v.start_time).ToList();
        if (sceneVoices.Count > 0)
        {
            double playTime = sceneVoices[0].start_time + mediaPlayer.Control.GetCurrentTime() * 1000;
            string text = sceneVoices.Last(v => v.start_time <= playTime).content;
            if (text != CurrentText)
            {
                CurrentText = text;
                CommonUtil.LogInfo("AiHuman text: " + text);
            }
        }
        if (finished)
        {
            // 口型视频播完: 下一个场景, 最后一个之后回到第一个
            finished = false;
            string nextId = scenes[(sceneIndex + 1) % scenes.Count].id;
            if (nextId == currentSceneId)
            {
                mediaPlayer.Control.Seek(0);
                mediaPlayer.Play();
            }
            RoomController.Instance.selectLivingScene(nextId);
        }
    }
}

/// <summary>
/// 单元动画队列: 按直播时间依次触发, 场景切换时重置 (单元数据里没有动画, 队列为空)
/// </summary>
public class GUIAnimationContainer
{
    private static GUIAnimationContainer instance;
    public static GUIAnimationContainer Instance => instance ??= new GUIAnimationContainer();

    public void liveAnimationQueue(float time)
    {
    }

    public void animationQueueDataReset()
    {
    }
}

/// <summary>
/// 右侧状态栏: 视频生成的排队状态
/// </summary>
public class RightStatusBar
{
    public bool IsInQueue { get; private set; }

    public void UpdateQueueStatus(int index, int studioType)
    {
        IsInQueue = index > 0;
        CommonUtil.LogInfo($"queue index:{index} studio_type:{studioType}");
    }
}

/// <summary>
/// 直播脚本列表: 滚动到正在讲的一句
/// </summary>
public class LivingScriptWidget
{
    public int CurrentRow { get; private set; }

    public void ScrollToTimerHandle(int row, int total)
    {
        CurrentRow = total == 0 ? 0 : row % total;
    }
}
