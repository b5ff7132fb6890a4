using System;

/// <summary>
/// 展示单元 (视频/图片/文字/数字人...), unit_type: 6 视频, 9 数字人
/// </summary>
[Serializable]
public class UnitData
{
    public string id = "";
    public string studio_id = "";
    public string studio_page_id = "";
    public string unit_type = "";
    public string localvideo_duration = "";
    public UnitAttr attr = new UnitAttr();

    // 客户端状态: 是否播放, 是否只切换推流源, 是否更新位置, 跳转时间
    public bool play = true;
    public int changeSource;
    public bool updatePos = true;
    public double seektime;
}

/// <summary>
/// 单元属性, 位置与大小为画布的比例
/// </summary>
[Serializable]
public class UnitAttr
{
    public string mat_id = "";
    // 0 无素材, 2 直播视频, 3 服务器视频
    public string mat_type = "";
    public string mat_url = "";
    public string x = "0";
    public string y = "0";
    public string width = "1";
    public string height = "1";
    public string rotate = "0";
    public string hierarchy = "0";
    public string silence = "0";
    public string volume = "10";
    public string transparency = "1";
    public string edge_feather = "0";
    public string duration = "";
    public string font = "";
    public bool lock_aspect_ratio;
}
