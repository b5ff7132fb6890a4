using UnityEngine;

/// <summary>
/// 直播间页面: 引擎每帧调用, 驱动直播间状态机; 主界面 (直播间 websocket) 随页面一起启动
/// </summary>
public class RoomOwner : MonoBehaviour
{
    private void Awake()
    {
        MainContainer.Instance.RoomPage = gameObject;
    }

    private void Update()
    {
        RoomController.Instance.Update();
    }
}
