using System.Collections.Generic;
using System.IO;
using Proyecto26;

/// <summary>
/// 素材下载: 已存在且大小一致的文件跳过, 其余下载到保存路径
/// </summary>
public class DownloaderWidget
{
    private class Item
    {
        public string name;
        public string url;
        public string savePath;
        public long size;
    }

    private readonly List<Item> items = new List<Item>();
    private int doneCount;

    public bool Started { get; private set; }
    public bool Finised { get; private set; }
    public bool Failed => FailUrls.Count > 0;
    public float Progress { get; private set; }
    public List<string> FailUrls { get; } = new List<string>();

    public void Init()
    {
        items.Clear();
        FailUrls.Clear();
        doneCount = 0;
        Started = false;
        Finised = false;
        Progress = 0;
    }

    public void SetDownload(string name, string url, string savePath, long size)
    {
        items.Add(new Item { name = name, url = url, savePath = savePath, size = size });
    }

    public void StartDownload()
    {
        Started = true;
        foreach (Item item in items)
        {
            if (File.Exists(item.savePath) && (item.size <= 0 || new FileInfo(item.savePath).Length == item.size))
            {
                doneCount++;
                continue;
            }
            Item current = item;
            RestClient.Get(new RequestHelper { Uri = current.url, Timeout = 60, Retries = 1 }).Then(response =>
            {
                Directory.CreateDirectory(Path.GetDirectoryName(current.savePath));
                File.WriteAllBytes(current.savePath, response.Data);
                doneCount++;
            }).Catch(err =>
            {
                CommonUtil.LogError("download " + current.url + ": " + err.Message);
                FailUrls.Add(current.url);
                doneCount++;
            });
        }
    }

    /// <summary>
    /// 每帧更新进度
    /// </summary>
    public void Update()
    {
        if (!Started)
        {
            return;
        }
        Progress = items.Count == 0 ? 100f : doneCount * 100f / items.Count;
        Finised = doneCount >= items.Count;
    }
}
