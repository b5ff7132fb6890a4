using System;

/// <summary>
/// 加载遮罩, 文本随 "UIBaseEvent" LoadingTextUpdate 更新
/// </summary>
public static class Loading
{
    public static bool Showing { get; private set; }
    public static string Text { get; private set; } = "";
    public static bool CancelButtonShown { get; private set; }
    private static Action onCancel;

    static Loading()
    {
        Singleton<EventManager>.Instance.Register("UIBaseEvent", param =>
        {
            if ((UIBaseEventType)param[0] == UIBaseEventType.LoadingTextUpdate)
            {
                Text = (string)param[1];
            }
            else if ((UIBaseEventType)param[0] == UIBaseEventType.LoadingBtnSH)
            {
                CancelButtonShown = (bool)param[1];
            }
        });
    }

    public static void Show(string text, Action cancel)
    {
        Showing = true;
        Text = UILocalization.GetLocalText(text);
        onCancel = cancel;
        CommonUtil.LogInfo("Loading " + Text);
    }

    public static void Close()
    {
        Showing = false;
    }

    /// <summary>
    /// 点击取消
    /// </summary>
    public static void Cancel()
    {
        Close();
        onCancel?.Invoke();
    }
}
