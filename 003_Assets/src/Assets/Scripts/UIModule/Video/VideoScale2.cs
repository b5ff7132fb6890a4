/*
 * Shows one video unit through an AVPro MediaPlayer under "Mask/VideoBack/MediaPlayer", sized and
 * placed from the unit's attributes. InitLoadData applies mute and volume, opens a source (the
 * server video dictionary entry, else a cached file, else the material URL) and subscribes
 * VideoEventHandle to player events. When metadata arrives, VideoEventHandle resizes to the
 * video's pixel size and may post the duration to the API. InputUpdateHome and OnTriggerEvent then
 * drive play, pause, seek and mute. lastDemandTime carries a playback position from OnDemandStart
 * to OnDemandStop or InputUpdateHome, and animFlyOutEnd turns a resume into a stop until
 * InputUpdateHome or ResetVideo clears it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DG.Tweening;
using Newtonsoft.Json;
using Proyecto26;
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class VideoScale2 : UIControllBase
{
    /// <summary>
    /// Set the first time Update sees the player playing and never reset here, so the duration read
    /// and the reveal run once.
    /// </summary>
    private bool isReady;

    /// <summary>
    /// Assigned only in InitLoadData; both this and mplayer come from the MediaPlayer at the same
    /// child path.
    /// </summary>
    private MediaPlayer mediaPlayer;
    private MediaPlayer mplayer;
    private UnitData videoData;
    /// <summary>
    /// True when the chosen source is missing; Update then leaves the video hidden.
    /// </summary>
    private bool videoLost = false;
    /// <summary>
    /// Set when a fly-out animation ends; a later LiveStatusResume then stops instead of playing.
    /// </summary>
    private bool animFlyOutEnd = false;
    /// <summary>
    /// Starts as 16x9 and is replaced by the video's pixel width and height once they are known;
    /// the base class reads it through DefaultSize.
    /// </summary>
    private Vector2 defaultSize = new Vector2(16f, 9f);
    /// <summary>
    /// Playback position in seconds saved at OnDemandStart; 0 means nothing is pending.
    /// </summary>
    private double lastDemandTime = 0;
    protected override Vector2 DefaultSize => defaultSize;

    /// <summary>
    /// Once a unit is assigned, its lock_aspect_ratio attribute decides; before that the base value
    /// applies.
    /// </summary>
    protected override bool FixedAspect
    {
        get
        {
            if (modeule == null)
            {
                return base.FixedAspect;
            }

            return modeule.attr.lock_aspect_ratio;
        }
    }


    /// <summary>
    /// The "6-InputUpdateHome" registration here and the unregistration in OnDestroy must use the
    /// same key and handler.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        Singleton<EventManager>.Instance.Register("6-InputUpdateHome", InputUpdateHome);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        Singleton<EventManager>.Instance.UnRegister("6-InputUpdateHome", InputUpdateHome);
    }

    public override void Init(UnitData modeule, UICanvasManagerInit uICanvasMag)
    {
        base.Init(modeule, uICanvasMag);

        Debug.Log("视频::" + modeule.id);
    }

    protected override void InitLoadData(UnitData modeule)
    {
        base.InitLoadData(modeule);

        // Passing true applies position and rotation as well as size.
        RedactUnitData(modeule, true);

        CommonUtil.LogInfo(string.Format("VideoScale2: InitLoadData play:{0},changeSource:{1}", modeule.play, modeule.changeSource));

        mediaPlayer = transform.Find("Mask/VideoBack/MediaPlayer").GetComponent<MediaPlayer>();
        if (modeule.attr.silence == "1")
        {
            mediaPlayer.AudioMuted = true;
        }
        else
        {
            mediaPlayer.AudioMuted = false;
        }

        // Volume is read as tenths: "7" gives 0.7, and an unparsable value falls back to 1, giving
        // 0.1.
        float result = 1;
        result = float.TryParse(modeule.attr.volume, out float volume) ? volume : result;
        result /= 10;
        mediaPlayer.AudioVolume = result;

        videoLost = false;
        // A server dictionary entry wins; its file must exist locally or the video is marked lost.
        if (Singleton<ServerDataControll>.Instance.VideoDataDic.ContainsKey(modeule.id))
        {
            string url = Singleton<ServerDataControll>.Instance.VideoDataDic[modeule.id].url;
            CommonUtil.LogInfo("VideoScale2 存在该视频::地址::" + url);
            if (File.Exists(url))
            {
                mediaPlayer.OpenMedia(MediaPathType.AbsolutePathOrURL, url, true);
            }
            else
            {
                CommonUtil.LogInfo("VideoScale2 video not find:" + url);
                videoLost = true;
            }
        }
        else
        {
            CommonUtil.LogInfo("VideoScale2 进入下载视频:::");
            // 获取本地下载的视频
            string path = Application.persistentDataPath + "/materialcache/" + modeule.studio_id + "/" + modeule.attr.mat_id;
            // mat_type "3" forces the remote material URL even when a cached file exists.
            if (!File.Exists(path) || modeule.attr.mat_type == "3")
            {
                // 视频不存在时 播放服务器上的视频
                path = modeule.attr.mat_url;
            }

            // With an empty URL nothing is opened and the video stays hidden.
            if (!string.IsNullOrEmpty(path))
            {
                mediaPlayer.OpenMedia(MediaPathType.AbsolutePathOrURL, path, true);
            }
            else
            {
                CommonUtil.LogInfo("VideoScale2 video not find:" + path);
                videoLost = true;
            }
        }

        {
            var trans1 = transform.Find("Mask/VideoBack/MediaPlayer");

            GameObject child = trans1.gameObject;

            MediaPlayer m_MediaPlayer = child.GetComponent<MediaPlayer>();

            mplayer = m_MediaPlayer;
            Debug.Log("MediaPlayer: info" + mplayer.Info);
        }

        videoData = modeule;
        // Resizes now only if the player already reports a width; otherwise the MetaDataReady
        // event does it.
        if (mplayer.Info != null && mplayer.Info.GetVideoWidth() > 0)
        {
            defaultSize.x = mplayer.Info.GetVideoWidth();
            defaultSize.y = mplayer.Info.GetVideoHeight();
            Debug.Log("MediaPlayer: width" + defaultSize.x + " ,height:" + defaultSize.y);
            // false resizes to the new default size without moving or rotating the unit.
            RedactUnitData(modeule, false);
        }

        mplayer.Events.AddListener((p1, p2, p3) => VideoEventHandle(p1, p2, p3));
    }

    private void VideoEventHandle(MediaPlayer mp, MediaPlayerEvent.EventType eventType, ErrorCode code)
    {
        // A media path containing "nodata.mp4" skips the resize and the duration upload.
        if (eventType == MediaPlayerEvent.EventType.MetaDataReady)
        {
            if (mediaPlayer.MediaPath != null && mediaPlayer.MediaPath.Path.Contains("nodata.mp4"))
            {
                return;
            }

            Debug.Log("update localvideo_duration");
            var duration = (float)mp.Info.GetDuration();
            defaultSize.x = mp.Info.GetVideoWidth();
            defaultSize.y = mp.Info.GetVideoHeight();
            // Reads the base class's current unit, which InputUpdateHome may have replaced, while
            // the upload below uses videoData.
            RedactUnitData(modeule, false);

            // Uploads only while localvideo_duration is empty. On success both duration fields are
            // filled, so later metadata events skip this; on failure they stay empty and the next
            // MetaDataReady event retries.
            if (videoData.localvideo_duration == "")
            {
                RequestHelper options = new RequestHelper
                {
                    Uri = CommonUtil.API_HOST + "/internal/studio/localDuration",
                    Method = "POST",
                    Timeout = 5,
                    Retries = 3,
                    Headers = new Dictionary<string, string>()
                    {
                        { "Token", PlayerPrefs.GetString("token") }
                    },
                    SimpleForm = new Dictionary<string, string>()
                    {
                        { "studio_id", videoData.studio_id },
                        { "page_id", videoData.studio_page_id },
                        { "mat_id", videoData.attr.mat_id },
                        { "duration", duration.ToString() }
                    }
                };

                RestClient.Request(options).Then(response =>
                {
                    Debug.Log("update localvideo_duration: " + response.Text);
                    videoData.localvideo_duration = duration.ToString();
                    videoData.attr.duration = duration.ToString();
                    UnitController.Instance.showVideoDruation(duration.ToString());
                }).Catch(err =>
                {
                    CommonUtil.LogError("localDuration:" + err.Message + "\n" + err.StackTrace);
                });
            }
        }
        else if (eventType == MediaPlayerEvent.EventType.Error
                 || eventType == MediaPlayerEvent.EventType.Stalled)
        {
            CommonUtil.LogInfo($"VideoScale2 VideoEventHandle:{eventType}");
        }
    }

    /// <summary>
    /// param[0] must be a UnitData; the update applies only when its id matches this unit's
    /// transform name.
    /// </summary>
    protected override void InputUpdateHome(object[] param)
    {
        UnitData modeule = param[0] as UnitData;

        CommonUtil.LogInfo(string.Format("VideoScale2: InputUpdateHome play:{0},changeSource:{1}", modeule.play, modeule.changeSource));

        float result = 1;

        if (currentTrans != null && modeule.id == currentTrans.name)
        {
            this.modeule = modeule;
            // updatePos comes from the incoming data, so an update can resize without moving.
            RedactUnitData(modeule, modeule.updatePos);

            var trans1 = transform.Find("Mask/VideoBack/MediaPlayer");
            GameObject child = trans1.gameObject;
            MediaPlayer m_MediaPlayer = child.GetComponent<MediaPlayer>();
            mplayer = m_MediaPlayer;


            if (modeule.attr.silence == "1")
            {
                mediaPlayer.AudioMuted = true;
            }
            else
            {
                mediaPlayer.AudioMuted = false;
            }

            // Clearing this lets a later LiveStatusResume play again after a fly-out.
            animFlyOutEnd = false;

            result = float.TryParse(modeule.attr.volume, out float volume) ? volume : result;
            result /= 10;
            mediaPlayer.AudioVolume = result;

            // changeSource 1 returns after the audio settings and leaves play state untouched.
            if (modeule.changeSource == 1)
            {
                return;
            }

            if (modeule.play)
            {
                //视频自动播放
                mediaPlayer.Play();
                // Seeks to seektime after Play; a null Control skips the seek.
                mediaPlayer.Control?.Seek(modeule.seektime);
                // 当切换推流 获取直播视频 继续播放
                if (lastDemandTime > 0)
                {
                    CommonUtil.LogInfo(string.Format("InputUpdateHome lastDemandTime:{0}", lastDemandTime));
                    // A saved position is applied and cleared only when Live2d is in use;
                    // otherwise it is kept.
                    if (RoomController.Instance.UsingLive2d)
                    {
                        mediaPlayer.Control?.Seek(lastDemandTime);
                        lastDemandTime = 0;
                    }
                }
            }
            else
            {
                //视频自动停止
                mediaPlayer.Pause();
            }
        }
    }

    /// <summary>
    /// Attributes are fractions of the reference screen size picked by ScreenMode. A width of "0.5"
    /// yields half the reference width. Malformed numbers make float.Parse or int.Parse throw.
    /// </summary>
    private void RedactUnitData(UnitData modeule, bool updatePos = true)
    {
        int PositionX, PositionY;
        if (UICanvasManagerInit.Instance.ScreenMode == 1)
        {
            PositionY = CommonUtil.INIT_HORIZONSCREEN_HEIGHT;
            PositionX = CommonUtil.INIT_HORIZONSCREEN_WIDTH;
        }
        else
        {
            PositionY = CommonUtil.INIT_SHOWSCREEN_HEIGHT;
            PositionX = CommonUtil.INIT_SHOWSCREEN_WIDTH;
        }

        // The hierarchy attribute sets draw order among siblings.
        currentTrans.SetSiblingIndex(int.Parse(modeule.attr.hierarchy));
        TextureScale(new Vector2(float.Parse(modeule.attr.width) * PositionX, float.Parse(modeule.attr.height) * (PositionY)));
        if (updatePos)
        {
            currentTrans.GetComponent<RectTransform>().anchoredPosition = new Vector2(float.Parse(modeule.attr.x) * PositionX, float.Parse(modeule.attr.y) * (PositionY));
            // The rotate attribute is negated, so positive values turn clockwise on screen.
            currentTrans.GetComponent<RectTransform>().rotation = Quaternion.Euler(0, 0, -float.Parse(modeule.attr.rotate));
        }

        Graphic videoback = transform.Find("Mask/VideoBack").GetComponent<DisplayUGUI>();

        // transparency becomes the alpha of the video image.
        videoback.color = new Color(1, 1, 1, float.Parse(modeule.attr.transparency));

        transform.Find("Mask").GetComponent<RectMask2D>().enabled = false;
        videoback.material = EdgeFeatherEffect(modeule.attr.edge_feather);
    }

    /// <summary>
    /// Only for unit_type "6" with mat_type "2" that is not yet in LocalVideoInfoList. A positive
    /// duration is stored with two decimals, so 83.5 becomes "83.50"; a zero duration is skipped.
    /// </summary>
    private void getMediaPlayerInfo()
    {
        // 本地视频类型() 未获取到时长才执行获取赋值
        var isVideoUnitCheck = videoData.unit_type == "6" && videoData.attr.mat_type == "2"; // 直播视频类型
        if (isVideoUnitCheck && !UnitController.Instance.LocalVideoInfoList.Exists(item => item.id == videoData.id))
        {
            double vduration = mplayer.Info.GetDuration();

            if (vduration > 0)
            {
                string vdStr = String.Format("{0:0.00}", vduration);
                UnitController.Instance.addVideoLocalDurationList(videoData.id, vdStr);
            }
        }
    }

    protected override void Update()
    {
        base.Update();
        if (mplayer != null && mplayer.Control.IsPlaying() && !isReady)
        {
            isReady = true;

            getMediaPlayerInfo(); // 获取视频长度
            // 视频加载完成, 才显示
            if (!videoLost)
            {
                // The video image stays invisible until playback actually starts.
                transform.Find("Mask/VideoBack").GetComponent<CanvasGroup>().alpha = 1;
            }
        }
    }

    protected override void OnTriggerEvent(object[] param)
    {
        base.OnTriggerEvent(param);
        // Events are ignored until a unit and a player with a Control exist.
        if (modeule == null || mplayer == null || mplayer.Control == null)
        {
            return;
        }

        // param[0] is the UIEventType; for AnimFlyOutEnd, param[1] must be a GameObject.
        UIEventType eventType = (UIEventType)param[0];
        CommonUtil.LogInfo($"OnTriggerEvent VideoScale2:{eventType}");
        if (eventType == UIEventType.LiveStatusPause)
        {
            mplayer.Pause();
        }
        else if (eventType == UIEventType.LiveStatusResume)
        {
            if (!animFlyOutEnd)
            {
                mplayer.Play();
            }
            else
            {
                mplayer.Stop();
            }
        }
        else if (eventType == UIEventType.Close)
        {
            mplayer.Stop();
        }
        else if (eventType == UIEventType.OnDemandStart)
        {
            // 记录当前视频播放时间
            lastDemandTime = mplayer.Control.GetCurrentTime();
            CommonUtil.LogInfo($"OnDemandStart lastDemandTime:{lastDemandTime}");
        }
        else if (eventType == UIEventType.OnDemandStop)
        {
            if (lastDemandTime > 0)
            {
                // The seek is deferred by one frame via the timer, then the saved position is
                // cleared.
                MBSingleton<UICustomUpdater>.Instance.SetTimer(Time.deltaTime, () =>
                {
                    mplayer.Control.Seek(lastDemandTime);
                    CommonUtil.LogInfo($"OnDemandStop lastDemandTime:{lastDemandTime}");
                    lastDemandTime = 0;
                });
            }
        }

        // Checks only that the object carries a VideoScale2 component, not that it is this one.
        if (eventType == UIEventType.AnimFlyOutEnd && (param[1] as GameObject).GetComponent<VideoScale2>() != null)
        {
            mplayer.Stop();
            animFlyOutEnd = true;
        }

        if (eventType == UIEventType.OpenAudioMute && mplayer != null)
        {
            mplayer.AudioMuted = true;
        }

        if (eventType == UIEventType.CloseAudioMute && mplayer != null)
        {
            mplayer.AudioMuted = false;
        }
    }

    /// <summary>
    /// Rewinds and unmutes per mode without starting playback. silence "0" mutes except in edit
    /// mode; any other value always mutes.
    /// </summary>
    public void ResetVideo(bool isEdit)
    {
        if (modeule == null || mplayer == null || mplayer.Control == null)
        {
            return;
        }

        if (modeule.attr.silence == "0")
        {
            mediaPlayer.AudioMuted = isEdit ? false : true;
        }
        else
        {
            mediaPlayer.AudioMuted = true;
        }

        mediaPlayer.Control?.Seek(0);

        animFlyOutEnd = false;
        CommonUtil.LogInfo("reset video id:" + modeule.id + ",silence:" + modeule.attr.silence);
    }
}
