using System.Collections;
using UnityEngine;
using UnityEngine.UIElements;

/// <summary>
/// 主界面: 视图切换, 提示, 直播间 websocket (studio)
/// </summary>
public class MainContainer : MBSingleton<MainContainer>
{
    public readonly BestHttpWebSocket BestHttpWs = new BestHttpWebSocket();
    public readonly VisualElement RootView = new VisualElement();

    public GameObject RoomPage;
    public bool PopupShowing { get; set; }
    public string CurrentView { get; private set; } = "main";
    public string TipTitle { get; private set; } = "";

    private void Start()
    {
        var dialogue = new VisualElement { name = "DialogueWrap" };
        RootView.Add(dialogue);
        string token = PlayerPrefs.GetString("token");
        if (token != "")
        {
            string ws = CommonUtil.API_HOST.Replace("http://", "ws://").Replace("https://", "wss://");
            BestHttpWs.Init(ws + "/studio/ws?studio_id=" + PlayerPrefs.GetString("studio_id") + "&token=" + token);
        }
    }

    public void viewSwitch(string view)
    {
        CommonUtil.LogInfo("MainContainer viewSwitch: " + view);
        CurrentView = view;
        // 切换到的都是直播间以外的页面: 直播间页面停止
        if (RoomPage)
        {
            RoomPage.SetActive(false);
        }
    }

    public void liveCreateTipToggle(bool show, string title, string key)
    {
        TipTitle = show ? UILocalization.GetLocalText(title) : "";
        CommonUtil.LogInfo($"MainContainer tip {key}: {TipTitle}");
    }

    /// <summary>
    /// 单元修改后截图作为直播间封面 (没有屏幕时上报修改时间)
    /// </summary>
    private IEnumerator ScreenCapture()
    {
        HttpSrv.Post("/internal/studio/cover", new System.Collections.Generic.Dictionary<string, string>
        {
            { "studio_id", PlayerPrefs.GetString("studio_id") }
        }, response => CommonUtil.LogInfo("ScreenCapture: " + response.Text));
        yield break;
    }
}
