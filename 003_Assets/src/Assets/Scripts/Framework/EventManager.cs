using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 事件中心: 按名字注册, Send 时把参数交给每个监听
/// </summary>
public class EventManager
{
    private readonly Dictionary<string, List<Action<object[]>>> listeners = new Dictionary<string, List<Action<object[]>>>();

    public void Register(string eventName, Action<object[]> listener)
    {
        if (!listeners.TryGetValue(eventName, out var list))
        {
            list = new List<Action<object[]>>();
            listeners.Add(eventName, list);
        }
        list.Add(listener);
    }

    public void UnRegister(string eventName, Action<object[]> listener)
    {
        if (listeners.TryGetValue(eventName, out var list))
        {
            list.Remove(listener);
        }
    }

    public void Send(string eventName, params object[] param)
    {
        if (listeners.TryGetValue(eventName, out var list))
        {
            foreach (var listener in list.ToList())
            {
                listener(param);
            }
        }
    }
}

/// <summary>
/// "UIEventTrigger" 事件类型
/// </summary>
public enum UIEventType
{
    Subtitle_Update,
    VideoExportPrepare,
    VideoExportStart,
    LiveStatusPause,
    LiveStatusResume,
    Close,
    OnDemandStart,
    OnDemandStop,
    AnimFlyOutEnd,
    OpenAudioMute,
    CloseAudioMute,
}

/// <summary>
/// "UIBaseEvent" 事件类型
/// </summary>
public enum UIBaseEventType
{
    LoadingTextUpdate,
    LoadingBtnSH,
}
