using System;
using System.Collections.Generic;
using Proyecto26;
using UnityEngine;

/// <summary>
/// 服务器接口请求 (带 Token 头); 网络错误或非 200 时走 onError
/// </summary>
public static class HttpSrv
{
    public static void Get(string path, Dictionary<string, string> query, Action<ResponseHelper> callback, Action<int> onError = null)
    {
        var list = new List<string>();
        foreach (var item in query)
        {
            list.Add(item.Key + "=" + Uri.EscapeDataString(item.Value ?? ""));
        }
        Send(new RequestHelper { Uri = CommonUtil.API_HOST + path + "?" + string.Join("&", list), Method = "GET" }, callback, onError);
    }

    public static void Post(string path, Dictionary<string, string> form, Action<ResponseHelper> callback, Action<int> onError = null)
    {
        Send(new RequestHelper { Uri = CommonUtil.API_HOST + path, Method = "POST", SimpleForm = form }, callback, onError);
    }

    private static void Send(RequestHelper options, Action<ResponseHelper> callback, Action<int> onError)
    {
        options.Timeout = 10;
        options.Headers = new Dictionary<string, string> { { "Token", PlayerPrefs.GetString("token") } };
        RestClient.Request(options).Then(response => callback?.Invoke(response)).Catch(err =>
        {
            CommonUtil.LogError("http " + options.Uri + ": " + err.Message);
            int code = err is RequestException re ? (int)re.StatusCode : -1;
            if (onError != null)
            {
                onError(code);
            }
        });
    }
}
