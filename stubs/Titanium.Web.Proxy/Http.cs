// Stand-in for Titanium.Web.Proxy (not served here): HTTP messages, tunnels and websocket frames.
using System.Net;
using System.Text;
using Titanium.Web.Proxy.Models;

namespace Titanium.Web.Proxy.Http
{
    public class HeaderCollection : IEnumerable<HttpHeader>
    {
        private readonly List<HttpHeader> headers = new List<HttpHeader>();

        public string GetHeaderValueOrNull(string name) =>
            headers.FirstOrDefault(h => string.Equals(h.Name, name, StringComparison.OrdinalIgnoreCase))?.Value;

        public void AddHeader(string name, string value) => headers.Add(new HttpHeader(name, value));

        public void SetOrAddHeaderValue(string name, string value)
        {
            RemoveHeader(name);
            AddHeader(name, value);
        }

        public bool RemoveHeader(string name) =>
            headers.RemoveAll(h => string.Equals(h.Name, name, StringComparison.OrdinalIgnoreCase)) > 0;

        // 遍历时允许删除 (ProxyController 在 foreach 中调用 RemoveHeader)
        public IEnumerator<HttpHeader> GetEnumerator() => headers.ToList().GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

        internal void WriteTo(StringBuilder sb)
        {
            foreach (var h in headers) sb.Append(h.Name).Append(": ").Append(h.Value).Append("\r\n");
        }
    }

    public abstract class RequestResponseBase
    {
        public Version HttpVersion { get; set; } = new Version(1, 1);
        public HeaderCollection Headers { get; } = new HeaderCollection();
        internal byte[] Body;

        public string ContentType => Headers.GetHeaderValueOrNull("Content-Type");

        internal bool IsChunked => Headers.GetHeaderValueOrNull("Transfer-Encoding")?.Contains("chunked", StringComparison.OrdinalIgnoreCase) == true;

        internal long? ContentLength => long.TryParse(Headers.GetHeaderValueOrNull("Content-Length"), out long n) ? n : null;

        internal bool KeepAlive => !string.Equals(Headers.GetHeaderValueOrNull("Connection"), "close", StringComparison.OrdinalIgnoreCase);

        internal bool IsUpgrade => string.Equals(Headers.GetHeaderValueOrNull("Upgrade"), "websocket", StringComparison.OrdinalIgnoreCase);
    }

    public class Request : RequestResponseBase
    {
        public string Method { get; set; }
        public Uri RequestUri { get; set; }
        public string Url => RequestUri.OriginalString;
        internal string Target;

        public string HeaderText
        {
            get
            {
                var sb = new StringBuilder($"{Method} {Target} HTTP/{HttpVersion.Major}.{HttpVersion.Minor}\r\n");
                Headers.WriteTo(sb);
                return sb.Append("\r\n").ToString();
            }
        }
    }

    public class Response : RequestResponseBase
    {
        public Response() { }

        public Response(byte[] body)
        {
            Body = body;
        }

        public int StatusCode { get; set; }
        public string StatusDescription { get; set; } = "";

        internal string HeaderText
        {
            get
            {
                var sb = new StringBuilder($"HTTP/{HttpVersion.Major}.{HttpVersion.Minor} {StatusCode} {StatusDescription}\r\n");
                Headers.WriteTo(sb);
                return sb.Append("\r\n").ToString();
            }
        }
    }

    public enum TunnelType
    {
        Unknown,
        Https,
        Websocket
    }

    public class ConnectRequest : Request
    {
        public TunnelType TunnelType { get; internal set; }
    }

    public class HttpWebClient
    {
        public Request Request { get; internal set; }
        public Response Response { get; internal set; }
        public ConnectRequest ConnectRequest { get; internal set; }
        public IPEndPoint UpStreamEndPoint { get; set; }
    }

    public enum WebsocketOpCode : byte
    {
        Continuation = 0,
        Text = 1,
        Binary = 2,
        ConnectionClose = 8,
        Ping = 9,
        Pong = 10
    }

    public class WebSocketFrame
    {
        public WebsocketOpCode OpCode { get; internal set; }
        public ReadOnlyMemory<byte> Data { get; internal set; }
    }

    /// <summary>Decodes websocket frames from a byte stream; a frame split across reads is kept until complete.</summary>
    public class WebSocketDecoder
    {
        private byte[] pending = Array.Empty<byte>();

        public IEnumerable<WebSocketFrame> Decode(byte[] buffer, int offset, int count)
        {
            byte[] data = new byte[pending.Length + count];
            pending.CopyTo(data, 0);
            Array.Copy(buffer, offset, data, pending.Length, count);
            int pos = 0;
            var frames = new List<WebSocketFrame>();
            while (TryReadFrame(data, ref pos, out WebSocketFrame frame))
            {
                frames.Add(frame);
            }
            pending = data.AsSpan(pos).ToArray();
            return frames;
        }

        private static bool TryReadFrame(byte[] data, ref int pos, out WebSocketFrame frame)
        {
            frame = null;
            int p = pos;
            if (data.Length - p < 2) return false;
            byte b0 = data[p], b1 = data[p + 1];
            p += 2;
            bool masked = (b1 & 0x80) != 0;
            long length = b1 & 0x7F;
            if (length == 126)
            {
                if (data.Length - p < 2) return false;
                length = (data[p] << 8) | data[p + 1];
                p += 2;
            }
            else if (length == 127)
            {
                if (data.Length - p < 8) return false;
                length = 0;
                for (int i = 0; i < 8; i++) length = (length << 8) | data[p + i];
                p += 8;
            }
            byte[] mask = null;
            if (masked)
            {
                if (data.Length - p < 4) return false;
                mask = data.AsSpan(p, 4).ToArray();
                p += 4;
            }
            if (data.Length - p < length) return false;
            byte[] payload = data.AsSpan(p, (int)length).ToArray();
            if (mask != null)
            {
                for (int i = 0; i < payload.Length; i++) payload[i] ^= mask[i % 4];
            }
            pos = p + (int)length;
            frame = new WebSocketFrame { OpCode = (WebsocketOpCode)(b0 & 0x0F), Data = payload };
            return true;
        }
    }
}

namespace Titanium.Web.Proxy.Http.Responses
{
    public class OkResponse : Response
    {
        public OkResponse() : this(Array.Empty<byte>()) { }

        public OkResponse(byte[] body) : base(body)
        {
            StatusCode = 200;
            StatusDescription = "OK";
        }
    }
}
