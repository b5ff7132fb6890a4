/// <summary>
/// 界面文本翻译: 没有附带翻译文件, 文本原样返回
/// </summary>
public static class UILocalization
{
    public static string GetLocalText(string key)
    {
        return key;
    }
}
