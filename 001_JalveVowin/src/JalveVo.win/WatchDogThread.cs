using System;
using System.Threading;
using System.Threading.Tasks;
using FendaTo.win;

namespace FendaToWin
{
    /// <summary>
    /// 看门狗: 抓到的数据停止 (UpdateCurTime 超时未调用) 或代理用户事件出错时, 通过回调让窗口刷新页面恢复
    /// </summary>
    public class WatchDogThread
    {
        private readonly ProxyController.IProxyControllerCallback callback;
        private readonly TimeSpan timeout;
        private DateTime curTime = DateTime.Now;
        private DateTime lastRecover = DateTime.MinValue;
        private bool hasData;
        private bool isStart;

        public WatchDogThread(ProxyController.IProxyControllerCallback callback, int timeoutSeconds = 60)
        {
            this.callback = callback;
            this.timeout = TimeSpan.FromSeconds(timeoutSeconds);
        }

        /// <summary>
        /// 收到直播数据
        /// </summary>
        public void UpdateCurTime()
        {
            curTime = DateTime.Now;
            hasData = true;
        }

        /// <summary>
        /// 代理用户事件异常, 10 秒内只恢复一次
        /// </summary>
        public void handlerException()
        {
            FPLogger.WriteToConsole("WatchDogThread 代理异常", ConsoleColor.Red);
            if (DateTime.Now - lastRecover > TimeSpan.FromSeconds(10))
            {
                recover();
            }
        }

        public void StartTask()
        {
            isStart = true;
            Task.Run(() =>
            {
                while (isStart)
                {
                    if (hasData && DateTime.Now - curTime > timeout)
                    {
                        FPLogger.WriteToConsole("WatchDogThread 数据中断", ConsoleColor.Red);
                        recover();
                    }
                    Thread.Sleep(1000);
                }
            });
        }

        public void destroyThread()
        {
            isStart = false;
        }

        private void recover()
        {
            lastRecover = DateTime.Now;
            curTime = DateTime.Now;
            hasData = false;
            callback.RefreshData();
        }
    }
}
