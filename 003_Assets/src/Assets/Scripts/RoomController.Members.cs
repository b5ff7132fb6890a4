using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using RenderHeads.Media.AVProMovieCapture;
using UnityEngine;

/// <summary>
/// 实时驱动的一句语音
/// </summary>
public class VoicePath
{
    public string pageId = "";
    public string voicePath = "";
}

/// <summary>
/// 直播间页面状态机的状态与页面操作 (每帧的 Update 在 RoomController.cs)
/// </summary>
public partial class RoomController
{
    private static RoomController instance;
    private static readonly object locker = new object();

    public static RoomController Instance
    {
        get
        {
            lock (locker)
            {
                return instance ??= new RoomController();
            }
        }
    }

    #region 状态
    private string pageStatus = "main";
    private bool isInit;
    private bool sceneListInit;
    private bool downloadFailReported;
    private DownloaderWidget downloaderWidget = new DownloaderWidget();
    private RoomData roomInfo = new RoomData();
    private readonly RightStatusBar rightStatusBar = new RightStatusBar();
    private readonly LivingScriptWidget livingScriptWidget = new LivingScriptWidget();
    private CaptureBase capture;

    private bool realtimeLiving;
    private bool realtimeInitCancel;
    private bool livingPlay;
    private bool usingLive2d;

    private float randomScriptTime;
    private int randomTotalTime;
    private float screenShotIntervalTime;
    private float createBeforCheckTime;
    private float statusCheckTime;
    private float detalTime;
    private float rankingUpdateTime;
    private float exportTime;
    private float exportWaitTime;
    private float liveAnimationTime;
    private float realtimeLiveAnimationTime;
    private float liveStreamLoadingTime;
    private bool progressLoadingState = true;
    private float progressLoadingTime;
    private float progressLoadingCondition = 1f;

    private int voiceCount;
    private int voiceFinished;
    private bool preparedUnit;
    private bool finishRecording;
    private int totalUnitCount;
    private List<float> durationList = new List<float>();
    private List<string> sceneIdList = new List<string>();

    private List<VoiceData> allVoiceList = new List<VoiceData>();
    private List<VoiceData> livingAllVoiceList = new List<VoiceData>();
    private List<VoiceData> onDemandCurSceneVoiceList = new List<VoiceData>();
    private List<SceneData> livingSceneList = new List<SceneData>();
    private int liveDetalTime;
    private int onDemandDetalTime;
    private int curScriptRow;
    private int ondemandCurScriptRow;
    private int curLivingSenceI;
    private string lastLivePageId = "";
    private bool livingRankingShow;
    private bool livingPause;
    private bool ondemandPlaying;
    private bool liveStreamLoadingComplete;
    private bool sceneMaterialInitIsOk;

    private int liveSeconds;
    private int progressValue;
    public string PageStatus => pageStatus;

    /// <summary>
    /// 等待点播的场景 id
    /// </summary>
    public List<string> ondemandSceneList = new List<string>();
    public string OndemandSceneId = "";
    public bool OndemandPlaying { get => ondemandPlaying; set => ondemandPlaying = value; }
    public string curLiveSceneId = "";
    public Queue<WsPKData> wsPkList = new Queue<WsPKData>();
    public bool reConnectRealtime;
    public bool reConnectRealtimeLock;
    public bool UsingLive2d => usingLive2d;
    public float RealtimeLiveAnimationTime { get => realtimeLiveAnimationTime; set => realtimeLiveAnimationTime = value; }

    // 实时驱动: 全部语音, 点播场景的语音, 全部脚本文本, 点播场景的脚本文本
    public List<VoicePath> StudioVoicePathList = new List<VoicePath>();
    public Dictionary<string, List<VoicePath>> StudioOnDemandVoiceList = new Dictionary<string, List<VoicePath>>();
    public List<VoiceData> AllScriptTextList = new List<VoiceData>();
    public Dictionary<string, List<VoiceData>> OnDemandScriptTextList = new Dictionary<string, List<VoiceData>>();
    #endregion

    /// <summary>
    /// 进入直播间: 读取直播间信息与场景列表, 下载场景素材
    /// </summary>
    private RoomController()
    {
        string studioId = PlayerPrefs.GetString("studio_id");
        realtimeLiving = PlayerPrefs.GetInt("realtime_living") == 1;
        livingRankingShow = PlayerPrefs.GetInt("ranking_show") == 1;
        capture = new GameObject("MovieCapture").AddComponent<CaptureBase>();
        Loading.Show("素材初始化:0%", () => realtimeInitCancel = true);

        StudioSrv.studioInfo(studioId, response =>
        {
            ResultData<RoomData> result = JsonUtility.FromJson<ResultData<RoomData>>(response.Text);
            if (result.code == 0 && result.data != null)
            {
                roomInfo = result.data;
            }
        });
        StudioSrv.getSceneList(studioId, scenes =>
        {
            SceneListController.Instance.setScenes(scenes);
            foreach (SceneData scene in scenes)
            {
                foreach (UnitData unit in scene.units)
                {
                    if (unit.attr.mat_url != "" && unit.attr.mat_type != "3")
                    {
                        downloaderWidget.SetDownload(unit.attr.mat_id, unit.attr.mat_url, Application.persistentDataPath + "/materialcache/" + studioId + "/" + unit.attr.mat_id, 0);
                    }
                }
            }
            downloaderWidget.StartDownload();
        }, code =>
        {
            Loading.Close();
            Toast.ShowDialog("网络错误", "网络连接异常，需重新进入直播间", false, () => MainContainer.Instance.viewSwitch("liveDetail"), null);
        });
    }

    public void Dispose()
    {
        if (RealtimeController.Instance.BestHttpWs != null)
        {
            RealtimeController.Instance.Dispose();
        }
        MBSingleton<AudioSpeaker>.Instance.Stop();
        capture.StopCapture();
        UnityEngine.Object.Destroy(capture.gameObject);
        lock (locker)
        {
            instance = null;
        }
    }

    /// <summary>
    /// 切换页面状态
    /// </summary>
    public void ViewSwitch(string page)
    {
        CommonUtil.LogInfo("RoomController ViewSwitch: " + pageStatus + " -> " + page);
        pageStatus = page;
        switch (page)
        {
            case "voiceCheck":
                createBeforCheckTime = 3;
                Loading.Show("语音生成检查中...", null);
                break;
            case "videoExporting":
                exportWaitTime = 0;
                exportTime = 0;
                break;
            case "videoGenerating":
                statusCheckTime = 0;
                progressValue = 0;
                break;
            case "realtimeLiving":
                liveStreamLoadingComplete = false;
                liveStreamLoadingTime = 0;
                RealtimeController.Instance.Init(MainContainer.Instance.RootView);
                RealtimeController.Instance.startInit();
                RealtimeController.Instance.wssInit2();
                break;
        }
    }

    /// <summary>
    /// 接口接管的直播: 检查语音后开播
    /// </summary>
    private void CloudStartLive()
    {
        PlayerPrefs.SetInt("living", 1);
        ViewSwitch("voiceCheck");
    }

    /// <summary>
    /// 云渲染服务器导出视频: 下载口型视频后准备单元并录制
    /// </summary>
    private void ServerVideoExport()
    {
        string studioId = PlayerPrefs.GetString("studio_id");
        StudioSrv.getLipSyncVideo(studioId, response =>
        {
            ResultData<LipVideoData[]> resObj = JsonUtility.FromJson<ResultData<LipVideoData[]>>(response.Text);
            downloaderWidget = new DownloaderWidget();
            foreach (LipVideoData item in resObj.data)
            {
                downloaderWidget.SetDownload("", item.final_output2, Application.persistentDataPath + "/lipvideocache/" + studioId + "/" + item.page_id + ".mp4", item.size);
            }
            downloaderWidget.StartDownload();
            ViewSwitch("lipvideoDownload");
        }, () =>
        {
            CloudSrv.processRenderData(PlayerPrefs.GetString("system_uuid"), "fail", studioId, "", "口型视频获取失败", res => MainContainer.Instance.viewSwitch("cloudrender"));
        }, false);
    }

    /// <summary>
    /// 检查语音是否已生成 (page_id 为空时全部场景); 已生成则下载语音
    /// </summary>
    private void createBeforCheck(string pageId)
    {
        string studioId = PlayerPrefs.GetString("studio_id");
        HttpSrv.Get("/internal/studio/voices", new Dictionary<string, string> { { "studio_id", studioId }, { "page_id", pageId } }, response =>
        {
            ResultData<VoiceData[]> result = JsonUtility.FromJson<ResultData<VoiceData[]>>(response.Text);
            if (pageStatus != "voiceCheck" || result.code != 0 || result.data.Any(v => v.url == ""))
            {
                return;
            }
            allVoiceList = result.data.OrderBy(v => v.start_time).ToList();
            downloaderWidget = new DownloaderWidget();
            foreach (VoiceData voice in allVoiceList)
            {
                voice.store_path = Application.persistentDataPath + "/voicecache/" + studioId + "/" + voice.id + ".wav";
                downloaderWidget.SetDownload(voice.id, voice.url, voice.store_path, 0);
            }
            livingAllVoiceList = allVoiceList.ToList();
            downloaderWidget.StartDownload();
            ViewSwitch("voiceDownload");
        }, code =>
        {
            Loading.Close();
            Toast.ShowDialog("网络错误", "请检查网络");
            ViewSwitch("main");
        });
    }

    private void previewStart()
    {
        liveDetalTime = 0;
        curScriptRow = 0;
        liveAnimationTime = 0;
        lastLivePageId = "";
        finishRecording = false;
        livingSceneList = SceneListController.Instance.LiveSceneList;
        ViewSwitch("preview");
    }

    public void StopPreview()
    {
        MBSingleton<AudioSpeaker>.Instance.Stop();
        PlayerPrefs.SetInt("video_preview", 0);
        ViewSwitch("main");
    }

    /// <summary>
    /// 切换到直播场景
    /// </summary>
    public void selectLivingScene(string sceneId, bool resetAnimation = true)
    {
        lastLivePageId = sceneId;
        curLiveSceneId = sceneId;
        int index = livingSceneList.FindIndex(s => s.id == sceneId);
        if (index >= 0)
        {
            curLivingSenceI = index;
            ImgBgListController.Instance.setBackground(livingSceneList[index].bg_url);
        }
        SceneListController.Instance.selectScene(sceneId);
        StickerController.Instance.resetStickers();
        if (resetAnimation)
        {
            GUIAnimationContainer.Instance.animationQueueDataReset();
        }
        CommonUtil.LogInfo("selectLivingScene: " + sceneId);
    }

    /// <summary>
    /// 循环直播: 场景与语音按时间排好
    /// </summary>
    private void livingLoopModeInit()
    {
        livingSceneList = SceneListController.Instance.LiveSceneList;
        livingAllVoiceList = allVoiceList.OrderBy(v => v.start_time).ToList();
        curScriptRow = 0;
        liveDetalTime = 0;
        liveSeconds = 0;
    }

    /// <summary>
    /// 用户在主页面开播 (无数字人视频的直播, 语音下载后回到主页面)
    /// </summary>
    public void UserStartLive()
    {
        livingLoopModeInit();
        selectLivingScene(livingSceneList[0].id, false);
        startLive();
    }

    private void startLive()
    {
        usingLive2d = false;
        livingPlay = true;
        notifyStudio("start");
        ViewSwitch("living");
    }

    /// <summary>
    /// 有数字人视频的直播 (live2d 为 Live2D 驱动)
    /// </summary>
    private void startLive2(string mode)
    {
        usingLive2d = mode == "live2d" || PlayerPrefs.GetInt("live2d") == 1;
        livingPlay = true;
        notifyStudio("start");
        ViewSwitch(usingLive2d ? "live2dDriver" : "living");
    }

    /// <summary>
    /// 录制导出: 场景按时长切换, 全部场景录完后上报云渲染结果
    /// </summary>
    private void runExportVideo()
    {
        livingSceneList = SceneListController.Instance.LiveSceneList;
        if (sceneIdList.Count > 0)
        {
            selectLivingScene(sceneIdList[0]);
        }
        ViewSwitch("videoExporting");
        MBSingleton<UICustomUpdater>.Instance.Until(() =>
        {
            if (pageStatus != "videoExporting" || durationList.Count > 0)
            {
                return pageStatus != "videoExporting";
            }
            capture.StopCapture();
            finishRecording = true;
            PlayerPrefs.SetInt("export_video", 0);
            CloudSrv.processRenderData(PlayerPrefs.GetString("system_uuid"), "success", PlayerPrefs.GetString("studio_id"), capture.LastFilePath ?? "", "", res =>
            {
                CommonUtil.LogInfo("processRenderData success:" + res.Text);
                MainContainer.Instance.viewSwitch("cloudrender");
            });
            ViewSwitch("main");
            return true;
        });
    }

    private void notifyStudio(string action)
    {
        if (!MainContainer.Instance.BestHttpWs.getWebSocket())
        {
            return;
        }
        WebsocketStruct requestParam = new WebsocketStruct();
        requestParam.cmd = "studio.callbackNotice";
        requestParam.data = new WebsocketStructData
        {
            studio_id = PlayerPrefs.GetString("studio_id"),
            token = PlayerPrefs.GetString("token"),
            action = action,
            status = "1"
        };
        MainContainer.Instance.BestHttpWs.send(requestParam);
    }

    /// <summary>
    /// 直播计时 (每秒)
    /// </summary>
    private void liveTimerHandle()
    {
        liveSeconds++;
        CommonUtil.LogInfo("直播时长 " + TimeSpan.FromSeconds(liveSeconds).ToString(@"hh\:mm\:ss"));
    }

    /// <summary>
    /// 新评论进入评论区
    /// </summary>
    public void commentContentRefresUpdate()
    {
        foreach (CommentData comment in CommentListController.Instance.TakeNewComments())
        {
            CommonUtil.LogInfo($"comment {comment.nickname}: {comment.content}");
        }
    }

    /// <summary>
    /// ondemand: 开始播放等待中的第一个点播场景; living: 点播结束回到循环直播
    /// </summary>
    public void livingScriptOnDemandAuto(string mode, bool realtime = false)
    {
        if (mode == "ondemand")
        {
            if (ondemandSceneList.Count == 0 || (ondemandPlaying && !realtime))
            {
                return;
            }
            OndemandSceneId = ondemandSceneList[0];
            ondemandSceneList.RemoveAt(0);
            ondemandPlaying = true;
            List<VoiceData> voices = livingAllVoiceList.Where(v => v.page_id == OndemandSceneId).OrderBy(v => v.start_time).ToList();
            int start = voices.Count > 0 ? voices[0].start_time : 0;
            onDemandCurSceneVoiceList = voices.Select(v => new VoiceData
            {
                id = v.id, page_id = v.page_id, content = v.content, url = v.url, store_path = v.store_path,
                start_time = v.start_time - start, end_time = v.end_time - start
            }).ToList();
            ondemandCurScriptRow = 0;
            onDemandDetalTime = 0;
            Singleton<EventManager>.Instance.Send("UIEventTrigger", UIEventType.OnDemandStart);
        }
        else
        {
            ondemandViewReset();
        }
    }

    public void ondemandViewReset()
    {
        ondemandPlaying = false;
        OndemandSceneId = "";
        ondemandCurScriptRow = 0;
        Singleton<EventManager>.Instance.Send("UIEventTrigger", UIEventType.OnDemandStop);
    }

    /// <summary>
    /// 实时驱动: 全部语音与脚本文本, 点播场景的语音与文本
    /// </summary>
    private void liveLoopDropdownInit()
    {
        livingSceneList = SceneListController.Instance.LiveSceneList;
        List<VoiceData> voices = livingSceneList.SelectMany(s => s.voices).OrderBy(v => v.start_time).ToList();
        string studioId = PlayerPrefs.GetString("studio_id");
        foreach (VoiceData voice in voices)
        {
            if (voice.store_path == "")
            {
                voice.store_path = Application.persistentDataPath + "/voicecache/" + studioId + "/" + voice.id + ".wav";
            }
        }
        livingAllVoiceList = voices;
        StudioVoicePathList = voices.Select(v => new VoicePath { pageId = v.page_id, voicePath = v.store_path }).ToList();
        AllScriptTextList = voices.Where(v => v.content != "").ToList();
        StudioOnDemandVoiceList = StudioVoicePathList.GroupBy(v => v.pageId).ToDictionary(g => g.Key, g => g.ToList());
        OnDemandScriptTextList = AllScriptTextList.GroupBy(v => v.page_id).ToDictionary(g => g.Key, g => g.ToList());
        RealtimeController.Instance.TextDrive = PlayerPrefs.GetInt("text_drive") == 1;
        RealtimeController.Instance.SendTextSwitch = true;
    }

    /// <summary>
    /// 实时直播的场景素材: 下载各场景语音, 完成后可以开始
    /// </summary>
    private void realtimeLiveSceneMaterialInit()
    {
        sceneMaterialInitIsOk = false;
        var downloader = new DownloaderWidget();
        foreach (VoiceData voice in livingAllVoiceList.Where(v => v.url != ""))
        {
            downloader.SetDownload(voice.id, voice.url, voice.store_path, 0);
        }
        downloader.StartDownload();
        MBSingleton<UICustomUpdater>.Instance.Until(() =>
        {
            downloader.Update();
            if (downloader.Finised)
            {
                sceneMaterialInitIsOk = true;
            }
            return downloader.Finised;
        });
    }

    /// <summary>
    /// 实时驱动: 脚本列表滚动到当前讲话的一句
    /// </summary>
    public void realtimeTextAsync(int index, int total)
    {
        livingScriptWidget.ScrollToTimerHandle(index, total);
    }

    /// <summary>
    /// 视频生成进度 (排队结束后逐步增加, 最多 99)
    /// </summary>
    private void progressLoading()
    {
        progressValue = Math.Min(99, progressValue + 1);
        CommonUtil.LogInfo("视频生成中 " + progressValue + "%");
    }
}
