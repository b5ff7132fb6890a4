using System;
using System.Collections.Generic;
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
/// 插播语音流 (16 位 PCM) 的缓存
/// </summary>
public class AudioStreamSpeaker : MBSingleton<AudioStreamSpeaker>
{
    private readonly Queue<byte> cache = new Queue<byte>();
    private AudioSource source;

    public bool VoiceIsReady => cache.Count > 0;

    protected virtual void Awake()
    {
        source = gameObject.AddComponent<AudioSource>();
    }

    /// <summary>
    /// 取出至多 length 字节的缓存语音
    /// </summary>
    public byte[] GetCacheVoice(int length)
    {
        int n = Math.Min(length, cache.Count);
        byte[] data = new byte[n];
        for (int i = 0; i < n; i++)
        {
            data[i] = cache.Dequeue();
        }
        return data;
    }

    /// <summary>
    /// 播放全部缓存语音
    /// </summary>
    public void Play(int frequency)
    {
        byte[] pcm = GetCacheVoice(cache.Count);
        float[] samples = new float[pcm.Length / 2];
        for (int i = 0; i < samples.Length; i++)
        {
            samples[i] = BitConverter.ToInt16(pcm, i * 2) / 32768f;
        }
        AudioClip clip = AudioClip.Create("stream", samples.Length, 1, frequency, false);
        clip.SetData(samples, 0);
        source.clip = clip;
        source.Play();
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
