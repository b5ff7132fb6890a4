// Stand-in for Titanium.Web.Proxy (not served here): endpoint, upstream proxy and header models.
using System.Net;
using Titanium.Web.Proxy.EventArguments;

namespace Titanium.Web.Proxy.Models
{
    public class ExplicitProxyEndPoint
    {
        public ExplicitProxyEndPoint(IPAddress ipAddress, int port, bool decryptSsl = true)
        {
            IpAddress = ipAddress;
            Port = port;
            DecryptSsl = decryptSsl;
        }

        public IPAddress IpAddress { get; }
        public int Port { get; internal set; }
        public bool DecryptSsl { get; }

        public event AsyncEventHandler<TunnelConnectSessionEventArgs> BeforeTunnelConnectRequest;
        public event AsyncEventHandler<TunnelConnectSessionEventArgs> BeforeTunnelConnectResponse;

        internal Task OnBeforeTunnelConnectRequest(ProxyServer server, TunnelConnectSessionEventArgs e) => server.Invoke(BeforeTunnelConnectRequest, e);
        internal Task OnBeforeTunnelConnectResponse(ProxyServer server, TunnelConnectSessionEventArgs e) => server.Invoke(BeforeTunnelConnectResponse, e);
    }

    public enum ExternalProxyType
    {
        Http
    }

    public interface IExternalProxy
    {
        string HostName { get; set; }
        int Port { get; set; }
        string UserName { get; set; }
        string Password { get; set; }
        bool BypassLocalhost { get; set; }
        bool UseDefaultCredentials { get; set; }
        ExternalProxyType ProxyType { get; set; }
    }

    public class ExternalProxy : IExternalProxy
    {
        public ExternalProxy() { }

        public ExternalProxy(string hostName, int port)
        {
            HostName = hostName;
            Port = port;
        }

        public string HostName { get; set; }
        public int Port { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public bool BypassLocalhost { get; set; }
        public bool UseDefaultCredentials { get; set; }
        public ExternalProxyType ProxyType { get; set; }
    }

    public class HttpHeader
    {
        public HttpHeader(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }
        public string Value { get; set; }

        public override string ToString() => $"{Name}: {Value}";
    }
}
