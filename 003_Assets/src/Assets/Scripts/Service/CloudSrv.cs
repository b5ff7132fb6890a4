using System;
using System.Collections.Generic;
using Proyecto26;

/// <summary>
/// 云渲染 / 云直播服务器上报
/// </summary>
public static class CloudSrv
{
    public static void processRenderData(string systemUuid, string status, string studioId, string url, string message, Action<ResponseHelper> callback)
    {
        HttpSrv.Post("/internal/cloud/render", new Dictionary<string, string>
        {
            { "system_uuid", systemUuid }, { "status", status }, { "studio_id", studioId }, { "url", url }, { "message", message }
        }, callback);
    }

    public static void livingOpenStatus(string studioId, string status, Action<ResponseHelper> callback)
    {
        HttpSrv.Post("/internal/cloud/liveStatus", new Dictionary<string, string> { { "studio_id", studioId }, { "status", status } }, callback);
    }
}
