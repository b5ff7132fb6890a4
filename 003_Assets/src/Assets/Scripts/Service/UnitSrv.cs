using System.Collections.Generic;

/// <summary>
/// 展示单元数据
/// </summary>
public static class UnitSrv
{
    /// <summary>
    /// 场景 id => (单元 id => 单元)
    /// </summary>
    public static Dictionary<string, Dictionary<string, UnitData>> PageUnitList = new Dictionary<string, Dictionary<string, UnitData>>();

    /// <summary>
    /// 单元最近修改时间 (秒), 0 为无待截图的修改
    /// </summary>
    public static long LatestUpdate;

    /// <summary>
    /// 未提交到服务器的单元修改
    /// </summary>
    public static List<UnitData> UnitAttrChangeList = new List<UnitData>();

    public static void setPageUnits(string pageId, UnitData[] units)
    {
        var map = new Dictionary<string, UnitData>();
        foreach (UnitData unit in units)
        {
            map[unit.id] = unit;
        }
        PageUnitList[pageId] = map;
    }

    public static UnitData getUnit(string id)
    {
        foreach (var page in PageUnitList.Values)
        {
            if (page.TryGetValue(id, out UnitData unit))
            {
                return unit;
            }
        }
        return null;
    }
}
