using System;
using UnityEngine.UIElements;

/// <summary>
/// 麦克风插话: 录音状态; 没有采到的 PCM 帧 (客户端里没有写入采样的地方), 取出的是 ZeroVoice
/// </summary>
public class MicrophoneController
{
    private static MicrophoneController instance;
    public static MicrophoneController Instance => instance ??= new MicrophoneController();

    private VisualElement rootView;
    private bool recording;

    /// <summary>
    /// 静音帧 (比较用同一个实例)
    /// </summary>
    public readonly byte[] ZeroVoice = new byte[5120];

    public Action<bool> OnRecordingOpen;
    public bool Muted { get; set; }

    public bool Recording
    {
        get => recording;
        set
        {
            if (value != recording)
            {
                recording = value;
                OnRecordingOpen?.Invoke(value);
            }
        }
    }

    public void Init(VisualElement root)
    {
        rootView = root;
        recording = false;
    }

    public byte[] getAudioClipData()
    {
        return ZeroVoice;
    }
}

/// <summary>
/// 唤醒模式: 等待唤醒时数字人静默
/// </summary>
public class WakeupController
{
    private static WakeupController instance;
    public static WakeupController Instance => instance ??= new WakeupController();

    public bool WakeupIsOn => UnityEngine.PlayerPrefs.GetInt("wakeup") == 1;
}
