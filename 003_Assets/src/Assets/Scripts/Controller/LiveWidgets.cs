using System;
using System.Collections.Generic;
using System.Linq;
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
/// 数字人单元: 同步当前场景与讲话文本
/// </summary>
public class AiHuman : MonoBehaviour
{
    public string CurrentSceneId { get; private set; } = "";
    public string CurrentText { get; private set; } = "";

    public void SyncScriptText(int sceneIndex, List<SceneData> scenes, List<VoiceData> voices)
    {
        if (sceneIndex < 0 || sceneIndex >= scenes.Count)
        {
            return;
        }
        CurrentSceneId = scenes[sceneIndex].id;
        CurrentText = string.Join("", voices.Where(v => v.page_id == CurrentSceneId).Select(v => v.content));
    }
}

/// <summary>
/// 单元动画队列: 按直播时间依次触发, 场景切换时重置
/// </summary>
public class GUIAnimationContainer
{
    private static GUIAnimationContainer instance;
    public static GUIAnimationContainer Instance => instance ??= new GUIAnimationContainer();

    private readonly List<(float time, Action action)> queue = new List<(float, Action)>();
    private int next;

    public void addAnimation(float time, Action action)
    {
        queue.Add((time, action));
        queue.Sort((a, b) => a.time.CompareTo(b.time));
    }

    public void liveAnimationQueue(float time)
    {
        while (next < queue.Count && queue[next].time <= time)
        {
            queue[next++].action();
        }
    }

    public void animationQueueDataReset()
    {
        next = 0;
    }

    public void Clear()
    {
        queue.Clear();
        next = 0;
    }
}

/// <summary>
/// 右侧状态栏: 视频生成的排队状态
/// </summary>
public class RightStatusBar
{
    public bool IsInQueue { get; private set; }
    public int QueueIndex { get; private set; }

    public void UpdateQueueStatus(int index, int studioType)
    {
        QueueIndex = index;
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
