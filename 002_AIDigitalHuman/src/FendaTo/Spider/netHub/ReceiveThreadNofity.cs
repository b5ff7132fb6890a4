namespace FendaTo.Spider.netHub
{
    using Newtonsoft.Json;
    using System;
    using System.IO;
    using System.Net.WebSockets;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    #nullable enable

    internal class ReceiveThreadNofity
    {
        private static ReceiveThread? _instance;
        private ConnectHelperNofity? connectHelper;
        private PackageMonitorNofity? packageMonitor;
        private CountdownEvent? countdownEvent;

        public ReceiveThreadNofity(ConnectHelperNofity connectHelper, PackageMonitorNofity packageMonitor)
        {
            this.connectHelper = connectHelper;
            this.packageMonitor = packageMonitor;
        }

        public void StartTask()
        {
            Task.Run(ReceiveTask);
        }

        internal void setCountdown(CountdownEvent countdownEvent)
        {
            this.countdownEvent = countdownEvent;
        }

        private async void ReceiveTask()
        {
            FPLogger.WriteToConsole("ConnectHelper ReceiveThread start", ConsoleColor.White);
            countdownEvent!.Wait();
            FPLogger.WriteToConsole("ConnectHelper ReceiveThread started", ConsoleColor.White);
            CancellationToken token = new CancellationToken();
            var isClosed = false;
            var segment = new ArraySegment<byte>(new byte[8192]);
            MemoryStream ms = new MemoryStream();
            while (!isClosed)
            {
                if (ConnectManagerNofity.Instance!.state == WebSocketState.Open)
                {
                    try
                    {
                        WebSocketReceiveResult result = await connectHelper?.socket.ReceiveAsync(segment, token);
                        SocketMessage data = new SocketMessage();
                        data.data = result;
                        ms.Write(segment.Array, 0, result.Count);
                        if (result.EndOfMessage)
                        {
                            var buffer = ms.ToArray();
                            ms.SetLength(0);
                            switch (result.MessageType)
                            {
                                case WebSocketMessageType.Text:
                                    string mesData = Encoding.UTF8.GetString(buffer);
                                    FPLogger.WriteToConsole("ReceiveThread mesData:" + mesData, ConsoleColor.White);
                                    Newtonsoft.Json.Linq.JObject? dataObject = Newtonsoft.Json.Linq.JObject.Parse(mesData);
                                    if (dataObject == null)
                                    {
                                        return;
                                    }
                                    if (dataObject["action"].ToString() == "CloseSpider")
                                    {
                                        System.Environment.Exit(0);
                                    }
                                    break;
                                case WebSocketMessageType.Close:
                                    isClosed = true;
                                    break;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        FPLogger.WriteToConsole("ReceiveThread Exception:" + e.Message, ConsoleColor.Red);
                    }

                }
            }
        }
    }
}
