using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 实时直播的创建: 请求服务器创建推流, 推流就绪 (状态 1) 后进入 realtimeLiving
/// </summary>
public class LiveController
{
    private static LiveController instance;
    public static LiveController Instance => instance ??= new LiveController();

    private float checkTime;
    private bool recreate;

    public bool RealtimeStatusCheck { get; private set; }

    public void realtimeCreate()
    {
        recreate = false;
        create();
    }

    /// <summary>
    /// 推流异常后重建并重连
    /// </summary>
    public void reRealtimeCreate()
    {
        recreate = true;
        create();
    }

    private void create()
    {
        HttpSrv.Post("/internal/studio/realtimeCreate", new Dictionary<string, string> { { "studio_id", PlayerPrefs.GetString("studio_id") } }, response =>
        {
            CommonUtil.LogInfo("realtimeCreate: " + response.Text);
            RealtimeStatusCheck = true;
            checkTime = 0;
        });
    }

    public void Update()
    {
        checkTime += Time.deltaTime;
        if (checkTime < 2)
        {
            return;
        }
        checkTime = 0;
        StudioSrv.studioStreamStatus(PlayerPrefs.GetString("studio_id"), res =>
        {
            if (!RealtimeStatusCheck || res.code != 0 || res.data.status != "1")
            {
                return;
            }
            RealtimeStatusCheck = false;
            if (recreate)
            {
                RoomController.Instance.reConnectRealtime = false;
                RoomController.Instance.reConnectRealtimeLock = false;
                RealtimeController.Instance.wssInit2();
            }
            else
            {
                RoomController.Instance.ViewSwitch("realtimeLiving");
            }
        });
    }
}

/// <summary>
/// 直播间优化: 有等待的订单时发送 (客户端里没有产生订单的地方, 没有等待的订单)
/// </summary>
public class LiveOptimizationController
{
    private static LiveOptimizationController instance;
    public static LiveOptimizationController Instance => instance ??= new LiveOptimizationController();

    public void Update()
    {
    }
}

/// <summary>
/// 随机话术: 开启时每分钟向服务器取一段随机话术插播, 每 10 秒检查评论通知
/// </summary>
public class RandomScriptController
{
    private static RandomScriptController instance;
    public static RandomScriptController Instance => instance ??= new RandomScriptController();

    public bool Status => PlayerPrefs.GetInt("random_script") == 1;

    public void randomScriptQuery(int totalSeconds)
    {
        if (totalSeconds % 60 != 0)
        {
            return;
        }
        HttpSrv.Get("/internal/studio/randomScript", new Dictionary<string, string> { { "studio_id", PlayerPrefs.GetString("studio_id") } }, response =>
        {
            var result = JsonUtility.FromJson<ResultData<SceneData>>(response.Text);
            if (result.code == 0 && result.data != null && result.data.id != "")
            {
                RoomController.Instance.ondemandSceneList.Add(result.data.id);
            }
        });
    }

    public void CommentNoticeQuery(int totalSeconds)
    {
        if (totalSeconds % 10 != 0)
        {
            return;
        }
        RoomController.Instance.commentContentRefresUpdate();
    }
}
