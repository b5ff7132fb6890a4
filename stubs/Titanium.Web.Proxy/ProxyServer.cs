// Stand-in for Titanium.Web.Proxy (not served here): a small working capturing proxy.
// Explicit endpoints, CONNECT tunnels (TLS decrypted with CertificateManager's certificates when DecryptSsl,
// else relayed blind), request/response events with body access, websocket and event-stream data events,
// upstream HTTP proxies.
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Titanium.Web.Proxy.EventArguments;
using Titanium.Web.Proxy.Http;
using Titanium.Web.Proxy.Models;
using Titanium.Web.Proxy.Network;
using Titanium.Web.Proxy.StreamExtended.BufferPool;

namespace Titanium.Web.Proxy
{
    public delegate void ExceptionHandler(Exception exception);

    public class ProxyServer : IDisposable
    {
        private readonly List<ExplicitProxyEndPoint> endPoints = new List<ExplicitProxyEndPoint>();
        private readonly List<TcpListener> listeners = new List<TcpListener>();
        private CancellationTokenSource stopping;

        public ProxyServer(bool userTrustRootCertificate = true, bool machineTrustRootCertificate = false, bool trustRootCertificateAsAdmin = false)
        {
            CertificateManager = new CertificateManager { UserTrustRoot = userTrustRootCertificate };
        }

        public CertificateManager CertificateManager { get; }
        public IBufferPool BufferPool { get; } = new DefaultBufferPool();
        public ExceptionHandler ExceptionFunc { get; set; }
        public bool ProxyRunning { get; private set; }
        public int TcpTimeWaitSeconds { get; set; }
        public int ConnectionTimeOutSeconds { get; set; } = 60;
        public bool ReuseSocket { get; set; }
        public bool EnableConnectionPool { get; set; }
        public bool ForwardToUpstreamGateway { get; set; }
        public IExternalProxy UpStreamHttpProxy { get; set; }
        public IExternalProxy UpStreamHttpsProxy { get; set; }

        public event AsyncEventHandler<SessionEventArgs> BeforeRequest;
        public event AsyncEventHandler<SessionEventArgs> BeforeResponse;
        public event AsyncEventHandler<SessionEventArgs> AfterResponse;
        public event AsyncEventHandler<CertificateValidationEventArgs> ServerCertificateValidationCallback;
        public event AsyncEventHandler<CertificateSelectionEventArgs> ClientCertificateSelectionCallback;

        public void AddEndPoint(ExplicitProxyEndPoint endPoint) => endPoints.Add(endPoint);

        /// <summary>Starts listening on every endpoint (changing the system proxy settings is left to the caller's browser).</summary>
        public void Start(bool changeSystemProxySettings = true)
        {
            if (ProxyRunning) throw new InvalidOperationException("Proxy is already running.");
            stopping = new CancellationTokenSource();
            foreach (ExplicitProxyEndPoint endPoint in endPoints)
            {
                var listener = new TcpListener(endPoint.IpAddress, endPoint.Port);
                listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, ReuseSocket);
                listener.Start();
                endPoint.Port = ((IPEndPoint)listener.LocalEndpoint).Port;
                listeners.Add(listener);
                _ = AcceptLoop(listener, endPoint, stopping.Token);
            }
            ProxyRunning = true;
        }

        public void Stop()
        {
            if (!ProxyRunning) return;
            stopping.Cancel();
            listeners.ForEach(l => l.Stop());
            listeners.Clear();
            ProxyRunning = false;
        }

        public void Dispose() => Stop();

        internal async Task Invoke<T>(AsyncEventHandler<T> handlers, T e)
        {
            if (handlers == null) return;
            foreach (AsyncEventHandler<T> handler in handlers.GetInvocationList().Cast<AsyncEventHandler<T>>())
            {
                try
                {
                    await handler(this, e);
                }
                catch (Exception ex)
                {
                    throw new ProxyHttpException("Exception thrown in user event", ex);
                }
            }
        }

        private async Task AcceptLoop(TcpListener listener, ExplicitProxyEndPoint endPoint, CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                TcpClient client;
                try
                {
                    client = await listener.AcceptTcpClientAsync(token);
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => HandleClient(client, endPoint));
            }
        }

        private async Task HandleClient(TcpClient tcp, ExplicitProxyEndPoint endPoint)
        {
            using (tcp)
            {
                var localEndPoint = (IPEndPoint)tcp.Client.LocalEndPoint;
                try
                {
                    var client = new HttpStream(tcp.GetStream());
                    Request first = await client.ReadRequestHead();
                    if (first == null) return;
                    if (first.Method != "CONNECT")
                    {
                        for (Request request = first; request != null; request = await client.ReadRequestHead())
                        {
                            request.RequestUri = new Uri(request.Target);
                            if (!await HandleRequest(client, request, null, localEndPoint)) break;
                        }
                        return;
                    }

                    var connect = new ConnectRequest { Method = first.Method, Target = first.Target, HttpVersion = first.HttpVersion };
                    foreach (HttpHeader h in first.Headers) connect.Headers.AddHeader(h.Name, h.Value);
                    connect.RequestUri = new Uri("https://" + first.Target);
                    var tunnel = new TunnelConnectSessionEventArgs(localEndPoint, connect, endPoint.DecryptSsl);
                    await endPoint.OnBeforeTunnelConnectRequest(this, tunnel);
                    await client.Write("HTTP/1.1 200 Connection Established\r\n\r\n");
                    await endPoint.OnBeforeTunnelConnectResponse(this, tunnel);

                    int firstByte = await client.PeekByte();
                    if (firstByte < 0) return;
                    string host = connect.RequestUri.Host;
                    int port = connect.RequestUri.Port;
                    HttpStream inner;
                    string scheme;
                    if (tunnel.DecryptSsl && firstByte == 0x16)
                    {
                        var ssl = new SslStream(client, false);
                        await ssl.AuthenticateAsServerAsync(CertificateManager.GetCertificate(host), false, false);
                        inner = new HttpStream(ssl);
                        scheme = "https";
                    }
                    else if (tunnel.DecryptSsl && firstByte >= 'A' && firstByte <= 'Z')
                    {
                        inner = client;
                        scheme = "http";
                    }
                    else
                    {
                        using Stream server = await ConnectServer(host, port, false, tunnel.CustomUpStreamProxy ?? UpStreamHttpsProxy, tunnel.HttpClient.UpStreamEndPoint);
                        await Task.WhenAny(client.CopyToAsync(server), server.CopyToAsync(client));
                        return;
                    }

                    for (Request request = await inner.ReadRequestHead(); request != null; request = await inner.ReadRequestHead())
                    {
                        // the port only where it is not the scheme's default, as the browser's Host header gives it
                        string authority = port == (scheme == "https" ? 443 : 80) ? host : $"{host}:{port}";
                        request.RequestUri = new Uri($"{scheme}://{authority}{request.Target}");
                        connect.TunnelType = request.IsUpgrade ? TunnelType.Websocket : TunnelType.Https;
                        if (!await HandleRequest(inner, request, connect, localEndPoint)) break;
                    }
                }
                catch (Exception e)
                {
                    ExceptionFunc?.Invoke(e is ProxyHttpException ? e : new ProxyHttpException("Error occured whilst handling session request", e));
                }
            }
        }

        /// <summary>One request/response exchange; returns whether the client connection stays open.</summary>
        private async Task<bool> HandleRequest(HttpStream client, Request request, ConnectRequest connect, IPEndPoint localEndPoint)
        {
            request.Body = await client.ReadBody(request, true);
            var e = new SessionEventArgs(localEndPoint, request, connect) { ExceptionFunc = ExceptionFunc };
            await Invoke(BeforeRequest, e);
            if (e.Responded)
            {
                await client.WriteResponse(e.HttpClient.Response, e.HttpClient.Response.Body ?? Array.Empty<byte>());
                await Invoke(AfterResponse, e);
                return request.KeepAlive;
            }

            bool https = request.RequestUri.Scheme == "https";
            IExternalProxy upstream = e.CustomUpStreamProxy ?? (https ? UpStreamHttpsProxy : UpStreamHttpProxy);
            Stream serverStream = await ConnectServer(request.RequestUri.Host, request.RequestUri.Port, https, upstream, e.HttpClient.UpStreamEndPoint);
            try
            {
                var server = new HttpStream(serverStream);
                request.Headers.RemoveHeader("Proxy-Connection");
                string origin = request.RequestUri.PathAndQuery;
                var head = new StringBuilder($"{request.Method} {origin} HTTP/{request.HttpVersion.Major}.{request.HttpVersion.Minor}\r\n");
                foreach (HttpHeader h in request.Headers)
                {
                    if (h.Name.Equals("Transfer-Encoding", StringComparison.OrdinalIgnoreCase)) continue;
                    if (h.Name.Equals("Content-Length", StringComparison.OrdinalIgnoreCase)) continue;
                    head.Append(h.Name).Append(": ").Append(h.Value).Append("\r\n");
                }
                if (request.Body.Length > 0 || request.ContentLength != null || request.IsChunked) head.Append("Content-Length: ").Append(request.Body.Length).Append("\r\n");
                await server.Write(head.Append("\r\n").ToString());
                await server.WriteAsync(request.Body);

                Response response = await server.ReadResponseHead();
                if (response == null) throw new IOException("The server closed the connection before a response.");
                e.HttpClient.Response = response;
                e.ReadServerBody = () => server.ReadBody(response, false, request.Method == "HEAD");
                await Invoke(BeforeResponse, e);

                if (e.Responded)
                {
                    await client.WriteResponse(e.HttpClient.Response, e.HttpClient.Response.Body ?? Array.Empty<byte>());
                }
                else if (response.StatusCode == 101)
                {
                    await client.Write(response.HeaderText);
                    Task up = client.CopyToAsync(server);
                    Task down = server.Relay(client, e.OnDataReceived);
                    await Task.WhenAny(up, down);
                    return false;
                }
                else if (!e.BodyRead && response.ContentType?.Contains("text/event-stream", StringComparison.OrdinalIgnoreCase) == true)
                {
                    response.Headers.RemoveHeader("Content-Length");
                    response.Headers.SetOrAddHeaderValue("Transfer-Encoding", "chunked");
                    await client.Write(response.HeaderText);
                    await server.ReadBody(response, false, false, async (buffer, count) =>
                    {
                        e.OnDataReceived(buffer, 0, count);
                        await client.Write($"{count:X}\r\n");
                        await client.WriteAsync(buffer.AsMemory(0, count));
                        await client.Write("\r\n");
                    });
                    await client.Write("0\r\n\r\n");
                }
                else
                {
                    byte[] body = e.BodyRead ? response.Body : await e.ReadServerBody();
                    await client.WriteResponse(response, body, request.Method == "HEAD");
                }
                await Invoke(AfterResponse, e);
                return request.KeepAlive && response.KeepAlive && !e.TerminateServer;
            }
            finally
            {
                serverStream.Dispose();
            }
        }

        private async Task<Stream> ConnectServer(string host, int port, bool https, IExternalProxy upstream, IPEndPoint localEndPoint)
        {
            var tcp = new TcpClient();
            if (localEndPoint != null) tcp.Client.Bind(localEndPoint);
            using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(ConnectionTimeOutSeconds));
            Stream stream;
            if (upstream != null)
            {
                await tcp.ConnectAsync(upstream.HostName, upstream.Port, timeout.Token);
                var proxy = new HttpStream(tcp.GetStream());
                var connect = new StringBuilder($"CONNECT {host}:{port} HTTP/1.1\r\nHost: {host}:{port}\r\n");
                if (!string.IsNullOrEmpty(upstream.UserName))
                {
                    string credentials = Convert.ToBase64String(Encoding.UTF8.GetBytes($"{upstream.UserName}:{upstream.Password}"));
                    connect.Append("Proxy-Authorization: Basic ").Append(credentials).Append("\r\n");
                }
                await proxy.Write(connect.Append("\r\n").ToString());
                Response answer = await proxy.ReadResponseHead();
                if (answer == null || answer.StatusCode != 200)
                {
                    tcp.Dispose();
                    throw new IOException($"Upstream proxy {upstream.HostName}:{upstream.Port} refused CONNECT {host}:{port} ({answer?.StatusCode})");
                }
                stream = proxy;
            }
            else
            {
                await tcp.ConnectAsync(host, port, timeout.Token);
                stream = tcp.GetStream();
            }
            if (!https) return stream;

            var ssl = new SslStream(stream, false, ValidateServerCertificate, SelectClientCertificate);
            await ssl.AuthenticateAsClientAsync(host);
            return ssl;
        }

        private bool ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
        {
            var e = new CertificateValidationEventArgs { Certificate = certificate, Chain = chain, SslPolicyErrors = errors, IsValid = errors == SslPolicyErrors.None };
            Invoke(ServerCertificateValidationCallback, e).GetAwaiter().GetResult();
            return e.IsValid;
        }

        private X509Certificate SelectClientCertificate(object sender, string targetHost, X509CertificateCollection localCertificates, X509Certificate remoteCertificate, string[] acceptableIssuers)
        {
            var e = new CertificateSelectionEventArgs { TargetHost = targetHost };
            Invoke(ClientCertificateSelectionCallback, e).GetAwaiter().GetResult();
            return e.ClientCertificate;
        }
    }

    public class ProxyHttpException : Exception
    {
        public ProxyHttpException(string message, Exception innerException) : base(message, innerException) { }
    }
}
