/*
 * Watches connection liveness for ConnectManager. Once the shared CountdownEvent is set, it sends
 * a heartbeat every 5 seconds and checks how long ago updateTime last ran; ReceiveThread calls
 * updateTime on each user.ping. If more than 10 seconds have passed, the loop stops and the
 * completion callback asks the manager to reLogin.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace FendaTo.Spider.netHub
{
    internal class HeartBeatThread
    {
        private CountdownEvent countdownEvent;
        private const string rootName = "[HeartBeatThread]";
        private static HeartBeatThread _instance;
        public ConnectManager connectManager;
        /// <summary>
        /// Starts at construction time, so the first check after connecting measures from when this
        /// worker was built.
        /// </summary>
        private DateTime curTime = DateTime.Now;
        #region 心跳
        public HeartBeatThread(ConnectManager connectManager)
        {

    
            this.connectManager = connectManager;
        }

        public void updateTime()
        {
            curTime = DateTime.Now;
        }



         public void setCountdown(CountdownEvent countdownEvent)
        {
            this.countdownEvent = countdownEvent;
        }


        private bool isStart = true;
        public void StartTask()
        {
            Task<string> task = Task.Run(() => { return SendTask(); });
            // Runs whenever SendTask returns. Only the lapse result triggers reLogin; a stop
            // through destroyThread returns an empty string and is just logged.
            task.GetAwaiter().OnCompleted(() => {

                FPLogger.WriteToConsole("HeartBeatThread 失败" +  task.Result);

                if (task.Result == "心跳中断")
                {
                    connectManager.reLogin();
                }
                return;
            });
        }

        public string SendTask()
        {
            string result = "";
            // Blocks until ConnectHelper connects, so no heartbeat is sent on an unopened socket.
            countdownEvent.Wait();
            FPLogger.WriteToConsole($"HeartBeatThread start");
            while (isStart)
            {

                SocketMessage heartBeat = SocketMessage.getHeartBeat();
                ConnectManager.Instance.sendHeartBeat(heartBeat);

                // Example: a last ping at t=0 and a check at t=11 gives diff 11, which is above
                // 10, so the loop ends with the lapse result.
                double diff = (DateTime.Now - curTime).TotalSeconds;
                if (diff > 10)
                {
                    isStart = false;
                    FPLogger.WriteToConsole("HeartBeatThread 失败");
                    result = "心跳中断";
                }
                else
                {
                    Thread.Sleep(5000);
                }

            }
            return result;
        }
        public void destroyThread()
        {
            // Takes effect at the next loop check, so a stop can wait up to the 5-second sleep.
            isStart = false;
        }
        #endregion




    }
}
