using System;
using UnityEngine;

/// <summary>
/// 公共配置与日志
/// </summary>
public static class CommonUtil
{
    /// <summary>
    /// 服务器地址 (设置, 由宿主程序指定)
    /// </summary>
    public static string API_HOST = "http://127.0.0.1:5080";

    // 横屏 / 竖屏画布大小
    public const int INIT_HORIZONSCREEN_WIDTH = 1920;
    public const int INIT_HORIZONSCREEN_HEIGHT = 1080;
    public const int INIT_SHOWSCREEN_WIDTH = 1080;
    public const int INIT_SHOWSCREEN_HEIGHT = 1920;

    /// <summary>
    /// 运行在云渲染服务器上 (导出视频)
    /// </summary>
    public static bool CloudServer => PlayerPrefs.GetInt("cloud_server") == 1;

    /// <summary>
    /// 运行在云直播服务器上
    /// </summary>
    public static bool CloudServerLive => PlayerPrefs.GetInt("cloud_server_live") == 1;

    public static void LogDebug(string message)
    {
        if (PlayerPrefs.GetInt("debug_log") == 1)
        {
            Debug.Log(message);
        }
    }

    public static void LogInfo(string message)
    {
        Debug.Log(message);
    }

    public static void LogError(string message)
    {
        Debug.LogError(message);
    }
}
