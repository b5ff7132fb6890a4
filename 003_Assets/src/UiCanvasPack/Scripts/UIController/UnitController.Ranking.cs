using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 排行榜一项
/// </summary>
[System.Serializable]
public class RankData
{
    public string nickname = "";
    public string headimg = "";
    public int score;
}

public partial class UnitController
{
    public List<RankData> RankList { get; private set; } = new List<RankData>();

    /// <summary>
    /// 正在显示的视频时长
    /// </summary>
    public string ShownVideoDuration { get; private set; } = "";

    /// <summary>
    /// 读取排行榜 (type: normal)
    /// </summary>
    public void getRankList(UnitData unit, string type)
    {
        curRankingData = unit;
        HttpSrv.Get("/internal/studio/rankList", new Dictionary<string, string>
        {
            { "studio_id", PlayerPrefs.GetString("studio_id") }, { "type", type }
        }, response =>
        {
            ResultData<RankData[]> result = JsonUtility.FromJson<ResultData<RankData[]>>(response.Text);
            if (result.code != 0 || result.data == null)
            {
                return;
            }
            preRankingCnt = curRankingCnt;
            curRankingCnt = result.data.Length;
            curRankingI = 0;
            RankList = new List<RankData>(result.data);
        });
    }

    public void showVideoDruation(string duration)
    {
        ShownVideoDuration = duration;
        CommonUtil.LogInfo("UnitController video duration: " + duration);
    }

    /// <summary>
    /// 记下直播视频的本地时长
    /// </summary>
    public void addVideoLocalDurationList(string id, string duration)
    {
        if (!localVideoInfoList.Exists(item => item.id == id))
        {
            localVideoInfoList.Add(new UnitData { id = id, localvideo_duration = duration });
        }
    }
}
