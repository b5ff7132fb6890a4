// Stand-in for Titanium.Web.Proxy (not served here): the session events a proxy user handles.
using System.IO.Compression;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Titanium.Web.Proxy.Http;
using Titanium.Web.Proxy.Http.Responses;
using Titanium.Web.Proxy.Models;
using Titanium.Web.Proxy.StreamExtended.Network;

namespace Titanium.Web.Proxy.EventArguments
{
    public delegate Task AsyncEventHandler<in TEventArgs>(object sender, TEventArgs e);

    public abstract class SessionEventArgsBase : EventArgs
    {
        internal SessionEventArgsBase(IPEndPoint clientLocalEndPoint, Request request)
        {
            ClientLocalEndPoint = clientLocalEndPoint;
            HttpClient = new HttpWebClient { Request = request };
        }

        public HttpWebClient HttpClient { get; }
        public IPEndPoint ClientLocalEndPoint { get; }
        public IExternalProxy CustomUpStreamProxy { get; set; }

        public event EventHandler<DataEventArgs> DataReceived;

        internal ExceptionHandler ExceptionFunc;

        /// <summary>Raises DataReceived; a handler's exception goes to ExceptionFunc and the data still flows.</summary>
        internal void OnDataReceived(byte[] buffer, int offset, int count)
        {
            try
            {
                DataReceived?.Invoke(this, new DataEventArgs(buffer, offset, count));
            }
            catch (Exception e)
            {
                ExceptionFunc?.Invoke(new ProxyHttpException("Exception thrown in user event", e));
            }
        }
    }

    public class TunnelConnectSessionEventArgs : SessionEventArgsBase
    {
        internal TunnelConnectSessionEventArgs(IPEndPoint clientLocalEndPoint, ConnectRequest request, bool decryptSsl)
            : base(clientLocalEndPoint, request)
        {
            HttpClient.ConnectRequest = request;
            DecryptSsl = decryptSsl;
        }

        public bool DecryptSsl { get; set; }
    }

    public class SessionEventArgs : SessionEventArgsBase
    {
        internal Func<Task<byte[]>> ReadServerBody;
        internal bool BodyRead;
        internal bool BodyChanged;
        internal bool Responded;
        internal bool TerminateServer;
        private WebSocketDecoder webSocketDecoderReceive;

        internal SessionEventArgs(IPEndPoint clientLocalEndPoint, Request request, ConnectRequest connectRequest)
            : base(clientLocalEndPoint, request)
        {
            HttpClient.ConnectRequest = connectRequest;
        }

        public WebSocketDecoder WebSocketDecoderReceive => webSocketDecoderReceive ??= new WebSocketDecoder();

        /// <summary>The response body, read from the server once and decoded (gzip, deflate, br).</summary>
        public async Task<byte[]> GetResponseBody()
        {
            Response response = HttpClient.Response;
            if (!BodyRead)
            {
                response.Body = Decode(await ReadServerBody(), response.Headers.GetHeaderValueOrNull("Content-Encoding"));
                response.Headers.RemoveHeader("Content-Encoding");
                BodyRead = true;
            }
            return response.Body;
        }

        public async Task<string> GetResponseBodyAsString()
        {
            byte[] body = await GetResponseBody();
            return GetEncoding(HttpClient.Response.ContentType).GetString(body);
        }

        public void SetResponseBody(byte[] body)
        {
            HttpClient.Response.Body = body;
            HttpClient.Response.Headers.RemoveHeader("Content-Encoding");
            BodyRead = true;
            BodyChanged = true;
        }

        public void SetResponseBodyString(string body) =>
            SetResponseBody(GetEncoding(HttpClient.Response.ContentType).GetBytes(body));

        public void Ok(string html)
        {
            var response = new OkResponse(Encoding.UTF8.GetBytes(html));
            response.Headers.AddHeader("Content-Type", "text/html; charset=utf-8");
            Respond(response);
        }

        public void Respond(Response response)
        {
            HttpClient.Response = response;
            Responded = true;
            BodyRead = true;
        }

        public void TerminateServerConnection()
        {
            TerminateServer = true;
        }

        private static byte[] Decode(byte[] body, string encoding)
        {
            Stream decoder = encoding?.Trim().ToLowerInvariant() switch
            {
                "gzip" => new GZipStream(new MemoryStream(body), CompressionMode.Decompress),
                "deflate" => new ZLibStream(new MemoryStream(body), CompressionMode.Decompress),
                "br" => new BrotliStream(new MemoryStream(body), CompressionMode.Decompress),
                _ => null
            };
            if (decoder == null) return body;
            using (decoder)
            using (var result = new MemoryStream())
            {
                decoder.CopyTo(result);
                return result.ToArray();
            }
        }

        private static Encoding GetEncoding(string contentType)
        {
            // charsets such as GBK, which .NET does not load by default
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            string charset = contentType?.Split(';').Select(p => p.Trim())
                .FirstOrDefault(p => p.StartsWith("charset=", StringComparison.OrdinalIgnoreCase))?.Substring(8).Trim('"');
            try
            {
                return charset == null ? Encoding.UTF8 : Encoding.GetEncoding(charset);
            }
            catch (ArgumentException)
            {
                return Encoding.UTF8;
            }
        }
    }

    public class CertificateValidationEventArgs : EventArgs
    {
        public X509Certificate Certificate { get; internal set; }
        public X509Chain Chain { get; internal set; }
        public SslPolicyErrors SslPolicyErrors { get; internal set; }
        public bool IsValid { get; set; }
    }

    public class CertificateSelectionEventArgs : EventArgs
    {
        public string TargetHost { get; internal set; }
        public X509Certificate ClientCertificate { get; set; }
    }

    public class MultipartRequestPartSentEventArgs : EventArgs
    {
    }
}
