using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 按帧计时的延时执行
/// </summary>
public class UICustomUpdater : MBSingleton<UICustomUpdater>
{
    private readonly List<(float time, Action action)> timers = new List<(float, Action)>();

    public void SetTimer(float delay, Action action)
    {
        timers.Add((delay, action));
    }

    private void Update()
    {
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
