// 003 脚本的示例宿主: 只做引擎的那部分 (代替 Unity 播放器).
// 创建脚本查找的场景对象, 由引擎循环发送 Awake/Start/Update, 运行给定的帧数.
//   AssetsExample <帧数> <服务器地址> [--data 持久化目录] [--dt 秒] [--pref key=value]... [--unit unit.json]... [--font 字体名]...
// 有 --unit 时在画布上创建单元 (不进入直播间); 否则创建直播间页面 (RoomOwner, 每帧调用 RoomController.Instance.Update()),
// --view page@帧 为用户的页面切换, --start 帧 为用户在主页面开播.
using System;
using System.Collections.Generic;
using System.IO;
using RenderHeads.Media.AVProVideo;
using UnityEngine;

class Program
{
    static void Main(string[] args)
    {
        int frames = int.Parse(args[0]);
        CommonUtil.API_HOST = args[1];
        var units = new List<UnitData>();
        var fonts = new List<string>();
        var views = new Dictionary<int, string>();
        int start = -1;
        for (int i = 2; i + 1 < args.Length; i += 2)
        {
            string value = args[i + 1];
            switch (args[i])
            {
                case "--data":
                    Application.persistentDataPath = value;
                    break;
                case "--dt":
                    Time.deltaTime = float.Parse(value);
                    break;
                case "--pref":
                    string[] kv = value.Split('=', 2);
                    if (int.TryParse(kv[1], out int n)) PlayerPrefs.SetInt(kv[0], n); else PlayerPrefs.SetString(kv[0], kv[1]);
                    break;
                case "--unit":
                    units.Add(JsonUtility.FromJson<UnitData>(File.ReadAllText(value)));
                    break;
                case "--view":
                    string[] at = value.Split('@');
                    views[int.Parse(at[1])] = at[0];
                    break;
                case "--start":
                    start = int.Parse(value);
                    break;
                case "--font":
                    fonts.Add(value);
                    break;
            }
        }

        foreach (string font in fonts)
        {
            Font loaded = UnitController.Instance.loadFont(font, 24);
            Console.WriteLine($"font {font}: replaceMissingFont={UnitController.Instance.replaceMissingFont(font)} loadFont={loaded?.name ?? "null"}");
        }

        // 脚本查找的场景对象
        var canvas = new GameObject("Front_Canvas");
        var background = new GameObject("BackGround");
        background.transform.SetParent(canvas.transform);
        new GameObject("PlayGameParent").transform.SetParent(background.transform);
        new GameObject("HiddenParent").transform.SetParent(canvas.transform);

        if (units.Count > 0)
        {
            units.ForEach(UICanvasManagerInit.Instance.LoadModuleData);
        }
        else if (fonts.Count == 0)
        {
            new GameObject("Room").AddComponent<RoomOwner>();
        }

        for (int frame = 1; frame <= frames; frame++)
        {
            if (views.TryGetValue(frame, out string view))
            {
                RoomController.Instance.ViewSwitch(view);
            }
            if (frame == start)
            {
                RoomController.Instance.UserStartLive();
            }
            EngineLoop.Tick();
            if (units.Count > 0 && (frame == 1 || frame == frames))
            {
                foreach (UnitData unit in units) PrintUnit(frame, unit.id);
            }
            System.Threading.Thread.Sleep((int)(Time.deltaTime * 1000));
        }
        if (units.Count == 0 && fonts.Count == 0)
        {
            Console.WriteLine($"frame {frames}: page {RoomController.Instance.PageStatus}");
        }
    }

    static void PrintUnit(int frame, string id)
    {
        GameObject obj = Singleton<ServerDataControll>.Instance._allCreatObj[id].newObj;
        var rect = obj.GetComponent<RectTransform>();
        Transform player = obj.transform.Find("Mask/VideoBack/MediaPlayer");
        MediaPlayer mp = player?.gameObject.GetComponent<MediaPlayer>();
        string media = mp == null ? "" : $" media={mp.MediaPath?.Path} playing={mp.Control?.IsPlaying()} muted={mp.AudioMuted} volume={mp.AudioVolume} duration={mp.Info?.GetDuration()}";
        Console.WriteLine($"frame {frame} unit {id}: size={rect.sizeDelta} pos={rect.anchoredPosition} rot={rect.rotation} sibling={rect.GetSiblingIndex()}{media} shownDuration={UnitController.Instance.ShownVideoDuration}");
    }
}
