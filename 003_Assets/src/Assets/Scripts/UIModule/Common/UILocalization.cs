using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// 界面文本翻译: StreamingAssets/Localization/{language}.json, 没有的文本原样返回
/// </summary>
public static class UILocalization
{
    private static string language;
    private static Dictionary<string, string> texts = new Dictionary<string, string>();

    public static string GetLocalText(string key)
    {
        string lang = PlayerPrefs.GetString("language", "zh");
        if (lang != language)
        {
            language = lang;
            string file = Path.Combine(Application.streamingAssetsPath, "Localization", lang + ".json");
            texts = File.Exists(file) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
        }
        return texts.TryGetValue(key, out string text) ? text : key;
    }
}
