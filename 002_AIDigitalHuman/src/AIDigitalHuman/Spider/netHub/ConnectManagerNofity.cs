/*
 * Sets up the notification connection. StartInit stores the address, takes the ConnectHelperNofity
 * and PackageMonitorNofity singletons, builds fresh send and receive workers, and hands all three
 * one CountdownEvent. The helper signals that event once the socket opens. The send overloads wrap
 * a SocketMessage, optionally with a response callback, in a SendBuffer and push it to the current
 * send worker.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Threading;
using System.Collections.Generic;
using System.Net.WebSockets;

namespace FendaTo.Spider.netHub
{
    public class ConnectManagerNofity
    {

        #region Fields
        /// <summary>
        /// Read by ConnectHelperNofity when it connects; StartInit sets it before starting the
        /// helper.
        /// </summary>
        public String Address;



        private PackageMonitorNofity packageMonitor; 
        private SendThreadNofity sendThread;
        private ReceiveThreadNofity receiveThread;

        private CountdownEvent countdownEvent;

        private ConnectHelperNofity connectHelper;
        #endregion


        /// <summary>
        /// Set to Open by ConnectHelperNofity after connecting and reset to Closed by StartInit.
        /// </summary>
        public WebSocketState state = WebSocketState.Closed;
        #region Properties


        private static ConnectManagerNofity _instance;

        public static ConnectManagerNofity Instance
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
                _instance = new ConnectManagerNofity();
            }
        }
        #endregion


        public void StartInit(string socketUrl)
        {
            this.Address = socketUrl;
            state = WebSocketState.Closed;

            packageMonitor = PackageMonitorNofity.Instance;
            connectHelper = ConnectHelperNofity.Instance;

            sendThread = new SendThreadNofity(connectHelper, packageMonitor);

            receiveThread = new ReceiveThreadNofity(connectHelper, packageMonitor);

            // A count of 1 matches the single Signal ConnectHelperNofity makes after connecting.
            countdownEvent = new CountdownEvent(1);

            connectHelper.setCountdown(countdownEvent);
            sendThread.setCountdown(countdownEvent);
            receiveThread.setCountdown(countdownEvent);


            // Start returns at once and connects on a background task, so the worker tasks below
            // start while the connection is still being made.
            connectHelper.Start();
            sendThread.StartTask();
            receiveThread.StartTask();

        }



        /// <summary>
        /// 发送回包任务
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="response"></param>
        public void send(SocketMessage msg, Action<Dictionary<string, string>> response)
        {
            // StartInit must have run first; before that, sendThread is null.
            SendBuffer buffer = wrapMessage(msg, response);
            sendThread.pushTask(buffer);
        }


        /// <summary>
        /// 发送消息
        /// </summary>
        /// <param name="msg"></param>
        public void send(SocketMessage msg)
        {
            // Without a callback, neither a reply nor a timeout can be reported back for this
            // buffer.
            SendBuffer buffer = wrapMessage(msg);
            sendThread.pushTask(buffer);

        }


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
