/*
 * Reads the main WebSocket for ConnectManager and dispatches each complete text message. Once the
 * shared CountdownEvent is set, it loops while isClosed is false, receiving only when the
 * manager's state is Open. Fragments are reassembled in a MemoryStream and the payload is parsed
 * as JSON. Pings refresh HeartBeatThread, and two message kinds get an immediate reply through
 * ConnectManager.send. The other recognised messages are matched to pending SendBuffers by action
 * in PackageMonitor and answered through their response callbacks with a "success" entry. A Close
 * frame or WebSocketException ends the loop; other exceptions are logged and reading continues.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using System.Threading;
using System.IO;
using System.Net.WebSockets;
using System.Threading.Tasks;
using System.Text;
using System.Runtime.CompilerServices;

namespace FendaTo.Spider.netHub
{

    internal class ReceiveThread
    {
        private static ReceiveThread _instance;
        private ConnectHelper connectHelper;
        private PackageMonitor packageMonitor;
        private CountdownEvent countdownEvent;
        private HeartBeatThread heartBeatThread;
        /// <summary>
        /// Set by a Close frame, a WebSocketException or destroyThread. Once it is true this worker
        /// is finished, and only the ReceiveThread built by the next login reads again.
        /// </summary>
        private bool isClosed;
        public ReceiveThread(ConnectHelper connectHelper, PackageMonitor packageMonitor, HeartBeatThread heartBeatThread)
        {
            this.connectHelper = connectHelper;
            this.packageMonitor = packageMonitor;
            this.heartBeatThread = heartBeatThread;

        }

        public void StartTask()
        {
         // Returns at once; the task itself blocks on the CountdownEvent until ConnectHelper
         // connects.
         Task.Run(ReceiveTask);

        }


        /// <summary>
        /// Must be called before StartTask, because ReceiveTask waits on this event as its first
        /// blocking step.
        /// </summary>
        internal void setCountdown(CountdownEvent countdownEvent)
        {
            this.countdownEvent = countdownEvent;
        }

        private async void ReceiveTask()
        {
            FPLogger.WriteToConsole($"ConnectHelper ReceiveThread start");
            countdownEvent.Wait();
            FPLogger.WriteToConsole($"ConnectHelper ReceiveThread started");
            // One 8192-byte buffer is reused for every receive, and each chunk is copied into ms
            // before the next call overwrites it.
            var segment = new ArraySegment<byte>(new byte[8192]);
            var ms = new MemoryStream();

            // While state is not Open the loop just re-checks, so reading resumes as soon as
            // ConnectHelper sets Open again.
            while (!isClosed)
            {
                if (ConnectManager.Instance.state == WebSocketState.Open)
                {
                    try
                    {
                        // connectHelper.socket is read on every call, so the socket the helper
                        // currently holds is the one used.
                        WebSocketReceiveResult webSocketReceiveResult = await connectHelper.socket.ReceiveAsync(segment, CancellationToken.None);
                        SocketMessage socketMessage = new SocketMessage();
                        socketMessage.data = webSocketReceiveResult;
                        ms.Write(segment.Array, 0, webSocketReceiveResult.Count);

                        // A message larger than the segment arrives in several chunks. For
                        // example, 20000 bytes could come as 8192 + 8192 + 3616, and only the last
                        // chunk has EndOfMessage, so dispatch waits for it.
                        if (!webSocketReceiveResult.EndOfMessage)
                        {
                            continue;
                        }
                        byte[] payload = ms.ToArray();
                        // Setting the length to zero empties the stream for the next message while
                        // keeping its capacity.
                        ms.SetLength(0);
                        switch (webSocketReceiveResult.MessageType)
                        {
                            case WebSocketMessageType.Text:
                                
                                string mes = System.Text.Encoding.UTF8.GetString(payload);
                                // Parse throws on text that is not a JSON object; the general
                                // handler below logs that and the loop continues.
                                JObject message = JObject.Parse(mes);

                             

                                if (message == null)
                                {
                                    // This return ends ReceiveTask entirely, not just this
                                    // message.
                                    return;
                                }

                                string cmd = message["cmd"]?.ToString();
                                // user.ping replies drive liveness. Refreshing the timestamp keeps
                                // HeartBeatThread's 10-second check from triggering reLogin.
                                if (cmd == "user.ping")
                                {
                                    //连接成功不处理
                                    heartBeatThread.updateTime();
                                    break;
                                }
                                

                                string method = message["method"]?.ToString();

                                // For spiderRelation, only a system.success cmd is answered, with
                                // the code-1000 command. Other cmds pass the later method checks
                                // without matching and end at the outer break.
                                if (method == "spiderRelation")
                                {
                                   
                                    //关系建立消
                                    if (cmd == "system.success")
                                    {
                                        //发送1000cmd
                                        ConnectManager.Instance.send(SocketMessage.getCode1000Cmd());
                                        break;
                                    }

                                }


                                // noticeSpider pushes are handled only when interact_type is "99",
                                // and are then routed by data.code. Any other type or code reaches
                                // the final break with no callback.
                                if (method == "noticeSpider")
                                {
                                    JToken data = message["data"];
                                    if (data == null)
                                    {
                                        break;
                                    }

                                    string interact_type = data["interact_type"]?.ToString();
                                    if (interact_type == "99")
                                    {
                                        string code = data["code"]?.ToString();

                                        if (code == "20001")
                                        {
                                            // preReceiveAction leaves the buffer registered, so
                                            // the same listener answers every later push of this
                                            // kind. close_date, which may be null, is passed under
                                            // "success".
                                            SendBuffer buffer0 = packageMonitor.preReceiveAction(interact_type);
                                            if (buffer0 == null)
                                            {
                                                break;
                                            }

                                            string close_date = data["close_date"]?.ToString();
                                            Dictionary<string, string> message0 = new Dictionary<string, string>();
                                            message0.Add("success", close_date);
                                            buffer0.response.Invoke(message0);
                                            break;
                                        }

                                        if (code == "20002")
                                        {
                                            // Unlike the code above, a missing listener here is
                                            // logged with the raw message before skipping. A push
                                            // without data.id is dropped without a log.
                                            SendBuffer buffer = packageMonitor.preReceiveAction(interact_type);
                                            if (buffer == null)
                                            {
                                                FPLogger.WriteToConsole("收到了新的消息20002 " + mes, ConsoleColor.Red);

                                                break;
                                            }
                                            string id = data["id"]?.ToString();
                                            if (id == null)
                                            {
                                                break;
                                            }
                                            FPLogger.WriteToConsole("收到了新的消息20002 " + mes, ConsoleColor.Red);

                                            Dictionary<string, string> message0 = new Dictionary<string, string>();
                                            message0.Add("success", id);
                                            buffer.response.Invoke(message0);
                                            break;
                                        }
                                    }
                                    break;
                                }

                                // sendResponse messages are logged in full and dispatched on
                                // data.interact_type.
                                if (method == "sendResponse")
                                {


                                    if (message["data"] == null)
                                    {
                                        break;
                                    }
                                    FPLogger.WriteToConsole("websocket " + mes, ConsoleColor.Red);
                                    string interact_type = message["data"]["interact_type"]?.ToString();
                                    //数字人 接受到 “上线” 指令
                                    if (interact_type == "0")
                                    {
                                        // Answers interact_type "0" straight away with the OK
                                        // command, without consulting PackageMonitor.
                                        ConnectManager.Instance.send(SocketMessage.getOKCmd());
                                        break;
                                    }

                                    //消息同步信息
                                    if (interact_type == "50")
                                    {
                                        // Found by action and left registered, so every later push
                                        // of this type reaches the same callback.
                                        SendBuffer buffer = packageMonitor.preReceiveAction(interact_type);
                                        if (buffer == null)
                                        {
                                            //不存在监听
                                            break;
                                        }
                                        // content is read without a null check, so a push missing
                                        // it throws NullReferenceException, which the general
                                        // catch logs.
                                        string content = message["data"]["content"].ToString();
                                        
                                        Dictionary<string, string> map = new Dictionary<string, string>();

                                        // uuid is optional. It is added only when present, and a
                                        // failure reading it is swallowed so content is still
                                        // delivered.
                                        try
                                        {
                                            JToken temp = message["data"]["uuid"];
                                            if (temp != null)
                                            {
                                                string uuid = temp.ToString();
                                                map.Add("uuid", uuid);
                                            }

                                        }
                                        catch (Exception)
                                        {

                                        }

                                        // Example: a push with content "hi" and uuid "u1" gives
                                        // the callback {uuid: u1, success: hi}.
                                        map.Add("success",content);

                                        buffer.response.Invoke(map);
                                        break;
                                    }

                                    if (interact_type == "45")
                                    {
                                        if (packageMonitor == null)
                                        {
                                            // This return stops the whole receive loop.
                                            // packageMonitor is set in the constructor, so it is
                                            // null only if null was passed in.
                                            return;
                                        }

                                        SendBuffer buffer = packageMonitor.preReceiveAction(interact_type);

                                        if (buffer == null)
                                        {
                                            break;
                                        }

                                        // Also unchecked: a missing content throws and is logged
                                        // by the general catch, and the callback is not called.
                                        string content = message["data"]["content"].ToString();
                                        FPLogger.WriteToConsole("ReceiveThread content:" + content, ConsoleColor.White);
                                        Dictionary<string, string> map = new Dictionary<string, string>();

                                        try
                                        {
                                            JToken temp = message["data"]["uuid"];
                                            if (temp != null)
                                            {
                                                string uuid = temp.ToString();
                                                map.Add("uuid", uuid);
                                            }

                                        }
                                        catch (Exception)
                                        {

                                        }

                                        map.Add("success", content);
                                        
                                        // Callback exceptions are not isolated; they land in the
                                        // general catch below and the loop carries on.
                                        buffer.response.Invoke(map);
                                        break;
                                    }

                                }
                                break;
                            // Binary frames are dropped after reassembly.
                            case WebSocketMessageType.Binary:
                                break;
                            case WebSocketMessageType.Close:
                                // After a Close frame no more pings are read, so HeartBeatThread
                                // sees no update within 10 seconds and calls reLogin.
                                isClosed = true;
                                break;
                        }

                    }
                    catch (WebSocketException e)
                    {
                        // A socket-level failure ends this worker for good. Recovery relies on
                        // HeartBeatThread noticing the missing pings and calling reLogin, which
                        // builds a new ReceiveThread.
                        isClosed = true;
                        FPLogger.WriteToConsole("ReceiveThread Exception:"+e.ToString(), ConsoleColor.Red);


                    }

                    catch (Exception e)
                    {
                        // Anything else, such as bad JSON or a throwing callback, is logged and
                        // the loop keeps reading.
                        FPLogger.WriteToConsole("ReceiveThread Exception:" + e.ToString(), ConsoleColor.Red);
                    }
                }
            }
        }



        public void destroyThread()
        {
            // Only sets the flag. A ReceiveAsync already waiting keeps waiting until a frame
            // arrives or the socket fails.
            isClosed = true;
        }
    }
}
