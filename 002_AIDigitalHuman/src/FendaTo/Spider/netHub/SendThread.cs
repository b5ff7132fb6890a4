namespace FendaTo.Spider.netHub
{
    using System;
    using System.Collections.Generic;
    using System.Net.WebSockets;
    using System.Threading;
    using System.Threading.Tasks;
    #nullable enable
    internal class SendThread
    {
        private ConnectHelper? connectHelper;
        private CountdownEvent? countdownEvent;
        private Queue<SendBuffer> sendQueue = new Queue<SendBuffer>();
        private bool isSendTaskRunning;
        private bool mRunning = true;
        private PackageMonitor? packageMonitor;

        public SendThread(ConnectHelper connectHelper, PackageMonitor packageMonitor)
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
            while(isSendTaskRunning)
            {
                SendBuffer?sendMes=null;
                if (sendQueue.Count>0&&ConnectManager.Instance.state == WebSocketState.Open)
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
                                await this.connectHelper?.socket.SendAsync(new ArraySegment<byte>(sendMes.message.toByteData()), sendMes.message.type, true, token);
                            }
                            catch (Exception e)
                            {
                                FPLogger.WriteToConsole("SendThread 发送消息失败", ConsoleColor.Red);
                            }              
                        }

                    }
                }
            }
        }
        public void destroyThread()
        {
            isSendTaskRunning = false;
            lock (sendQueue)
            {
                sendQueue.Clear();
            }
        }
        private void HandleError(Exception exception)
        {
        }
        private SendBuffer getNextTask()
        {
            return sendQueue.Dequeue();
        }

        public void handlerHeartBeat(SendBuffer? buffer)
        {
            CancellationToken token = new CancellationToken();
            if (ConnectManager.Instance.state == WebSocketState.Open)
            {
                if (buffer == null)
                {
                    return;
                }
                if (buffer.message!.action!.data == null)
                {
                    return;
                }
                try
                {
                    this.connectHelper?.socket.SendAsync(new ArraySegment<byte>(buffer.message.toByteData()), buffer.message.type, true, token);
                }
                catch (Exception e)
                {
                    FPLogger.WriteToConsole("SendThread 发送消息失败", ConsoleColor.Red);
                }
            }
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
