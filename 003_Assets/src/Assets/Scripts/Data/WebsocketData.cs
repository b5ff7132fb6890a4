using System;

/// <summary>
/// 直播间 websocket 消息
/// </summary>
[Serializable]
public class WebsocketStruct
{
    public string cmd = "";
    public WebsocketStructData data;
}

[Serializable]
public class WebsocketStructData
{
    public string studio_id = "";
    public string token = "";
    public string action = "";
    public string status = "";
    public string id = "";
}

/// <summary>
/// 实时驱动 wss 配置
/// </summary>
[Serializable]
public class LiveStreamWssData
{
    public string url = "";
    public LiveStreamWssPayloadData payload;
}

[Serializable]
public class LiveStreamWssPayloadData
{
    public LiveStreamWssPayload2Data Payload;
}

[Serializable]
public class LiveStreamWssPayload2Data
{
    public string ReqId = "";
    public string SessionId = "";
    public string Command = "";
    public LiveStreamWssPayloadDataData Data;
}

[Serializable]
public class LiveStreamWssPayloadDataData
{
    public string Text;
    public bool Interrupt;
    public string Audio;
    public int Seq;
    public bool IsFinal;
}

[Serializable]
public class LiveStreamWssPingData
{
    public LiveStreamWssPayloadPingData payload;
}

[Serializable]
public class LiveStreamWssPayloadPingData
{
    public LiveStreamWssPayload2PingData Payload;
}

[Serializable]
public class LiveStreamWssPayload2PingData
{
    public string ReqId = "";
    public string SessionId = "";
    public string Command = "";
    public LiveStreamWssPayloadDataPingData Data;
}

[Serializable]
public class LiveStreamWssPayloadDataPingData
{
    public string Text = "";
}
