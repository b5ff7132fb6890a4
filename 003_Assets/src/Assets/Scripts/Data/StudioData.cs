using System;

/// <summary>
/// 接口返回
/// </summary>
[Serializable]
public class ResultData
{
    public int code;
    public string message = "";
}

[Serializable]
public class ResultData<T> : ResultData
{
    public T data;
}

/// <summary>
/// 直播间 (studio), status: 0 未生成 1 生成中 2 已完成 3 失败; studio_type: 1 视频(带字幕)
/// </summary>
[Serializable]
public class RoomData
{
    public string id = "";
    public string name = "";
    public string status = "0";
    public int studio_type;
    public int index;
}

/// <summary>
/// 场景 (页面)
/// </summary>
[Serializable]
public class SceneData
{
    public string id = "";
    public string studio_id = "";
    public string content = "";
    public string voice_duration = "0";
    public string bg_url = "";
    public UnitData[] units = new UnitData[0];
    public VoiceData[] voices = new VoiceData[0];
}

/// <summary>
/// 一句语音, 时间为毫秒, 从直播开始计
/// </summary>
[Serializable]
public class VoiceData
{
    public string id = "";
    public string page_id = "";
    public string content = "";
    public string url = "";
    public string store_path = "";
    public int start_time;
    public int end_time;
}

/// <summary>
/// 口型视频
/// </summary>
[Serializable]
public class LipVideoData
{
    public string page_id = "";
    public string final_output2 = "";
    public long size;
}

/// <summary>
/// PK 互动
/// </summary>
[Serializable]
public class WsPKData
{
    public string options = "";
    public string headimg = "";
    public string nickname = "";
}

/// <summary>
/// 推流状态, status 2 需重连
/// </summary>
[Serializable]
public class StreamStatusData
{
    public string status = "";
}
