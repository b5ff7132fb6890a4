using System;

/// <summary>
/// 提示对话框 (当前显示的一个)
/// </summary>
public static class Toast
{
    public static string Title { get; private set; }
    public static string Desc { get; private set; }
    public static bool Showing { get; private set; }
    private static Action onOk;
    private static Action onCancel;

    public static void ShowDialog(string title, string desc, bool showCancel = true, Action ok = null, Action cancel = null)
    {
        Title = UILocalization.GetLocalText(title);
        Desc = desc;
        Showing = true;
        onOk = ok;
        onCancel = showCancel ? cancel : null;
        CommonUtil.LogInfo($"Toast [{Title}] {Desc}");
    }

    /// <summary>
    /// 点击确定
    /// </summary>
    public static void Confirm()
    {
        Showing = false;
        onOk?.Invoke();
    }

    /// <summary>
    /// 点击取消
    /// </summary>
    public static void Cancel()
    {
        Showing = false;
        onCancel?.Invoke();
    }
}
