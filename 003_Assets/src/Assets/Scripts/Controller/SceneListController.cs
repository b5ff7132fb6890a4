using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 场景列表: 当前场景与数字人单元; 选中的场景在下一帧创建其单元
/// </summary>
public class SceneListController
{
    private static SceneListController instance;
    public static SceneListController Instance => instance ??= new SceneListController();

    private string pendingSceneId;

    public bool IsInit { get; private set; }
    public List<SceneData> LiveSceneList = new List<SceneData>();
    public string CurSceneId { get; private set; } = "";
    public string AihumanId = "";
    public UnitData aihumanUnit = new UnitData();

    public void setScenes(SceneData[] scenes)
    {
        LiveSceneList = scenes.ToList();
        IsInit = true;
    }

    public void selectFirstScene()
    {
        if (LiveSceneList.Count > 0)
        {
            selectScene(LiveSceneList[0].id);
        }
    }

    public void selectScene(string sceneId)
    {
        pendingSceneId = sceneId;
    }

    public void Update()
    {
        if (pendingSceneId == null)
        {
            return;
        }
        CurSceneId = pendingSceneId;
        pendingSceneId = null;
        AihumanId = "";
        aihumanUnit = new UnitData();
        if (!UnitSrv.PageUnitList.TryGetValue(CurSceneId, out var units))
        {
            return;
        }
        foreach (UnitData unit in units.Values)
        {
            if (unit.unit_type == "9")
            {
                AihumanId = unit.id;
                aihumanUnit = unit;
            }
            UICanvasManagerInit.Instance.LoadModuleData(unit);
        }
        CommonUtil.LogInfo("SceneListController scene: " + CurSceneId + " aihuman:" + AihumanId);
    }
}

/// <summary>
/// 场景背景图: 切换场景后下载并缓存背景图
/// </summary>
public class ImgBgListController
{
    private static ImgBgListController instance;
    public static ImgBgListController Instance => instance ??= new ImgBgListController();

    private string pendingUrl;
    public string CurrentBgPath { get; private set; } = "";

    public void setBackground(string url)
    {
        pendingUrl = url;
    }

    public void Update()
    {
        if (string.IsNullOrEmpty(pendingUrl))
        {
            return;
        }
        string url = pendingUrl;
        pendingUrl = null;
        string path = Application.persistentDataPath + "/materialcache/" + PlayerPrefs.GetString("studio_id") + "/" + System.IO.Path.GetFileName(new System.Uri(url).AbsolutePath);
        var downloader = new DownloaderWidget();
        downloader.SetDownload("bg", url, path, 0);
        downloader.StartDownload();
        CurrentBgPath = path;
    }
}

/// <summary>
/// 贴纸: 当前场景的贴纸单元按帧计时
/// </summary>
public class StickerController
{
    private static StickerController instance;
    public static StickerController Instance => instance ??= new StickerController();

    public float StickerTime { get; private set; }

    public void resetStickers()
    {
        StickerTime = 0;
    }

    public void Update()
    {
        StickerTime += Time.deltaTime;
    }
}
