using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 服务器数据与已创建的单元对象
/// </summary>
public class ServerDataControll
{
    /// <summary>
    /// 单元 id => 已下载的视频 (本地路径)
    /// </summary>
    public Dictionary<string, VideoCacheData> VideoDataDic = new Dictionary<string, VideoCacheData>();

    /// <summary>
    /// 单元 id => 画布上创建的对象
    /// </summary>
    public Dictionary<string, CreatObjData> _allCreatObj = new Dictionary<string, CreatObjData>();

    public class VideoCacheData
    {
        public string url;
    }

    public class CreatObjData
    {
        public UnitData data;
        public GameObject newObj;
    }
}
