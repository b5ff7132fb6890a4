/*
 * Coordinates one connection session. It stores the address, room, token and version, then wires
 * the ConnectHelper and PackageMonitor singletons to fresh SendThread, ReceiveThread and
 * HeartBeatThread workers. All four get the same CountdownEvent, so the receive and heartbeat
 * workers block until the socket connects. StartInit and login run the same wiring, except that
 * login returns early when state is already Open. reLogin tears the session down with release and
 * rebuilds it with login. The send overloads wrap a SocketMessage in a SendBuffer and queue it on
 * the current SendThread; heartbeats go through a separate handler.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Threading;
using System.Collections.Generic;
using System.Net.WebSockets;

namespace FendaTo.Spider.netHub
{
    public class ConnectManager
    {

        #region Fields
        /// <summary>
        /// Read by ConnectHelper when it builds the connect Uri, so it must be set before the
        /// helper starts.
        /// </summary>
        public String Address;
        public String roomID;
        public String token;
        public String version;
        /// <summary>
        /// ConnectHelper writes Open after connecting and release writes Closed. ReceiveThread
        /// reads from the socket only while this is Open, and login does nothing while it is Open.
        /// </summary>
        public WebSocketState state = WebSocketState.Closed;


        private PackageMonitor packageMonitor;
       private HeartBeatThread heartBeatThread;

        private   SendThread sendThread;
        private   ReceiveThread receiveThread;

        private CountdownEvent countdownEvent;

       private ConnectHelper connectHelper;
        #endregion

        #region Properties
   

        private static ConnectManager _instance;

        public static ConnectManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    CreateInstance();
                }
                return _instance;
            }
        }

        public static void CreateInstance()
        {
            if (_instance == null)
            {
                _instance = new ConnectManager();
            }
        }
        #endregion


        public void StartInit(string socketUrl,  string roomID,  string token, string version)
        {
            this.roomID = roomID;
            this.token = token;
            this.version = version;
            this.Address = socketUrl;
            // Reset to Closed so ReceiveThread idles until ConnectHelper reports the new
            // connection.
            state = WebSocketState.Closed;

            packageMonitor = PackageMonitor.Instance;
            connectHelper = ConnectHelper.Instance;

            // Workers are rebuilt on every call, while the monitor and helper are singletons that
            // carry over between sessions.
            heartBeatThread = new HeartBeatThread(this);
            sendThread = new SendThread(connectHelper, packageMonitor);

            receiveThread = new ReceiveThread(connectHelper, packageMonitor, heartBeatThread);

            // A count of 1 means ConnectHelper's single Signal after a successful connect releases
            // every worker waiting on the event.
            countdownEvent = new CountdownEvent(1);

            // Each collaborator needs the event before its task starts: ConnectHelper signals it,
            // and the receive and heartbeat tasks call Wait on it first thing.
            connectHelper.setCountdown(countdownEvent);
            heartBeatThread.setCountdown(countdownEvent);
            sendThread.setCountdown(countdownEvent);
            receiveThread.setCountdown(countdownEvent);


            // Start returns at once and the connect happens on a background task, so the workers
            // start while the connection is still being made.
            connectHelper.Start();
            sendThread.StartTask();
            receiveThread.StartTask();
            heartBeatThread.StartTask();

        }




        /// <summary>
        /// HeartBeatThread calls this when pings lapse. release sets state to Closed first, which
        /// lets login pass its Open check and rebuild everything.
        /// </summary>
        public void reLogin()
        {
            FPLogger.WriteToConsole("reLogin socket ", ConsoleColor.Red);
            release();
            login();
        }


        public void login()
        {
            FPLogger.WriteToConsole("login socket ", ConsoleColor.Red);
            // Prevents a second session from being built while one is connected.
            if (state == WebSocketState.Open)
            { 
                FPLogger.WriteToConsole("login is executing,return.....", ConsoleColor.Red);
                return;
            }
             packageMonitor = PackageMonitor.Instance;
            connectHelper = ConnectHelper.Instance;

            // Reuses the Address, roomID, token and version stored by StartInit; login does not
            // set them.
            heartBeatThread = new HeartBeatThread(this);
            sendThread = new SendThread(connectHelper, packageMonitor);

            receiveThread = new ReceiveThread(connectHelper, packageMonitor, heartBeatThread);

            countdownEvent = new CountdownEvent(1);

            connectHelper.setCountdown(countdownEvent);
            heartBeatThread.setCountdown(countdownEvent);
            sendThread.setCountdown(countdownEvent);
            receiveThread.setCountdown(countdownEvent);


            connectHelper.Start();
            sendThread.StartTask();
            receiveThread.StartTask();
            heartBeatThread.StartTask();
        }

        public void destroy()
        {
            release();
        }

        /// <summary>
        /// Each worker is null-checked because release can run before any have been created, such
        /// as a destroy on a fresh instance.
        /// </summary>
        void release()
        {
            state = WebSocketState.Closed;

            if(connectHelper != null)
                connectHelper.destroyThread();

            if(sendThread!= null)
                 sendThread.destroyThread();

          if(receiveThread != null)
             receiveThread.destroyThread();

            if(heartBeatThread != null)
                heartBeatThread.destroyThread();
        }


        /// <summary>
        /// 发送回包任务
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="response"></param>
        public void send(SocketMessage msg, Action<Dictionary<string, string>> response)
        {
            // ReceiveThread calls this callback with a "success" entry when it finds the buffer
            // through PackageMonitor. The monitor's timeout scan calls it with a "timeout" entry
            // instead.
            SendBuffer buffer = wrapMessage(msg, response);
            sendThread.pushTask(buffer);
        }


        /// <summary>
        /// 发送心跳
        /// </summary>
        /// <param name="msg"></param>
        public void sendHeartBeat(SocketMessage msg)
        {
            SendBuffer buffer = wrapMessage(msg);
            // Goes through handlerHeartBeat rather than pushTask.
            sendThread.handlerHeartBeat(buffer);
        }

        /// <summary>
        /// 发送消息
        /// </summary>
        /// <param name="msg"></param>
        public void send(SocketMessage msg)
        {
            SendBuffer buffer = wrapMessage(msg);
            sendThread.pushTask(buffer);

        }

        /// <summary>（循环发送）
        /// 发送消息
        /// </summary>
        /// <param name="msg"></param>
        public void send(SocketMessage msg,bool isInterval)
        {
            SendBuffer buffer = wrapMessage(msg);
             // Sets only isInterval beyond what the one-argument send does.
             buffer.isInterval = isInterval;
            sendThread.pushTask(buffer);
        }


        /// <summary>
        /// The callback stays attached to the buffer; the send and timeout fields are not touched
        /// here.
        /// </summary>
        private SendBuffer wrapMessage(SocketMessage msg, Action<Dictionary<string, string>> response)
        {
            SendBuffer buffer = new SendBuffer();
            buffer.message = msg;
            buffer.response = response;
            return buffer;
        }

        private SendBuffer wrapMessage(SocketMessage msg)
        {
            SendBuffer buffer = new SendBuffer();
            buffer.message = msg;
            return buffer;
        }
    }
}
