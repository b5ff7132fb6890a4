using System;
using Best.WebSockets;
using Best.WebSockets.Implementations;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// websocket 连接 (直播间 studio 连接与实时驱动连接共用):
/// 实时驱动服务器的 SPEECH_END 通知结束等待, 直播间的评论 (interact.spider) 进入评论列表, PK 消息进入 PK 队列
/// </summary>
public class BestHttpWebSocket
{
    private WebSocket ws;
    private bool closing;

    /// <summary>
    /// 连接异常断开或连接失败
    /// </summary>
    public bool HasError { get; private set; }

    public WebSocketStates Status => ws == null ? WebSocketStates.Closed : ws.State;

    public void Init(string url)
    {
        ws?.Close();
        closing = false;
        HasError = false;
        ws = new WebSocket(new Uri(url));
        ws.OnOpen = socket => CommonUtil.LogInfo("BestHttpWebSocket open: " + url);
        ws.OnMessage = (socket, message) => OnMessage(message);
        ws.OnClosed = (socket, code, message) =>
        {
            if (socket != ws) return;
            HasError = !closing;
            CommonUtil.LogInfo($"BestHttpWebSocket closed: {code} {message} error:{HasError}");
        };
        ws.Open();
    }

    /// <summary>
    /// 连接是否可用
    /// </summary>
    public bool getWebSocket()
    {
        return ws != null && ws.State == WebSocketStates.Open;
    }

    public void send(WebsocketStruct message)
    {
        sendStr(JsonUtility.ToJson(message));
    }

    public void sendStr(string message)
    {
        if (getWebSocket())
        {
            ws.Send(message);
        }
    }

    /// <summary>
    /// 发送音频 (base64 PCM 的 json)
    /// </summary>
    public void sendPcm(string message)
    {
        sendStr(message);
    }

    public void Close()
    {
        closing = true;
        ws?.Close();
    }

    private void OnMessage(string message)
    {
        JObject json;
        try
        {
            json = JObject.Parse(message);
        }
        catch (Exception)
        {
            CommonUtil.LogError("BestHttpWebSocket bad message: " + message);
            return;
        }

        // 实时驱动: 一段文本或最后一帧音频已播完
        if (json["Payload"]?["Command"]?.ToString() == "SPEECH_END")
        {
            RealtimeController.Instance.AudioIsOver = true;
            RealtimeController.Instance.SendTextSwitch = true;
            return;
        }

        string cmd = json["cmd"]?.ToString();
        if (cmd == "interact.spider")
        {
            CommentListController.Instance.AddComment(json["data"].ToObject<CommentData>());
        }
        else if (cmd == "studio.pk")
        {
            RoomController.Instance.wsPkList.Enqueue(json["data"].ToObject<WsPKData>());
        }
    }
}
