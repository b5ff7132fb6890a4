// Stand-in for Best WebSockets and Best HTTP's date utility (Unity-only packages): real websockets through
// ClientWebSocket; the events run on the host's frame loop, as the package raises them on Unity's main thread.
using System.Net.WebSockets;
using System.Text;
using UnityEngine;

namespace Best.WebSockets.Implementations
{
    public enum WebSocketStates : byte
    {
        Connecting = 0,
        Open = 1,
        Closing = 2,
        Closed = 3,
        Unknown
    }
}

namespace Best.WebSockets
{
    using Best.WebSockets.Implementations;

    public delegate void OnWebSocketOpenDelegate(WebSocket webSocket);
    public delegate void OnWebSocketMessageDelegate(WebSocket webSocket, string message);
    public delegate void OnWebSocketClosedDelegate(WebSocket webSocket, WebSocketStatusCodes code, string message);

    public enum WebSocketStatusCodes : ushort
    {
        NormalClosure = 1000,
        ClosedAbnormally = 1006
    }

    public class WebSocket
    {
        private readonly ClientWebSocket socket = new ClientWebSocket();
        private Task sending = Task.CompletedTask;

        public WebSocket(Uri uri)
        {
            Uri = uri;
        }

        public Uri Uri { get; }
        public WebSocketStates State { get; private set; } = WebSocketStates.Closed;

        public OnWebSocketOpenDelegate OnOpen;
        public OnWebSocketMessageDelegate OnMessage;
        public OnWebSocketClosedDelegate OnClosed;

        public void Open()
        {
            State = WebSocketStates.Connecting;
            Task.Run(async () =>
            {
                try
                {
                    await socket.ConnectAsync(Uri, CancellationToken.None);
                }
                catch (Exception e)
                {
                    Closed(WebSocketStatusCodes.ClosedAbnormally, e.Message);
                    return;
                }
                EngineLoop.Post(() =>
                {
                    State = WebSocketStates.Open;
                    OnOpen?.Invoke(this);
                });
                await Receive();
            });
        }

        private async Task Receive()
        {
            var buffer = new byte[16384];
            var message = new MemoryStream();
            try
            {
                while (true)
                {
                    WebSocketReceiveResult result = await socket.ReceiveAsync(buffer, CancellationToken.None);
                    if (result.MessageType == WebSocketMessageType.Close)
                    {
                        Closed(WebSocketStatusCodes.NormalClosure, result.CloseStatusDescription);
                        return;
                    }
                    message.Write(buffer, 0, result.Count);
                    if (!result.EndOfMessage) continue;
                    string text = Encoding.UTF8.GetString(message.ToArray());
                    message.SetLength(0);
                    EngineLoop.Post(() => OnMessage?.Invoke(this, text));
                }
            }
            catch (Exception e) when (e is WebSocketException || e is ObjectDisposedException || e is OperationCanceledException)
            {
                Closed(WebSocketStatusCodes.ClosedAbnormally, e.Message);
            }
        }

        private void Closed(WebSocketStatusCodes code, string reason)
        {
            EngineLoop.Post(() =>
            {
                if (State == WebSocketStates.Closed && code != WebSocketStatusCodes.ClosedAbnormally) return;
                State = WebSocketStates.Closed;
                OnClosed?.Invoke(this, code, reason);
            });
        }

        public void Send(string text)
        {
            byte[] data = Encoding.UTF8.GetBytes(text);
            if (State != WebSocketStates.Open) return;
            // one send after the other, in the order they were made
            lock (socket) sending = sending.ContinueWith(async _ =>
            {
                try
                {
                    await socket.SendAsync(data, WebSocketMessageType.Text, true, CancellationToken.None);
                }
                catch (Exception e) when (e is WebSocketException || e is ObjectDisposedException)
                {
                    Closed(WebSocketStatusCodes.ClosedAbnormally, e.Message);
                }
            }).Unwrap();
        }

        public void Close()
        {
            if (State == WebSocketStates.Closed) return;
            State = WebSocketStates.Closing;
            Task.Run(async () =>
            {
                try
                {
                    await socket.CloseAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
                }
                catch (Exception e) when (e is WebSocketException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                }
                Closed(WebSocketStatusCodes.NormalClosure, "closed");
            });
        }
    }
}

namespace Best.HTTP.SecureProtocol.Org.BouncyCastle.Utilities.Date
{
    public static class DateTimeUtilities
    {
        public static long CurrentUnixMs() => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
    }
}
