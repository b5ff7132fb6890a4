/*
 * Streams a studio's scripted or commented speech to a realtime speech service over a
 * BestHttpWebSocket, as JSON frames carrying base64 16-bit PCM or text. Update is called every
 * frame and drives everything: when the microphone is not recording it either sends script text
 * (TextDrive) or calls readVoice every 0.16 s. readVoice picks the next source (on-demand clips,
 * cached comment voice, silent pauses or the regular voice playlist) and sends one 2560-sample
 * frame per call. OnAudioSendCompleted and sceneChangeCheck advance the playlist and switch
 * scenes. SendVoicePCM keeps the shared sequence number, request id and end-of-audio flags.
 * CheckConnectOK watches the socket and requests reconnects.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using Proyecto26;
using RSG;
using UnityEngine;
using Best.HTTP.SecureProtocol.Org.BouncyCastle.Utilities.Date;
using Best.WebSockets.Implementations;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.UIElements;
using UnityTimer;

/// <summary>
/// 实时驱动控制器
/// </summary>
public class RealtimeController : IDisposable
{
    public const string TAG = "RealtimeController ";

    /// <summary>
    /// The single instance is created lazily in Instance under a lock on obj; the constructor is
    /// private, so Instance is the only way to get one.
    /// </summary>
    private static RealtimeController instance = null;
    private static readonly object obj = new object();
    private VisualElement rootView;
    private RealtimeController()
    {
    }

    public static RealtimeController Instance
    {
        get
        {
            lock (obj)
            {
                if (instance == null)
                {
                    instance = new RealtimeController();
                }

                return instance;
            }
        }
    }


    /// <summary>
    /// In the code shown, these two flags are only cleared, by reconnectionComplete and Dispose;
    /// other code sets and reads them through the properties.
    /// </summary>
    private bool reconnecting;
    private bool reconnectOk;
    public bool Reconnecting { get => reconnecting; set { reconnecting = value; } }
    public bool ReconnectOk { get => reconnectOk; set { reconnectOk = value; } }

    private bool livingPause;
    public bool LivingPause { get => livingPause; set { livingPause = value; } }


    /// <summary>
    /// 直播间是否可以插播语音
    /// </summary>
    public bool CommentInsertPlay
    {
        // True while AudioStreamSpeaker has cached comment voice ready; readVoice then sends that
        // voice in place of the playlist, and sceneChangeCheck holds scene changes.
        get
        {
            return AudioStreamSpeaker.Instance.VoiceIsReady;
        }
    }

    /// <summary>
    /// SendVoicePCM sets AudioIsSendEnd to the last frame's isFinal and AudioIsOver to its
    /// opposite. After a final frame, Update does nothing until AudioIsOver is set true elsewhere;
    /// startInit and wssInit2 do this.
    /// </summary>
    public bool AudioIsSendEnd { get; set; }
    public bool AudioIsOver { get; set; }
    /// <summary>
    /// Time accumulator for Update. It gates the 1 s text sends, the 0.16 s readVoice ticks and the
    /// 0.15 s microphone ticks.
    /// </summary>
    public float realtimeTime = 0f;
    private AudioClip recordedClip2;
    /// <summary>
    /// Clip loaded from zeropcm.wav in Init; its samples pad the last, short frame of each voice
    /// clip up to the full frame size.
    /// </summary>
    private AudioClip recordedClipFirstSecond;
    private AudioSource audio;
    /// <summary>
    /// Page id queued by OnAudioSendCompleted when playback crosses into another page; an empty
    /// string means no change is pending.
    /// </summary>
    private string nextSceneId = "";
    /// <summary>
    /// When true, the TextDrive path may send its next text. It is cleared after each send that is
    /// not a break tag.
    /// </summary>
    public bool SendTextSwitch = true;
    public bool TextDrive = false;

    /// <summary>
    /// Silent-pause state: while silentVoice is set, readVoice sends no audio until silentDuration
    /// seconds have passed since silentTimer.
    /// </summary>
    private bool silentVoice;
    private float silentTimer;
    private float silentDuration;
    private int streamI = 0;
    /// <summary>
    /// Index of the next 2560-sample frame of recordedClip2; 0 means no clip is mid-stream, so
    /// readVoice may pick a new source.
    /// </summary>
    private int streamI2 = 0;
    /// <summary>
    /// Position in RoomController's StudioVoicePathList (regular playlist, also used as the text
    /// index in TextDrive).
    /// </summary>
    private int curVoicePathI = 0;
    /// <summary>
    /// Position within the current on-demand scene's voice list or text list.
    /// </summary>
    private int curVoicePathO = 0;
    /// <summary>
    /// Number of scene switches done by sceneChangeCheck, capped at scene count minus one.
    /// </summary>
    private int toggleCompleteI = 0;
    private LiveStreamWssData wssConfig;
    private BestHttpWebSocket bestHttpWs;
    public BestHttpWebSocket BestHttpWs => bestHttpWs;
    /// <summary>
    /// Seconds the socket has reported an error; CheckConnectOK acts after 2 s.
    /// </summary>
    private float wssLossCnt = 0;
    /// <summary>
    /// Heartbeat timer shared by the silent-pause branch (4 s) and wssKeepLive (40 s); both reset
    /// it.
    /// </summary>
    private float sendAudioKeepLiveTime = 0;
    /// <summary>
    /// Sequence number put in each audio frame; it is reset to 0 in startInit, so the first frame
    /// after that carries 1.
    /// </summary>
    private int seq = 0;
    private float statusSyncTime = 0;
    /// <summary>
    /// Audio is sent every 0.16 s and microphone audio every 0.15 s.
    /// </summary>
    private const float REAL_TIME_UPDATE_INTERVAL = 0.16f;
    private const float REAL_TIME_MIC_INTERVAL = 0.15f;
    private long lastSendTime;
    /// <summary>
    /// Request id shared by all audio frames of one utterance; it is replaced after each final
    /// frame.
    /// </summary>
    private string lastReqId = Guid.NewGuid().ToString("N");

    /// <summary>
    /// Must run before startInit and the connect calls, since it creates bestHttpWs and starts
    /// loading the silence clip used for frame padding.
    /// </summary>
    public void Init(VisualElement mainView)
    {
        rootView = mainView;
        //读取话筒静默数据
        string filePath = Application.streamingAssetsPath + "/Audio/zeropcm.wav";
        var getAsync = RestClient.Get(new RequestHelper
        {
            Uri = "file://" + filePath,
            DownloadHandler = new DownloadHandlerAudioClip("file://" + filePath, AudioType.WAV)
        }).Then(response =>
        {
            try
            {
                var audioClip = ((DownloadHandlerAudioClip)response.Request.downloadHandler).audioClip;
                recordedClipFirstSecond = audioClip;
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }

        });
        getAsync.Catch(err =>
        {
            Debug.LogError(err);
        });
        bestHttpWs = new BestHttpWebSocket();
    }

    /// <summary>
    /// Resets playlist, frame and sequence counters before a live session starts. AudioIsOver is
    /// set true so Update is not blocked by a previous final frame.
    /// </summary>
    public void startInit()
    {
        AudioIsOver = true;
        AudioIsSendEnd = false;
        silentVoice = false;
        nextSceneId = "";
        streamI2 = 0;
        curVoicePathI = 0;
        curVoicePathO = 0;
        toggleCompleteI = 0;
        wssLossCnt = 0;
        seq = 0;
        RoomController.Instance.OndemandSceneId = "";
        RoomController.Instance.OndemandPlaying = false;


        MicrophoneController.Instance.Init(rootView);
        // When the microphone opens, the ZeroVoice buffer is sent as a final frame, ending the
        // current request id before microphone audio follows. DialogueWrap is hidden when the flag
        // is true and shown when it is false.
        Action<bool> firstOpenMicrophoneAction = (bool b) =>
        {
            SendVoicePCM(MicrophoneController.Instance.ZeroVoice, true);
            rootView.Q<VisualElement>("DialogueWrap").style.display = b ? DisplayStyle.None : DisplayStyle.Flex;
        };
        MicrophoneController.Instance.OnRecordingOpen = firstOpenMicrophoneAction;
    }

    /// <summary>
    /// Sends the frame at index streamI2 of recordedClip2 and moves to the next one.
    /// ConvertAudioClipToBytes3 sets streamI2 to -1 at the end, so this increment brings it back to
    /// 0.
    /// </summary>
    private void getAudioClipData3()
    {

        var buffer3 = ConvertAudioClipToBytes3(recordedClip2);
        SendVoicePCM(buffer3);
        streamI2++;
    }

    /// <summary>
    /// Cuts frame streamI2 out of the clip and returns it as 2560 16-bit samples (5120 bytes,
    /// machine byte order). Example: 6000 samples gives totalSeg 3. Frames 0 and 1 are full, frame
    /// 2 holds 880 voice samples plus 1680 silence samples, and frame 3 is all silence and ends the
    /// clip.
    /// </summary>
    private byte[] ConvertAudioClipToBytes3(AudioClip clip)
    {
        // 获取AudioClip的音频数据
        float[] audioSamples = new float[clip.samples];
        clip.GetData(audioSamples, 0);

        // 2560 samples per frame, which matches the 5120 bytes that readVoice asks of the comment
        // voice cache.
        var streamSample = 2560;
        var totalSeg = (int)Math.Ceiling((double)audioSamples.Length / (double)streamSample);//总段数
        float[] audioSamplesPart;
        // For frame 0 the end check is skipped, so even a one-frame clip is finished on the next
        // call (streamI2 1 equals totalSeg 1).
        if (streamI2 == 0)
        {
            audioSamplesPart = audioSamples.Skip(0).Take(streamSample).ToArray();//取帧
        }
        else
        {
            audioSamplesPart = audioSamples.Skip(streamSample * streamI2).Take(streamSample).ToArray();//取帧
            // Reaching index totalSeg means every voice sample is sent; this frame is empty voice
            // and all padding. The playlist advances now.
            if (totalSeg == streamI2)
            {
                streamI2 = -1;
                OnAudioSendCompleted();
            }
        }
        int lenVoice = audioSamplesPart.Length;

        short[] shortArray = new short[streamSample];
        byte[] pcmData = new byte[streamSample * 2];
        // 将原始音频数据转换为PCM格式
        int maxSample = 32767;


        // Silence samples fill whatever part of the frame the voice slice leaves empty, taken from
        // the start of the zeropcm clip.
        float[] audioSamplesFirstSecond1 = new float[recordedClipFirstSecond.samples];
        recordedClipFirstSecond.GetData(audioSamplesFirstSecond1, 0);
        var audioSamplesFirstSecond2 = audioSamplesFirstSecond1.Skip(0).Take(streamSample - lenVoice).ToArray();//静默数据补位
        int index = 0;
        for (int i = 0; i < streamSample; i++)
        {
            if (lenVoice > i)
            {
                // Float samples in -1..1 are scaled by 32767 to 16-bit values, e.g. 0.5 becomes
                // 16383.
                shortArray[i] = (short)(audioSamplesPart[i] * maxSample);
                BitConverter.GetBytes(shortArray[i]).CopyTo(pcmData, i * sizeof(short));
            }
            else
            {
                shortArray[i] = (short)(audioSamplesFirstSecond2[index] * maxSample);
                BitConverter.GetBytes(shortArray[i]).CopyTo(pcmData, i * sizeof(short));
                index++;
            }
        }
        return pcmData;
    }

    /// <summary>
    /// Fetches the socket settings for the stored studio_id, then connects in the callback.
    /// AudioIsOver is set at once so Update is not held waiting on a final frame from before the
    /// reconnect.
    /// </summary>
    public void wssInit2()
    {
        StudioSrv.getLiveStreamWssInfo(PlayerPrefs.GetString("studio_id"),
            res =>
            {
                ResultData<LiveStreamWssData> srt = JsonUtility.FromJson<ResultData<LiveStreamWssData>>(res.Text);
                wssConfig = srt.data;
                besthttpConnectWebsocket();
            });

        AudioIsOver = true;
    }


    /// <summary>
    /// best http websocket连接
    /// </summary>
    void besthttpConnectWebsocket()
    {
        // No connection is opened without a stored login token.
        if (PlayerPrefs.GetString("token", "") == "")
        {
            return;
        }

        bestHttpWs.Init(wssConfig.url);
    }

    /// <summary>
    /// 重连完成
    /// </summary>
    public void reconnectionComplete()
    {
        reconnectOk = false;
        reconnecting = false;
    }

    /// <summary>
    /// 数据读取
    /// </summary>
    public void readVoice()
    {
        // All new sources are picked only when streamI2 is 0; while a clip is mid-stream the final
        // else branch keeps sending its frames. On-demand voice comes first, then comment voice,
        // then a silent pause, then the regular playlist.
        if (streamI2 == 0 && RoomController.Instance.OndemandPlaying)
        {
            var needPlay = RoomController.Instance.StudioOnDemandVoiceList;
            if (needPlay.ContainsKey(RoomController.Instance.OndemandSceneId))
            {
                // The scene is switched only when a scene's list starts, at index 0.
                if (curVoicePathO == 0)//开始的时候进行场景切换
                {
                    RoomController.Instance.selectLivingScene(RoomController.Instance.OndemandSceneId, false);
                }
                var StudioVoicePathList = needPlay[RoomController.Instance.OndemandSceneId];//当前章节内容
                // After the last clip of the scene, the index is reset and RoomController moves
                // on, to the next on-demand scene if its list is not empty, else back to living.
                if (StudioVoicePathList.Count == curVoicePathO)//循环播放
                {
                    curVoicePathO = 0;
                    if (RoomController.Instance.ondemandSceneList.Count > 0) {
                        RoomController.Instance.livingScriptOnDemandAuto("ondemand", true);
                    }
                    else
                    {
                        RoomController.Instance.livingScriptOnDemandAuto("living", true);
                    }
                }
                else
                {

                    // The index is advanced before the asynchronous load, so each call loads the
                    // next clip. A clip that fails to load is skipped without sending.
                    var voicePdata = StudioVoicePathList[curVoicePathO++];
                    var audiopath = voicePdata.voicePath;
                    AudioSpeaker.Instance.Load(audiopath, (AudioClip audioClip) =>
                    {
                        if (audioClip != null)
                        {
                            recordedClip2 = audioClip;
                            getAudioClipData3();
                        }
                    });
                }
            }
        }
        else if (streamI2 == 0 && CommentInsertPlay)
        {
            //检查评论区的说话内容，有就发
            var loopCount = 1;
            // After a final frame, up to four cached chunks are sent in one tick instead of one.
            if (AudioIsSendEnd)
            {
                loopCount = 4;
            }

            for (var i = 0; i < loopCount; i++)
            {
                var data = AudioStreamSpeaker.Instance.GetCacheVoice(5120);
                var isFinal = false;
                if (silentVoice)
                {
                    // isFinal only becomes true if a pause is active and the speaker is no longer
                    // ready when the property is read again; the loop then stops.
                    isFinal = CommentInsertPlay ? false : true;
                }
                SendVoicePCM(data, isFinal);
                if (isFinal)
                {
                    break;
                }
            }
        }
        else if (streamI2 == 0 && silentVoice)
        {
            // Each call adds one 0.16 s tick, so a heartbeat goes out about every 26 calls (over 4
            // s) and keeps the stream alive during the pause.
            sendAudioKeepLiveTime += REAL_TIME_UPDATE_INTERVAL;
            if (sendAudioKeepLiveTime > 4)
            {
                CommonUtil.LogInfo("RealtimeController silentVoice heartbeat!");
                SendHeartBeat();
                sendAudioKeepLiveTime = 0;
            }

            // On-demand playback can start during a pause, because on-demand clips are also
            // fetched through readVoice.
            if (RoomController.Instance.ondemandSceneList.Count > 0) {//自动重播是通过readVoice取数的，所以在这里循环不影响
                RoomController.Instance.livingScriptOnDemandAuto("ondemand", true);
            }

            // When the pause ends, playback moves to the next playlist entry.
            if (Time.realtimeSinceStartup - silentTimer > silentDuration)
            {
                silentVoice = false;
                OnAudioSendCompleted();
                CommonUtil.LogInfo("RealtimeController silentVoice end!");
            }
        }
        else
        {
            //如果正在发送音频数据, 则继续发送, 直到发送完毕
            if (streamI2 == 0)
            {
                // A waiting on-demand scene takes over before the regular playlist.
                if (RoomController.Instance.ondemandSceneList.Count > 0)
                {
                    RoomController.Instance.livingScriptOnDemandAuto("ondemand", true);
                    return;
                }

                if (RoomController.Instance.StudioVoicePathList.Count == 0)
                {
                    return;
                }

                // At the start of each loop the script text is synced again from index 0.
                if (curVoicePathI == 0)//循环播放，那么重新读取数据
                {
                    RoomController.Instance.realtimeTextAsync(0, RoomController.Instance.StudioVoicePathList.Count);
                }

                var curVoicePath = RoomController.Instance.StudioVoicePathList[curVoicePathI];//VoiceLongCursor

                //加载音频
                Debug.Log(TAG + $"====== Realtime Load Audio - curVoicePathI: {curVoicePathI} - pageId: {curVoicePath.pageId} - localPath: {curVoicePath.voicePath} ======");
                string pathName = Path.GetFileNameWithoutExtension(curVoicePath.voicePath);
                // While wakeup is on, each entry is treated as a 0.5 s pause, so no clip audio is
                // sent.
                if (WakeupController.Instance.WakeupIsOn)
                {
                    pathName = "s_0.5"; //模拟一个等待标志, 0.5秒延迟, 等待麦克风打开, 这样看到网页端等待唤醒
                }
                // A file name starting with s_ is a pause marker, not a clip.
                if (pathName.StartsWith("s_"))
                {
                    CommonUtil.LogInfo("RealtimeController silentVoice start!");
                    silentVoice = true;
                    silentTimer = Time.realtimeSinceStartup;
                    silentDuration = 1;
                    // Example: s_2.5 gives a 2.5 s pause; if the rest does not parse as a number,
                    // the 1 s default stays.
                    silentDuration = float.TryParse(pathName.Replace("s_", ""), out float seconds) ? seconds : silentDuration;
                    sendAudioKeepLiveTime = 0;
                    // The current utterance is closed with a final frame before the pause, unless
                    // it is already closed.
                    SendVoiceEnd();
                    return;
                }
                else
                {
                    AudioSpeaker.Instance.Load(curVoicePath.voicePath, (AudioClip audioClip) =>
                    {
                        if (audioClip != null)
                        {
                            recordedClip2 = audioClip;
                            getAudioClipData3();
                        }
                        else
                        {
                            // A clip that cannot be loaded is skipped by advancing the playlist.
                            OnAudioSendCompleted();
                        }
                    });
                }
            }
            else
            {
                // A clip is mid-stream, so its next frame is sent.
                getAudioClipData3();
            }
        }
    }

    /// <summary>
    /// Advances the regular playlist after a clip or pause ends, queues a scene change at page
    /// boundaries and loops at the end. Example: pages [A, A, B]; after entry 1 the index is 2 and
    /// page B differs from A, so B is queued. After entry 2 the index reaches 3, so A is queued and
    /// the index goes back to 0.
    /// </summary>
    void OnAudioSendCompleted()
    {
        // On-demand and wakeup playback do not move the regular playlist.
        if (RoomController.Instance.OndemandPlaying || WakeupController.Instance.WakeupIsOn)
        {
            return;
        }

        this.curVoicePathI++;
        var studioVoicePathList = RoomController.Instance.StudioVoicePathList;
        int studioVoicePathListLen = studioVoicePathList.Count;

        // A scene change is queued only when the new entry's page differs from the previous
        // entry's page.
        if (this.curVoicePathI > 0 && this.curVoicePathI < studioVoicePathListLen)
        {
            if (studioVoicePathList[this.curVoicePathI].pageId != studioVoicePathList[this.curVoicePathI - 1].pageId)
            {
                this.nextSceneId = studioVoicePathList[this.curVoicePathI].pageId;
            }
        }
        else if (this.curVoicePathI == studioVoicePathListLen)
        {
            // The loop restarts at entry 0, so its page is queued.
            this.nextSceneId = studioVoicePathList[0].pageId;
        }

        // RoomController's script text is synced from the new position, or from 0 when the list
        // wraps.
        if (studioVoicePathListLen == this.curVoicePathI)
        {
            RoomController.Instance.realtimeTextAsync(0, studioVoicePathListLen);
            //循环播放
            curVoicePathI = 0;
        }
        else
        {
            RoomController.Instance.realtimeTextAsync(curVoicePathI, studioVoicePathListLen);
        }
    }


    /// <summary>
    /// Applies the scene change queued by OnAudioSendCompleted. It is called after every readVoice
    /// check in audio mode.
    /// </summary>
    void sceneChangeCheck()
    {
        if (this.nextSceneId == "")
        {
            return;
        }

        // These two returns keep nextSceneId, so the change is applied once on-demand or comment
        // playback ends.
        if (RoomController.Instance.OndemandPlaying)
        {
            return;
        }

        if (CommentInsertPlay)
        {
            return;
        }

        var sceneCount = SceneListController.Instance.LiveSceneList.Count;

        // With a single scene, no switch is made; only the animation time and queue are reset.
        if (sceneCount == 1)
        {
            RoomController.Instance.RealtimeLiveAnimationTime = 0f;
            GUIAnimationContainer.Instance.animationQueueDataReset();
        }
        else if (sceneCount - 1 == toggleCompleteI)
        {
            // After the first full pass over the scenes, toggleCompleteI stays at count minus one,
            // so every later switch also resets the animation queue. Example: with 3 scenes the
            // counter goes 0, 1, 2, then stays at 2.
            RoomController.Instance.selectLivingScene(this.nextSceneId, false);
            RoomController.Instance.RealtimeLiveAnimationTime = 0f;
            GUIAnimationContainer.Instance.animationQueueDataReset();
            CommonUtil.LogInfo(TAG + $"ChangeScene  last scene=> Id:{this.nextSceneId},toggleCompleteI:{toggleCompleteI}");

        }
        else if (sceneCount - 1 > toggleCompleteI)
        {
            // During the first pass the counter is increased, and only the animation time is
            // reset.
            RoomController.Instance.selectLivingScene(this.nextSceneId, false);
            this.toggleCompleteI++;
            RoomController.Instance.RealtimeLiveAnimationTime = 0f;
            CommonUtil.LogInfo(TAG + $"ChangeScene => next scene=> Id:{this.nextSceneId},toggleCompleteI:{toggleCompleteI}");
        }
        // The queued change is cleared even when the counter is above count minus one and no
        // switch is made.
        this.nextSceneId = "";
    }

    /// <summary>
    /// Must be called every frame: its timers add Time.deltaTime. It returns false while a
    /// reconnect is pending or the socket has an error, and true once heartbeats may run.
    /// </summary>
    public bool CheckConnectOK()
    {
        statusSyncTime += Time.deltaTime;
        // Every 10 s the server's stream status is checked; code 0 with status "2" marks the
        // realtime link for a reconnect.
        if (statusSyncTime > 10)
        {
            statusSyncTime = 0f;
            string studioId = PlayerPrefs.GetString("studio_id");

            CommonUtil.LogDebug("RealtimeController statusSync");
            StudioSrv.studioStreamStatus(studioId, res =>
            {
                if (res.code == 0 && res.data.status == "2")
                {
                    RoomController.Instance.reConnectRealtime = true;
                    CommonUtil.LogInfo("BestHttpWebSocket Reconnect status error!");
                }
            });
        }

        if (RoomController.Instance.reConnectRealtime)
        {
            // The lock flag makes sure the socket is closed and LiveController is asked to rebuild
            // only once for each reconnect request.
            if (!RoomController.Instance.reConnectRealtimeLock)
            {
                bestHttpWs.Close();
                RoomController.Instance.reConnectRealtimeLock = true;
                LiveController.Instance.reRealtimeCreate();
            }
            return false;
        }

        // After 2 s of error, an open socket is closed first. A later check, after another 2 s,
        // finds it closed and fetches settings to connect again.
        if (bestHttpWs.HasError)
        {
            wssLossCnt += Time.deltaTime;
            if (wssLossCnt > 2)
            {
                wssLossCnt = 0;

                if (bestHttpWs.Status == WebSocketStates.Open)
                {
                    bestHttpWs.Close();
                }
                else if (bestHttpWs.Status == WebSocketStates.Closed)
                {
                    CommonUtil.LogInfo("BestHttpWebSocket Reconnect socket error!");
                    wssInit2();
                }
            }
            return false;
        }

        //wss状态监控
        wssKeepLive();
        // true means the socket is connected without errors and a heartbeat was checked this
        // frame.
        return true;
    }

    /// <summary>
    /// 实时每帧推送--strat
    /// </summary>
    public void Update()
    {
        #region 等待发送完成
        // After a final frame, nothing is sent until AudioIsOver is set true again.
        if (AudioIsSendEnd && !AudioIsOver)
        {
            CommonUtil.LogInfo("RealtimeController Update skip,audio is not over on server side.");
            return;
        }
        #endregion
        // Audio mode (readVoice) or text mode (TextDrive) runs when the microphone is off;
        // microphone audio is sent when it is on.
        if (!MicrophoneController.Instance.Recording)
        {
            this.realtimeTime += Time.deltaTime;
            if (TextDrive)
            {
                // Text mode sends at most one text per second and only while SendTextSwitch allows
                // it. Pending comments go first, then on-demand text, then the regular script.
                if (SendTextSwitch && this.realtimeTime > 1f)
                {
                    CommonUtil.LogDebug("Realtime txtdrive:" + TextDrive.ToString() + " SendTextSwitch:" + SendTextSwitch.ToString());
                    if (CommentListController.Instance.TotalComment_TextDrive > 0)
                    {
                        var tComment = CommentListController.Instance.PopComment_TextDrive();
                        string voiceId = tComment.cacheId;
                        string scriptText = tComment.content;
                        CommonUtil.LogInfo("Realtime txtdrive PopComment voiceId:" + voiceId + ",scriptText:" + scriptText);
                        // By this point the comment has already been popped from the queue.
                        if (string.IsNullOrEmpty(scriptText))
                        {
                            return;
                        }
                        //通知后台待播放评论的状态
                        if (MainContainer.Instance.BestHttpWs.getWebSocket())
                        {
                            // Tells the backend through the main socket that this comment is about
                            // to play (status "1").
                            WebsocketStruct webmsg = new WebsocketStruct();
                            webmsg.cmd = "studio.callbackNotice";
                            WebsocketStructData webdata = new WebsocketStructData();
                            webdata.studio_id = PlayerPrefs.GetString("studio_id");
                            webdata.action = "response";
                            webdata.token = PlayerPrefs.GetString("token");
                            webdata.status = "1";//准备播放
                            webdata.id = voiceId;
                            webmsg.data = webdata;
                            MainContainer.Instance.BestHttpWs.send(webmsg);
                        }

                        // Sending needs the realtime socket to be connected with no error; after a
                        // send the switch stays off until set true again.
                        if (bestHttpWs.getWebSocket() && !bestHttpWs.HasError)
                        {
                            SendText(scriptText);
                            SendTextSwitch = false;
                            realtimeTime = 0f;
                            if (voiceId != "")
                            {
                                CommentListController.Instance.iPlayEleLoadingSR("del", voiceId);
                            }
                        }
                    }
                    else if (RoomController.Instance.OndemandPlaying)
                    {
                        CommonUtil.LogInfo("RealtimeController TextDrive OndemandPlaying");
                        var allScriptText = RoomController.Instance.OnDemandScriptTextList;
                        if (allScriptText.ContainsKey(RoomController.Instance.OndemandSceneId))
                        {
                            var textData = allScriptText[RoomController.Instance.OndemandSceneId];
                            int textDataLen = textData.Count;
                            // curVoicePathO is shared with on-demand audio mode and is used here
                            // as the text index.
                            string curText = textData[curVoicePathO].content;
                            if (bestHttpWs.getWebSocket() && !bestHttpWs.HasError)
                            {
                                SendText(curText);
                                curVoicePathO++;
                                realtimeTime = 0f;
                                // Text with a break tag allows the next text to be sent after 1 s
                                // without waiting for the switch to be set again.
                                if (curText.Contains("<break time="))
                                {
                                    SendTextSwitch = true;//继续下一个
                                }
                                else
                                {
                                    SendTextSwitch = false;//等服务器通知下一个

                                }
                                if (RoomController.Instance.curLiveSceneId != RoomController.Instance.OndemandSceneId) {//必须延迟执行，要不然会出现上个场景已经发送文本和下个场景已经切换的情况
                                    // The scene is checked again after 2 s, so the switch is only
                                    // made if the scene still differs then.
                                    Timer.Register(2f, () =>
                                        {
                                            if (RoomController.Instance.curLiveSceneId != RoomController.Instance.OndemandSceneId)
                                            {
                                                RoomController.Instance.selectLivingScene(RoomController.Instance.OndemandSceneId, false);
                                            }
                                        });
                                }
                            }
                            // At the end of the scene's texts, playback moves to the next
                            // on-demand scene. If there is none, on-demand mode ends and the view
                            // is reset 2 s later.
                            if (textDataLen == curVoicePathO)
                            {
                                curVoicePathO = 0;
                                if (RoomController.Instance.ondemandSceneList.Count > 0)
                                {
                                    RoomController.Instance.livingScriptOnDemandAuto("ondemand", true);
                                }
                                else
                                {
                                    RoomController.Instance.OndemandPlaying = false;//播放完了
                                    Timer.Register(2f, () =>
                                    {
                                        RoomController.Instance.ondemandViewReset();
                                    });
                                    
                                }
                            }
                        }
                    }
                    else
                    {
                        var AllScriptText = RoomController.Instance.AllScriptTextList;
                        int textDataLen = AllScriptText.Count;
                        // The regular script wraps around: after the last text, index 0 is sent
                        // again.
                        if (textDataLen == curVoicePathI)
                        {
                            curVoicePathI = 0;
                        }
                        var curText = AllScriptText[curVoicePathI].content;
                        CommonUtil.LogInfo(string.Format("Realtime txtdrive curVoicePathI:{0},text:{1}", curVoicePathI,curText));
                        if (bestHttpWs.getWebSocket() && !bestHttpWs.HasError)
                        {
                            SendText(curText);

                            curVoicePathI++;
                            realtimeTime = 0f;
                            if (curText.Contains("<break time="))
                            {
                                SendTextSwitch = true;//继续下一个
                            }
                            else
                            {
                                SendTextSwitch = false;//等服务器通知下一个
                            }
                            // The lambda reads curVoicePathI when the 2 s timer fires, not when it
                            // is set. In the usual case curVoicePathI - 1 is the text just sent.
                            Timer.Register(2f, () =>
                            {
                                if (textDataLen == curVoicePathI - 1)//重新读取下一章节全部数据
                                {
                                    RoomController.Instance.realtimeTextAsync(0, textDataLen);
                                    if (RoomController.Instance.curLiveSceneId != AllScriptText[0].page_id)
                                    {
                                        RoomController.Instance.selectLivingScene(AllScriptText[0].page_id, false);
                                    }
                                }
                                else
                                {
                                    // Syncs RoomController from the text just sent and switches to
                                    // its page if the live scene differs.
                                    RoomController.Instance.realtimeTextAsync(curVoicePathI - 1, textDataLen);
                                    if (RoomController.Instance.curLiveSceneId != AllScriptText[curVoicePathI - 1].page_id)
                                    {
                                        RoomController.Instance.selectLivingScene(AllScriptText[curVoicePathI - 1].page_id, false);
                                    }
                                }
                            });
                        }
                    }
                }
            }
            else
            {
                if (this.realtimeTime >= REAL_TIME_UPDATE_INTERVAL)
                {
                    // Subtracting the interval keeps any remaining time. Example: ten 1/60 s
                    // frames give 0.1667; a tick runs and 0.0067 carries over.
                    this.realtimeTime -= REAL_TIME_UPDATE_INTERVAL;
                    readVoice();
                }
                // Scene changes are checked every frame, not only on ticks.
                sceneChangeCheck();
            }
        }
        //评论区插播
        else
        {
            this.realtimeTime += Time.deltaTime;

            if (this.realtimeTime >= REAL_TIME_MIC_INTERVAL)
            {
                this.realtimeTime -= REAL_TIME_MIC_INTERVAL;

                if (!MicrophoneController.Instance.Muted)
                {
                    var voiceSampleData = MicrophoneController.Instance.getAudioClipData();
                    // Array != compares references, so only the ZeroVoice instance itself is
                    // skipped; other buffers are sent even if they are all zeros.
                    if (voiceSampleData != MicrophoneController.Instance.ZeroVoice)
                    {
                        SendVoicePCM(voiceSampleData);
                    }
                }
                else//担心没有传数据，直播不进入等待状态
                {
                    // While muted, a heartbeat is sent every 0.15 s instead of audio.
                    this.SendHeartBeat();
                }
            }
        }
    }

    /// <summary>
    /// 打开websockt状态监控
    /// </summary>
    public void wssKeepLive()
    {
        // Without a login token no heartbeat is sent.
        if (PlayerPrefs.GetString("token", "") == "")
        {
            return;
        }

        sendAudioKeepLiveTime += Time.deltaTime;
        // A heartbeat goes out after more than 40 s. The timer is shared with the silent-pause
        // branch, which resets it too.
        if (sendAudioKeepLiveTime > 40)
        {
            SendHeartBeat();
            sendAudioKeepLiveTime = 0;
        }
    }
    /// <summary>
    /// 发送websocket心跳检测
    /// </summary>
    private void SendHeartBeat()
    {
        // No heartbeat can be built before wssInit2 has loaded the session settings.
        if (this.wssConfig == null)
        {
            return;
        }

        LiveStreamWssPingData wssPing = new LiveStreamWssPingData();
        wssPing.payload = new LiveStreamWssPayloadPingData();
        wssPing.payload.Payload = new LiveStreamWssPayload2PingData();

        // Each heartbeat gets a new request id but uses the session id from wssConfig. Only the
        // payload object is serialized.
        wssPing.payload.Payload.ReqId = Guid.NewGuid().ToString("N");
        wssPing.payload.Payload.SessionId = wssConfig.payload.Payload.SessionId;
        wssPing.payload.Payload.Command = "SEND_HEARTBEAT";
        wssPing.payload.Payload.Data = new LiveStreamWssPayloadDataPingData();
        wssPing.payload.Payload.Data.Text = "PING";
        bestHttpWs.sendStr(JsonUtility.ToJson(wssPing.payload));
        CommonUtil.LogInfo("RealtimeController SendHeartBeat: " + JsonUtility.ToJson(wssPing.payload) + " ======");
    }

    /// <summary>
    /// 单独发一个0数据的pcm，防止语音被截断
    /// </summary>
    private void SendZeroPCM()
    {
        CommonUtil.LogInfo("RealtimeController silentVoice SendZeroPCM:  ======");
        // 100 zero bytes are 50 silent 16-bit samples, sent as a final frame.
        var samid = 100;
        byte[] zeroPCM = new byte[samid];
        for (var i = 0; i < samid; i++)
        {
            zeroPCM[i] = 0;
        }
        SendVoicePCM(zeroPCM, true);
    }
    #region 通信相关

    /// <summary>
    /// 关闭释放资源
    /// </summary>
    public void Dispose()
    {
        // Closes the realtime socket and turns off text sending. The static instance is kept, so
        // Instance returns this same object afterwards.
        CommonUtil.LogInfo("Realtime Dispose");
        bestHttpWs.Close();
        reconnecting = false;
        reconnectOk = false;
        SendTextSwitch = false;
        TextDrive = false;
    }

    public void SendVoicePCM(byte[] data, bool isFinal = false)
    {
        // A second final frame in a row is dropped, so each utterance is closed only once.
        if (this.AudioIsSendEnd & isFinal)
        {
            CommonUtil.LogInfo("RealtimeController SendVoicePCM: skip,audio already send end.");
            return;
        }

        string base64 = Convert.ToBase64String(data);
        // Empty data gives an empty base64 string and nothing is sent, so the flags and seq stay
        // as they are.
        if (base64 != "" && this.BestHttpWs.getWebSocket())
        {
            LiveStreamWssPayloadData requestData = new LiveStreamWssPayloadData();
            // The payload in wssConfig is changed in place and sent again for each frame, so it
            // always holds the last frame's audio, sequence number and final flag.
            this.wssConfig.payload.Payload.Data.Audio = base64;
            this.wssConfig.payload.Payload.Data.Seq = ++this.seq;
            this.wssConfig.payload.Payload.Data.IsFinal = isFinal;
            requestData.Payload = this.wssConfig.payload.Payload;
            // All frames of an utterance share lastReqId. The request id is also written into
            // wssConfig's payload.
            requestData.Payload.ReqId = lastReqId;
            this.BestHttpWs.sendPcm(JsonUtility.ToJson(requestData));
            CommonUtil.LogInfo(TAG + $"SendVoicePCM:{base64.Length},Interval:{DateTimeUtilities.CurrentUnixMs() - lastSendTime} ,isFinal:[{isFinal}] ,ReqId:{lastReqId}");
            lastSendTime = DateTimeUtilities.CurrentUnixMs();
            // These flags control the wait at the start of Update.
            AudioIsSendEnd = isFinal;
            AudioIsOver = !AudioIsSendEnd;

            if (isFinal)
            {
                // A new request id is made after a final frame, so the next audio starts a new
                // utterance.
                lastReqId = Guid.NewGuid().ToString("N");
            }
        }
    }

    public void SendVoiceEnd()
    {
        // Sends a final frame of one silent sample (2 bytes), but only if the current utterance is
        // still open.
        if (!this.AudioIsSendEnd)
        {
            CommonUtil.LogInfo("RealtimeController silentVoice SendVoiceEnd:  ======");
            SendVoicePCM(new byte[2], true);
        }
    }

    /// <summary>
    /// websocket发送文本
    /// </summary>
    /// <param name="text"></param>
    public void SendText(string text, bool interrupt = false)
    {
        CommonUtil.LogInfo("realtime sendText:" + text + " interrupt:" + interrupt.ToString());
        LiveStreamWssPayloadData wssPayload = new LiveStreamWssPayloadData();
        LiveStreamWssPayload2Data wssPayload2 = new LiveStreamWssPayload2Data();
        wssPayload2.Data = new LiveStreamWssPayloadDataData();
        // Each text gets its own request id. It uses wssConfig's session id, so wssInit2 must have
        // completed first. Interrupt is passed to the server as given.
        wssPayload2.ReqId = Guid.NewGuid().ToString("N");
        wssPayload2.SessionId = wssConfig.payload.Payload.SessionId;
        wssPayload2.Command = "SEND_TEXT";
        wssPayload2.Data.Text = text;
        wssPayload2.Data.Interrupt = interrupt;
        wssPayload.Payload = wssPayload2;
        string data = JsonUtility.ToJson(wssPayload);
        bestHttpWs.sendStr(data);
    }
    #endregion
}
