using System.Collections.Generic;
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>
/// 画布管理: 按单元类型在 Front_Canvas/BackGround/PlayGameParent 下创建展示单元
/// </summary>
public class UICanvasManagerInit : MBSingleton<UICanvasManagerInit>
{
    /// <summary>
    /// 1 横屏, 其它为竖屏
    /// </summary>
    public int ScreenMode = 1;

    /// <summary>
    /// 测试用字体
    /// </summary>
    public List<Font> TestFonts = new List<Font>();

    /// <summary>
    /// 创建单元 (已存在则通知更新)
    /// </summary>
    public void LoadModuleData(UnitData unit)
    {
        var created = Singleton<ServerDataControll>.Instance._allCreatObj;
        if (created.TryGetValue(unit.id, out var exist) && exist.newObj)
        {
            exist.data = unit;
            Singleton<EventManager>.Instance.Send(unit.unit_type + "-InputUpdateHome", unit);
            return;
        }

        Transform parent = GameObject.Find("Front_Canvas/BackGround/PlayGameParent").transform;
        GameObject obj = new GameObject(unit.id);
        obj.transform.SetParent(parent);
        UIControllBase controll = null;
        switch (unit.unit_type)
        {
            case "6":
                BuildVideoScale2(obj);
                controll = obj.AddComponent<VideoScale2>();
                break;
            case "1000":
                BuildVideoWebm(obj);
                controll = obj.AddComponent<VideoWebm>();
                break;
            case "9":
                obj.AddComponent<AiHuman>();
                break;
        }
        created[unit.id] = new ServerDataControll.CreatObjData { data = unit, newObj = obj };
        controll?.Init(unit, this);
    }

    // 视频单元的节点: Mask/VideoBack/MediaPlayer
    private static void BuildVideoScale2(GameObject obj)
    {
        GameObject mask = Child(obj, "Mask");
        mask.AddComponent<RectMask2D>();
        GameObject back = Child(mask, "VideoBack");
        back.AddComponent<DisplayUGUI>();
        back.AddComponent<CanvasGroup>().alpha = 0;
        Child(back, "MediaPlayer").AddComponent<MediaPlayer>();
    }

    // webm 视频单元的节点: VideoBack, VideoPlayer, VideoImg
    private static void BuildVideoWebm(GameObject obj)
    {
        Child(obj, "VideoBack").AddComponent<Image>();
        GameObject player = Child(obj, "VideoPlayer");
        player.AddComponent<AudioSource>();
        player.AddComponent<VideoPlayer>();
        Child(obj, "VideoImg").AddComponent<RawImage>();
    }

    private static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        return child;
    }
}
