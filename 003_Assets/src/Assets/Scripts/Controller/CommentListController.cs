using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 一条直播间评论 (由抓取端经服务器转来)
/// </summary>
[Serializable]
public class CommentData
{
    public string cacheId = "";
    public string nickname = "";
    public string content = "";
    public string msg_type = "chat";
}

/// <summary>
/// 评论列表: 展示的评论, 以及等待文本驱动播报的评论
/// </summary>
public class CommentListController
{
    private static CommentListController instance;
    public static CommentListController Instance => instance ??= new CommentListController();

    private readonly Queue<CommentData> textDrive = new Queue<CommentData>();
    public readonly List<CommentData> ShownComments = new List<CommentData>();
    public readonly List<CommentData> NewComments = new List<CommentData>();

    public int TotalComment_TextDrive => textDrive.Count;

    public void AddComment(CommentData comment)
    {
        NewComments.Add(comment);
        if (comment.msg_type == "chat" && RealtimeController.Instance.TextDrive)
        {
            textDrive.Enqueue(comment);
        }
    }

    public CommentData PopComment_TextDrive()
    {
        return textDrive.Dequeue();
    }

    /// <summary>
    /// 评论的播放状态: del 播放完成后移出列表
    /// </summary>
    public void iPlayEleLoadingSR(string action, string cacheId)
    {
        if (action == "del")
        {
            ShownComments.RemoveAll(c => c.cacheId == cacheId);
        }
    }

    /// <summary>
    /// 新评论进入展示列表
    /// </summary>
    public List<CommentData> TakeNewComments()
    {
        var list = NewComments.ToList();
        NewComments.Clear();
        ShownComments.AddRange(list);
        return list;
    }
}
