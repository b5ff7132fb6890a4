using System;
using Proyecto26;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// 语音播放: 加载 wav 为 AudioClip, 播放时 isPlaying 为真
/// </summary>
public class AudioSpeaker : MBSingleton<AudioSpeaker>
{
    private AudioSource source;
    private bool loading;

    public bool isLoading => loading;
    public bool isPlaying => loading || (source != null && source.isPlaying);

    protected virtual void Awake()
    {
        source = gameObject.AddComponent<AudioSource>();
    }

    /// <summary>
    /// 加载语音, 失败时回调 null
    /// </summary>
    public void Load(string path, Action<AudioClip> callback)
    {
        string uri = path.Contains("://") ? path : "file://" + path;
        loading = true;
        RestClient.Get(new RequestHelper { Uri = uri, DownloadHandler = new DownloadHandlerAudioClip(uri, AudioType.WAV) }).Then(response =>
        {
            loading = false;
            callback(((DownloadHandlerAudioClip)response.Request.downloadHandler).audioClip);
        }).Catch(err =>
        {
            loading = false;
            CommonUtil.LogError("AudioSpeaker load " + path + ": " + err.Message);
            callback(null);
        });
    }

    /// <summary>
    /// 加载并播放, 开始播放时回调时长 (秒)
    /// </summary>
    public void Play(string path, Action<float> onStart)
    {
        Load(path, clip =>
        {
            if (clip == null)
            {
                return;
            }
            source.clip = clip;
            source.Play();
            onStart(clip.length);
        });
    }

    public void Stop()
    {
        source.Stop();
    }
}

/// <summary>
/// 插播语音流 (16 位 PCM) 的缓存 (客户端里没有写入插播语音的地方, 缓存为空)
/// </summary>
public class AudioStreamSpeaker : MBSingleton<AudioStreamSpeaker>
{
    public bool VoiceIsReady => false;

    /// <summary>
    /// 取出至多 length 字节的缓存语音
    /// </summary>
    public byte[] GetCacheVoice(int length)
    {
        return new byte[0];
    }

    /// <summary>
    /// 播放全部缓存语音
    /// </summary>
    public void Play(int frequency)
    {
    }
}

/// <summary>
/// Live2D 驱动的语音: 播放期间 VoiceIsReady 为真; Inserting 为插播中
/// </summary>
public class Live2DSpeaker : MBSingleton<Live2DSpeaker>
{
    private AudioSource source;
    private bool loading;

    public bool Inserting { get; set; }
    public bool VoiceIsReady => loading || (source != null && source.isPlaying);

    protected virtual void Awake()
    {
        source = gameObject.AddComponent<AudioSource>();
    }

    public void Load(string path, Action<float> onStart)
    {
        loading = true;
        AudioSpeaker.Instance.Load(path, clip =>
        {
            loading = false;
            if (clip == null)
            {
                return;
            }
            source.clip = clip;
            source.Play();
            onStart(clip.length);
        });
    }

    private void Update()
    {
        if (Inserting && !AudioStreamSpeaker.Instance.VoiceIsReady)
        {
            Inserting = false;
        }
    }
}
