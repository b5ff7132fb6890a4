/*
 * Counterpart of ConnectHelper for the notification connection. It is a lazily created singleton
 * that opens one ClientWebSocket to ConnectManagerNofity.Instance.Address on a background task. A
 * failed connect disposes the socket, sleeps reconnectDelay seconds and calls StartTask again with
 * no stop flag, so retries go on until a connection succeeds. Success signals the shared
 * CountdownEvent, which releases whatever waits on it, and sets the manager's state to Open.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;

namespace FendaTo.Spider.netHub
{

    internal class ConnectHelperNofity
    {
        #region Fields
        /// <summary>
        /// Seconds to sleep between failed connect attempts.
        /// </summary>
        private float reconnectDelay = 5f;

        private const string rootName = "[ConnectHelperNofity]";

        private static ConnectHelperNofity _instance;

        public ClientWebSocket socket;

        private CountdownEvent countdownEvent;
        private readonly Queue<EventArgs> eventQueue = new Queue<EventArgs>();
        private readonly object eventQueueLock = new object();
        #endregion

        #region Properties


        public string[] SubProtocols { get; private set; }


        public static ConnectHelperNofity Instance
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
                _instance = new ConnectHelperNofity();
            }
        }
        #endregion
        public void Start()
        {
            Task.Run(StartTask);
        }



        private async void StartTask()
        {

            // A non-null socket means one already exists, so a repeated Start does not open a
            // second connection.
            if (socket != null)
            {
                HandleError(new Exception("Socket is busy."));
                return;
            }

            socket = new ClientWebSocket();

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
                Uri uri = new Uri(ConnectManagerNofity.Instance.Address);
                await socket.ConnectAsync(uri, CancellationToken.None);
            }
            catch (Exception e)
            {
                // The socket must be cleared before retrying; otherwise the busy check above would
                // end the retry at once.
                SocketDispose();
                FPLogger.WriteToConsole($"socket 链接错误 {e}" );
                Thread.Sleep(TimeSpan.FromSeconds(reconnectDelay));
                // There is no isStart check here, so this path keeps retrying every reconnectDelay
                // seconds for as long as the address refuses connections.
                StartTask();
                return;
            }

            FPLogger.WriteToConsole($"ConnectHelper SendThread start", ConsoleColor.Red);

            HandleOpen();

            // ConnectManagerNofity creates the event with a count of 1, so this one Signal
            // completes it and releases all waiters.
            countdownEvent.Signal();
            FPLogger.WriteToConsole($"ConnectHelper Socket 连接成功", ConsoleColor.Red);
            // Marks the manager Open only after the signal and log, so readers of state see Open
            // only once the socket is connected.
            ConnectManagerNofity.Instance.state = WebSocketState.Open;
        }


        private void HandleOpen()
        {

        }


        void SocketDispose()
        {
            try
            {
                socket.Dispose();
            }
            catch (Exception)
            {

            }
            // Nulled even if Dispose throws, so the next StartTask is not treated as busy.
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
        /// Empties the queue, taking eventQueueLock around each Dequeue while the Count check runs
        /// outside the lock.
        /// </summary>
        internal void Update()
        {
            while (eventQueue.Count > 0)
            {
                lock (eventQueueLock)
                {
                    var data = eventQueue.Dequeue();
                }
            }
        }


        /// <summary>
        /// Must be called before Start, because StartTask signals this event as soon as it
        /// connects.
        /// </summary>
        public void setCountdown(CountdownEvent countdownEvent)
        {
            this.countdownEvent = countdownEvent;
        }
    }

}
