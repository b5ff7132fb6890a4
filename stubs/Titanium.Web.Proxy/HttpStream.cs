// Stand-in for Titanium.Web.Proxy (not served here): a buffered stream that reads HTTP heads and bodies.
using System.Text;
using Titanium.Web.Proxy.Http;

namespace Titanium.Web.Proxy
{
    internal class HttpStream : Stream
    {
        private readonly Stream inner;
        private readonly byte[] buffer = new byte[8192];
        private int pos;
        private int len;

        public HttpStream(Stream inner)
        {
            this.inner = inner;
        }

        public async Task<int> PeekByte()
        {
            if (pos == len && !await Fill()) return -1;
            return buffer[pos];
        }

        private async Task<bool> Fill()
        {
            pos = 0;
            len = await inner.ReadAsync(buffer, 0, buffer.Length);
            return len > 0;
        }

        private async Task<string> ReadLine()
        {
            var line = new List<byte>();
            while (true)
            {
                if (pos == len && !await Fill()) return line.Count == 0 ? null : Encoding.ASCII.GetString(line.ToArray());
                byte b = buffer[pos++];
                if (b == '\n') return Encoding.ASCII.GetString(line.ToArray()).TrimEnd('\r');
                line.Add(b);
            }
        }

        private async Task<string[]> ReadHead(RequestResponseBase message)
        {
            string start = await ReadLine();
            if (string.IsNullOrEmpty(start)) return null;
            for (string line = await ReadLine(); !string.IsNullOrEmpty(line); line = await ReadLine())
            {
                int colon = line.IndexOf(':');
                if (colon > 0) message.Headers.AddHeader(line.Substring(0, colon).Trim(), line.Substring(colon + 1).Trim());
            }
            return start.Split(' ', 3);
        }

        private static Version ParseVersion(string text) =>
            text != null && text.StartsWith("HTTP/") && Version.TryParse(text.Substring(5), out Version v) ? v : new Version(1, 1);

        public async Task<Request> ReadRequestHead()
        {
            var request = new Request();
            string[] start = await ReadHead(request);
            if (start == null || start.Length < 2) return null;
            request.Method = start[0];
            request.Target = start[1];
            request.HttpVersion = ParseVersion(start.Length > 2 ? start[2] : null);
            return request;
        }

        public async Task<Response> ReadResponseHead()
        {
            var response = new Response();
            string[] start = await ReadHead(response);
            if (start == null || start.Length < 2) return null;
            response.HttpVersion = ParseVersion(start[0]);
            response.StatusCode = int.Parse(start[1]);
            response.StatusDescription = start.Length > 2 ? start[2] : "";
            return response;
        }

        /// <summary>Reads a message body (Content-Length, chunked, or until close for responses), handing each piece to onData.</summary>
        public async Task<byte[]> ReadBody(RequestResponseBase message, bool isRequest, bool noBody = false, Func<byte[], int, Task> onData = null)
        {
            var all = new MemoryStream();
            var piece = new byte[8192];
            async Task Take(long count)
            {
                while (count > 0)
                {
                    int n = await ReadAsync(piece, 0, (int)Math.Min(piece.Length, count));
                    if (n == 0) throw new EndOfStreamException();
                    if (onData != null) await onData(piece, n); else all.Write(piece, 0, n);
                    count -= n;
                }
            }

            var response = message as Response;
            if (noBody || (response != null && (response.StatusCode == 204 || response.StatusCode == 304 || response.StatusCode < 200)))
            {
                return Array.Empty<byte>();
            }
            if (message.IsChunked)
            {
                for (string size = await ReadLine(); size != null; size = await ReadLine())
                {
                    long count = Convert.ToInt64(size.Split(';')[0].Trim(), 16);
                    if (count == 0)
                    {
                        while (!string.IsNullOrEmpty(await ReadLine())) { }
                        break;
                    }
                    await Take(count);
                    await ReadLine();
                }
            }
            else if (message.ContentLength is long length)
            {
                await Take(length);
            }
            else if (!isRequest)
            {
                int n;
                while ((n = await ReadAsync(piece, 0, piece.Length)) > 0)
                {
                    if (onData != null) await onData(piece, n); else all.Write(piece, 0, n);
                }
            }
            return all.ToArray();
        }

        /// <summary>Relays everything read to the target, handing each piece to onData first.</summary>
        public async Task Relay(Stream target, Action<byte[], int, int> onData)
        {
            var piece = new byte[8192];
            int n;
            while ((n = await ReadAsync(piece, 0, piece.Length)) > 0)
            {
                onData(piece, 0, n);
                await target.WriteAsync(piece, 0, n);
            }
        }

        public Task Write(string text) => WriteAsync(Encoding.ASCII.GetBytes(text)).AsTask();

        public async Task WriteResponse(Response response, byte[] body, bool headOnly = false)
        {
            response.Headers.RemoveHeader("Transfer-Encoding");
            response.Headers.SetOrAddHeaderValue("Content-Length", body.Length.ToString());
            await Write(response.HeaderText);
            if (!headOnly) await WriteAsync(body);
            await FlushAsync();
        }

        public override int Read(byte[] b, int offset, int count) => ReadAsync(b, offset, count).GetAwaiter().GetResult();

        public override async Task<int> ReadAsync(byte[] b, int offset, int count, CancellationToken token)
        {
            if (pos == len && !await Fill()) return 0;
            int n = Math.Min(count, len - pos);
            Array.Copy(buffer, pos, b, offset, n);
            pos += n;
            return n;
        }

        public override ValueTask<int> ReadAsync(Memory<byte> b, CancellationToken token = default)
        {
            if (pos < len)
            {
                int n = Math.Min(b.Length, len - pos);
                buffer.AsMemory(pos, n).CopyTo(b);
                pos += n;
                return new ValueTask<int>(n);
            }
            return inner.ReadAsync(b, token);
        }

        public override void Write(byte[] b, int offset, int count) => inner.Write(b, offset, count);
        public override Task WriteAsync(byte[] b, int offset, int count, CancellationToken token) => inner.WriteAsync(b, offset, count, token);
        public override ValueTask WriteAsync(ReadOnlyMemory<byte> b, CancellationToken token = default) => inner.WriteAsync(b, token);
        public override void Flush() => inner.Flush();
        public override Task FlushAsync(CancellationToken token) => inner.FlushAsync(token);
        public override bool CanRead => true;
        public override bool CanWrite => true;
        public override bool CanSeek => false;
        public override long Length => throw new NotSupportedException();
        public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
        public override void SetLength(long value) => throw new NotSupportedException();

        protected override void Dispose(bool disposing)
        {
            if (disposing) inner.Dispose();
            base.Dispose(disposing);
        }
    }
}
