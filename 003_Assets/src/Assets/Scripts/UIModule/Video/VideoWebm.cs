/*
 * Plays one looping video unit through Unity's VideoPlayer and an AudioSource found under this
 * unit's transform. InitLoadData lays the unit out from its attributes, applies mute and
 * tenths-based volume, resolves a URL from the server dictionary, a cached .webm file or the
 * material URL, then starts looped playback. InputUpdateHome re-applies layout and audio when the
 * incoming unit id matches this transform's name. Update raises IsReady the first time the player
 * is seen playing.
 */
using System.IO;
using DG.Tweening;
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.Profiling;
using UnityEngine.UI;

public class VideoWebm : UIControllBase
{
    public Sprite[] _buttonIcon;
    private Button _playPauseBtn;
    private bool _isPlay;
    /// <summary>
    /// Exposed through IsReady; set once in Update and never reset here.
    /// </summary>
    private bool isReady;

    private VideoPlayer videoPlayer;
    public bool IsReady => isReady;
    private AudioSource audioSource;
    private RawImage videoImg;
    private Text _playTimeText;

    /// <summary>
    /// Holds the same VideoPlayer as videoPlayer; Update polls this reference.
    /// </summary>
    private VideoPlayer vplayer;
    private Image videoBackImage;
    private RenderTexture videoTexture;
    /// <summary>
    /// Set true in Awake; prepareCompleted only logs it.
    /// </summary>
    public bool AllowPrepareComplete = true;
    private Vector2 defaultSize = new Vector2(16f, 9f);
    protected override Vector2 DefaultSize => defaultSize;

    protected override void Awake()
    {
        base.Awake();
        AllowPrepareComplete = true;
        videoBackImage = transform.Find("VideoBack").GetComponent<Image>();
        Debug.Log(transform.GetComponent<RectTransform>().sizeDelta);
        // Sizes the texture from the prefab's current rect before any unit data exists.
        TextureScale(transform.GetComponent<RectTransform>().sizeDelta);

        // Must stay paired with the unregistration in OnDestroy under the same
        // "1000-InputUpdateHome" key.
        Singleton<EventManager>.Instance.Register("1000-InputUpdateHome", InputUpdateHome);
    }


    protected override void OnDestroy()
    {
        base.OnDestroy();

        Singleton<EventManager>.Instance.UnRegister("1000-InputUpdateHome", InputUpdateHome);
    }

    public override void Init(UnitData modeule, UICanvasManagerInit uICanvasMag)
    {
        base.Init(modeule, uICanvasMag);

        Debug.Log("VideoWebm视频::" + modeule.id);
    }

    public void StopPlay()
    {
        // Unity's null check skips the call when InitLoadData has not yet found a player.
        if (videoPlayer && videoPlayer.isPlaying)
        {
            videoPlayer.Stop();
        }
    }

    protected override void InitLoadData(UnitData modeule)
    {
        base.InitLoadData(modeule);

        RedactUnitData(modeule);

        audioSource = transform.Find("VideoPlayer").GetComponent<AudioSource>();

        videoImg = Utils_tools.FindDeepChild(currentTrans.gameObject, "VideoImg").GetComponent<RawImage>();
        videoPlayer = Utils_tools.FindDeepChild(currentTrans.gameObject, "VideoPlayer").GetComponent<VideoPlayer>();
        vplayer = videoPlayer;
        // Adds the handler each time InitLoadData runs.
        videoPlayer.prepareCompleted += prepareCompleted;


        if (modeule.attr.silence == "1")
        {
            audioSource.mute = true;
        }
        else
        {
            audioSource.mute = false;
        }

        // As in VideoScale2, "7" gives 0.7 and an unparsable value gives 0.1.
        float result = 1;
        result = float.TryParse(modeule.attr.volume, out float volume) ? volume : result;
        result /= 10;
        audioSource.volume = result;

        if (Singleton<ServerDataControll>.Instance.VideoDataDic.ContainsKey(modeule.id))
        {
            Debug.Log("存在该视频::地址::" + Singleton<ServerDataControll>.Instance.VideoDataDic[modeule.id].url);
            string url = Singleton<ServerDataControll>.Instance.VideoDataDic[modeule.id].url;
            Debug.Log(url);
            // A dictionary entry whose file is missing leaves url unchanged.
            if (File.Exists(url))
            {
                videoPlayer.url = "file:///" + url;
            }
        }
        else
        {
            Debug.Log("进入下载视频:::");
            // 获取本地下载的视频
            string path = Application.persistentDataPath + "/materialcache/" + modeule.studio_id + "/" + modeule.attr.mat_id + ".webm";
            if (!File.Exists(path) || modeule.attr.mat_type == "3")
            {
                // 视频不存在时 播放服务器上的视频
                path = modeule.attr.mat_url;
            }
            if (File.Exists(path))
            {
                videoPlayer.url = "file:///" + path;
            }
            else if (!string.IsNullOrEmpty(path))
            {
                videoPlayer.url = path;
            }
        }

        // Looping is set before Play, so playback restarts at the end.
        videoPlayer.isLooping = true;
        videoPlayer.Play();
    }

    private void VideoEventHandle(MediaPlayer mp, MediaPlayerEvent.EventType eventType, ErrorCode code)
    {
    }

    protected override void InputUpdateHome(object[] param)
    {
        Debug.Log("VideoWebm: InputUpdateHome");
        UnitData modeule = param[0] as UnitData;
        float result = 1;

        // Only a unit whose id matches this transform's name is applied; playback itself is not
        // touched.
        if (currentTrans != null && modeule.id == currentTrans.name)
        {
            this.modeule = modeule;
            Debug.Log("修改中间区域的内容");
            RedactUnitData(modeule);
            if (modeule.attr.silence == "1")
            {
                audioSource.mute = true;
            }
            else
            {
                audioSource.mute = false;
            }

            result = float.TryParse(modeule.attr.volume, out float volume) ? volume : result;
            result /= 10;
            audioSource.volume = result;
        }
    }

    /// <summary>
    /// Unlike VideoScale2, this always moves and rotates the unit and writes sizeDelta directly
    /// before scaling the texture to it.
    /// </summary>
    private void RedactUnitData(UnitData modeule)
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

        currentTrans.SetSiblingIndex(int.Parse(modeule.attr.hierarchy));
        currentTrans.GetComponent<RectTransform>().sizeDelta = new Vector2(float.Parse(modeule.attr.width) * PositionX,
            float.Parse(modeule.attr.height) * (PositionY));
        currentTrans.GetComponent<RectTransform>().anchoredPosition = new Vector2(float.Parse(modeule.attr.x) * PositionX, float.Parse(modeule.attr.y) * (PositionY));
        currentTrans.GetComponent<RectTransform>().rotation = Quaternion.Euler(0, 0, -float.Parse(modeule.attr.rotate));

        TextureScale(currentTrans.GetComponent<RectTransform>().sizeDelta);
    }

    private void getMediaPlayerInfo()
    {
    }

    protected override void Update()
    {
        base.Update();
        // The first frame with the player playing flips isReady; later frames do nothing.
        if (vplayer != null && vplayer.isPlaying && !isReady)
        {
            Debug.Log("alpha");
            getMediaPlayerInfo();
            isReady = true;
        }
    }

    private void prepareCompleted(VideoPlayer player)
    {
        Debug.Log("videoWebm prepareCompleted AllowPrepareComplete:" + AllowPrepareComplete);
    }
}
