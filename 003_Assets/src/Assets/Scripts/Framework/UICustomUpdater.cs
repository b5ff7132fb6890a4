using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 按帧计时的延时执行, 以及每帧检查直到满足的条件
/// </summary>
public class UICustomUpdater : MBSingleton<UICustomUpdater>
{
    private readonly List<(float time, Action action)> timers = new List<(float, Action)>();
    private readonly List<Func<bool>> checks = new List<Func<bool>>();

    public void SetTimer(float delay, Action action)
    {
        timers.Add((delay, action));
    }

    /// <summary>
    /// 每帧调用 check, 返回 true 后不再调用
    /// </summary>
    public void Until(Func<bool> check)
    {
        checks.Add(check);
    }

    private void Update()
    {
        checks.RemoveAll(check => check());
        for (int i = 0; i < timers.Count; i++)
        {
            timers[i] = (timers[i].time - Time.deltaTime, timers[i].action);
        }
        foreach (var timer in timers.Where(t => t.time <= 0).ToList())
        {
            timers.Remove(timer);
            timer.action();
        }
    }
}
