namespace FendaTo.Spider.netHub
{
    using System;
    using System.Collections.Generic;
    using System.Net.WebSockets;
    using System.Threading;
    using System.Threading.Tasks;
    #nullable enable
    internal class SendThreadNofity
    {
        private ConnectHelperNofity? connectHelper;
        private CountdownEvent? countdownEvent;
        private Queue<SendBuffer> sendQueue = new Queue<SendBuffer>();
        private bool isSendTaskRunning;
        private bool mRunning = true;
        private PackageMonitorNofity? packageMonitor;

        public SendThreadNofity(ConnectHelperNofity connectHelper, PackageMonitorNofity packageMonitor)
        {
            this.connectHelper = connectHelper;
            this.packageMonitor = packageMonitor;
        }

        public void StartTask()
        {
            Task.Run(SendTask);
        }

        private async void SendTask()
        {
            CancellationToken token = new CancellationToken();
            countdownEvent!.Wait();
            isSendTaskRunning = true;
            while (isSendTaskRunning)
            {
                SendBuffer? sendMes = null;
                if (sendQueue.Count > 0 && ConnectManagerNofity.Instance.state == WebSocketState.Open)
                {
                    lock (sendQueue)
                    {
                        sendQueue.TryDequeue(out sendMes);
                    }
                    if (sendMes != null)
                    {
                        if (sendMes.response != null)
                        {
                            packageMonitor!.preSend(sendMes);
                        }

                        if (sendMes.message!.action!.data != null)
                        {
                            try
                            {
                                await this.connectHelper?.socket.SendAsync(new ArraySegment<byte>(sendMes.message.toByteDataNofity()), sendMes.message.type, true, token);
                            }
                            catch (Exception e)
                            {
                                FPLogger.WriteToConsole("SendThreadNofity 发送消息失败", ConsoleColor.Red);
                            }
                        }

                    }
                }
            }
        }
        private void HandleError(Exception exception)
        {
        }
        private SendBuffer getNextTask()
        {
            return sendQueue.Dequeue();
        }

        internal void pushTask(SendBuffer task)
        {
            lock (sendQueue)
            {
                sendQueue.Enqueue(task);
            }
        }

        internal void setCountdown(CountdownEvent countdownEvent)
        {
            this.countdownEvent = countdownEvent;
        }
    }
}
