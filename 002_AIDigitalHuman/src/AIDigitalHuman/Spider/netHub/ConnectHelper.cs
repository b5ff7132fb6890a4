/*
 * Owns the one ClientWebSocket shared by ConnectManager and its workers. Start runs a background
 * connect to ConnectManager.Instance.Address. When a connect fails, the socket is disposed, the
 * thread sleeps reconnectDelay seconds, and the attempt repeats while isStart holds. On success it
 * signals the shared CountdownEvent, which releases ReceiveThread and HeartBeatThread (both wait
 * on it), and then sets the manager's state to Open. destroyThread clears isStart and begins a
 * normal close, leaving the socket field null so a later Start can build a new socket.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;

namespace FendaTo.Spider.netHub
{

    public class ConnectHelper
    {
        #region Fields
        /// <summary>
        /// Seconds between failed connect attempts, passed to TimeSpan.FromSeconds, so 5 means a
        /// 5-second blocking sleep.
        /// </summary>
        private float reconnectDelay = 5f;

        private const string rootName = "[ConnectHelper]";


        private static ConnectHelper _instance;

        public ClientWebSocket socket;
        private CountdownEvent countdownEvent;
        /// <summary>
        /// Close events are queued here under eventQueueLock; this class only enqueues them.
        /// </summary>
        private readonly Queue<EventArgs> eventQueue = new Queue<EventArgs>();
        private readonly object eventQueueLock = new object();
        #endregion

        #region Properties


        public string[] SubProtocols { get; private set; }


        /// <summary>
        /// Created lazily on first access and handed by ConnectManager to every worker it builds.
        /// </summary>
        public static ConnectHelper Instance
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
                _instance = new ConnectHelper();
            }
        }
        #endregion
        public void Start()
        {
            // Set before the task runs, so the retry loop keeps going again after an earlier
            // destroyThread had cleared the flag.
            isStart = true;
            Task.Run(StartTask);
        }


        private async void StartTask()
        {

            // A non-null socket means a connection already exists or is being made, so a second
            // Start returns without connecting.
            if (socket != null)
            {
                HandleError(new Exception("Socket is busy."));
                return;
            }

            socket = new ClientWebSocket();

            // Empty entries are skipped, so only named subprotocols are offered in the handshake.
            if (this.SubProtocols != null)
            {
                foreach (string proto in this.SubProtocols)
                {
                    if (!string.IsNullOrEmpty(proto))
                    {
                        socket.Options.AddSubProtocol(proto);
                    }
                }
            }

            try
            {
                Uri uri = new Uri(ConnectManager.Instance.Address);
                await socket.ConnectAsync(uri, CancellationToken.None);
            }
            catch (Exception e)
            {
                // Disposing and nulling the socket must happen before the retry; otherwise the
                // retry's busy check would stop it at the old instance.
                SocketDispose();
                FPLogger.WriteToConsole($"socket 链接错误 {e.Message}");
                // After the sleep, StartTask calls itself again, so each failure adds one nested
                // attempt until a connect succeeds or destroyThread clears isStart.
                Thread.Sleep(TimeSpan.FromSeconds(reconnectDelay));
                if (isStart)
                {
                    StartTask();
                }
                return;
            }

            FPLogger.WriteToConsole($"ConnectHelper SendThread start", ConsoleColor.Red);

            HandleOpen();

            // ConnectManager creates the event with a count of 1, so this single Signal sets it
            // and frees every waiter at once.
            countdownEvent.Signal();

            // Set after the signal. ReceiveThread reads from the socket only while this state is
            // Open.
            ConnectManager.Instance.state = WebSocketState.Open;
        }


        private void HandleOpen()
        {
        }


        private void SocketDispose()
        {
            try
            {
                socket.Dispose();
            }
            catch (Exception)
            {

            }
            // Nulled even when Dispose throws, so the busy check in StartTask passes on the next
            // attempt.
            socket = null;
        }

        private void HandleClose(ushort code, string reason)
        {
            HandleEventSync(new CloseEventArgs(code, reason));
        }

        private void HandleError(Exception exception)
        {
        }

        private void HandleEventSync(EventArgs eventArgs)
        {
            lock (eventQueueLock)
            {
                eventQueue.Enqueue(eventArgs);
            }
        }

        [Conditional("UNITY_WEB_SOCKET_LOG")]
        private static void Log(string msg)
        {
        }


        /// <summary>
        /// Defaults to true and is cleared only by destroyThread.
        /// </summary>
        private bool isStart = true;

        public void setCountdown(CountdownEvent countdownEvent)
        {
            this.countdownEvent = countdownEvent;
        }

        public void destroyThread()
        {
            isStart = false;
            closeClientSocket();
        }

        private void closeClientSocket()
        {
            if (socket != null)
            {
                try
                {
                    // CloseAsync is started but not awaited, so the close handshake continues
                    // after the field below is cleared.
                    socket.CloseAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None);
                }
                catch (System.IO.IOException)
                {

                }

                socket = null;
            }

        }
    }

}
