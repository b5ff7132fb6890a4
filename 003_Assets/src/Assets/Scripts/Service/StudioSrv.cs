using System;
using System.Collections.Generic;
using Proyecto26;
using UnityEngine;

/// <summary>
/// 直播间接口
/// </summary>
public static class StudioSrv
{
    /// <summary>
    /// 直播间 id => 状态 (客户端已知)
    /// </summary>
    public static Dictionary<string, string> studioStatus = new Dictionary<string, string>();

    public static void studioInfo(string studioId, Action<ResponseHelper> callback)
    {
        HttpSrv.Get("/internal/studio/info", new Dictionary<string, string> { { "studio_id", studioId } }, callback);
    }

    public static void updateStudioStatus(string studioId, string status, Action<ResponseHelper> callback)
    {
        HttpSrv.Post("/internal/studio/status", new Dictionary<string, string> { { "studio_id", studioId }, { "status", status } }, callback,
            code => callback(new ResponseHelper()));
    }

    /// <summary>
    /// 场景列表, 同时记下每个场景的单元 (UnitSrv)
    /// </summary>
    public static void getSceneList(string studioId, Action<SceneData[]> callback, Action<int> onError)
    {
        HttpSrv.Get("/internal/studio/scenes", new Dictionary<string, string> { { "studio_id", studioId } }, response =>
        {
            ResultData<SceneData[]> result = JsonUtility.FromJson<ResultData<SceneData[]>>(response.Text);
            if (result.code != 0)
            {
                onError(result.code);
                return;
            }
            foreach (SceneData scene in result.data)
            {
                UnitSrv.setPageUnits(scene.id, scene.units);
            }
            callback(result.data);
        }, onError);
    }

    public static void getLipSyncVideo(string studioId, Action<ResponseHelper> callback, Action onError, bool showError)
    {
        HttpSrv.Get("/internal/studio/lipVideos", new Dictionary<string, string> { { "studio_id", studioId } }, callback, code =>
        {
            if (showError)
            {
                Toast.ShowDialog("网络错误", "口型视频获取失败");
            }
            onError();
        });
    }

    public static void getLiveStreamWssInfo(string studioId, Action<ResponseHelper> callback)
    {
        HttpSrv.Get("/internal/studio/liveStreamWss", new Dictionary<string, string> { { "studio_id", studioId } }, callback);
    }

    public static void studioStreamStatus(string studioId, Action<ResultData<StreamStatusData>> callback)
    {
        HttpSrv.Get("/internal/studio/streamStatus", new Dictionary<string, string> { { "studio_id", studioId } },
            response => callback(JsonUtility.FromJson<ResultData<StreamStatusData>>(response.Text)));
    }
}
