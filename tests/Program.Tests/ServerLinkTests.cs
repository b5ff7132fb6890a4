using System.Net.WebSockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using DigitalHumanServer;
using FendaTo.Spider.netHub;
using FendaTo.win;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Program.Tests
{
    /// <summary>The server stand-in on a free loopback port, with the spider link (S5) started against it once.</summary>
    public class SpiderLinkFixture : IDisposable
    {
        public readonly WebApplication App;
        public readonly HttpClient Http;
        public readonly string Links;

        public SpiderLinkFixture()
        {
            App = DigitalHumanServer.Program.Create(0);
            App.StartAsync().Wait();
            string address = App.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
            Http = new HttpClient { BaseAddress = new Uri(address) };
            Links = address.Replace("http", "ws");
            ConnectManager.Instance.StartInit(Links + "/spider", "studio-7", "tok-7", "3.2");
        }

        public List<JObject> Received(string cmd) =>
            JArray.Parse(Http.GetStringAsync("/spider/messages?cmd=" + cmd).Result).Select(t => JObject.Parse(t.ToString())).ToList();

        public static void WaitFor(Func<bool> condition, int seconds = 10)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!condition() && DateTime.Now < end) Thread.Sleep(100);
            Assert.True(condition());
        }

        public void Dispose()
        {
            ConnectManager.Instance.destroy();
            App.StopAsync().Wait();
        }
    }

    public class ServerLinkTests : IClassFixture<SpiderLinkFixture>
    {
        private readonly SpiderLinkFixture link;

        public ServerLinkTests(SpiderLinkFixture link) { this.link = link; }

        [Fact]
        public void HandshakeRelayAndResponseCallback()
        {
            SpiderLinkFixture.WaitFor(() => link.Received("user.noticeMain").Count > 0);
            JToken notice = link.Received("user.noticeMain")[0]["data"];
            Assert.Equal("studio-7", notice["studioID"].ToString());
            Assert.Equal("tok-7", notice["token"].ToString());
            Assert.Equal("3.2", notice["version"].ToString());
            Assert.NotEmpty(link.Received("user.spiderRelation"));
            SpiderLinkFixture.WaitFor(() => link.Received("user.ping").Count > 0);

            ConnectManager.Instance.send(SocketMessage.getSubtitle(new Dictionary<string, object> { { "type", "1" }, { "nickname", "ann" }, { "content", "hello" } }));
            SpiderLinkFixture.WaitFor(() => link.Received("interact.spider").Any(m => m["data"]["nickname"].ToString() == "ann"));
            JToken data = link.Received("interact.spider").First(m => m["data"]["nickname"].ToString() == "ann")["data"];
            Assert.Equal("ann", data["nickname"].ToString());
            Assert.Equal("hello", data["content"].ToString());
            Assert.Equal("studio-7", data["studio_id"].ToString());
            Assert.Equal("3.2", data["version"].ToString());
            Assert.False(string.IsNullOrEmpty(data["timesTamp"].ToString()));

            Dictionary<string, string> got50 = null;
            ConnectManager.Instance.send(SocketMessage.getCmd("50"), map => got50 = map);
            SpiderLinkFixture.WaitFor(() => link.Received("50").Count > 0);
            link.Http.PostAsync("/spider/response?type=50&content=reply-text&uuid=u-1", null).Wait();
            SpiderLinkFixture.WaitFor(() => got50 != null);
            Assert.Equal("reply-text", got50["success"]);
            Assert.Equal("u-1", got50["uuid"]);
        }

        [Fact]
        public void ResponseForUnregisteredActionReachesNoCallback()
        {
            var calls = new System.Collections.Concurrent.ConcurrentQueue<string>();
            ConnectManager.Instance.send(SocketMessage.getCmd("99"), map => calls.Enqueue("99 " + string.Join(",", map)));
            SpiderLinkFixture.WaitFor(() => link.Received("99").Count > 0);
            link.Http.PostAsync("/spider/response?type=45&content=nobody&uuid=u-2", null).Wait();
            link.Http.PostAsync("/spider/notice?code=20001&close_date=2026-12-31", null).Wait();
            SpiderLinkFixture.WaitFor(() => calls.Count > 0);
            Thread.Sleep(300);
            Assert.Equal(new[] { "99 [success, 2026-12-31]" }, calls);
        }

        [Fact]
        public void MessagesWithoutDataLeaveTheLinkReading()
        {
            Dictionary<string, string> got45 = null;
            ConnectManager.Instance.send(SocketMessage.getCmd("45"), map => got45 = map);
            SpiderLinkFixture.WaitFor(() => link.Received("45").Count > 0);
            link.Http.PostAsync("/spider/send", new StringContent("{\"method\":\"noticeSpider\"}")).Wait();
            link.Http.PostAsync("/spider/send", new StringContent("{\"method\":\"sendResponse\"}")).Wait();
            link.Http.PostAsync("/spider/response?type=45&content=sku-1&uuid=u-3", null).Wait();
            SpiderLinkFixture.WaitFor(() => got45 != null, 5);
            Assert.Equal("sku-1", got45["success"]);
        }

        [Fact]
        public void NotifyLinkOpensOnItsOwnManager()
        {
            ConnectManagerNofity.Instance.StartInit(link.Links + "/notify");
            SpiderLinkFixture.WaitFor(() => ConnectManagerNofity.Instance.state == WebSocketState.Open);
        }

        [Fact]
        public void MeituanFrameRelaysEveryPlainChat()
        {
            // 解码器不经过窗口: 只设置列表回调
            var proxy = (ProxyController)RuntimeHelpers.GetUninitializedObject(typeof(ProxyController));
            var shown = new List<string>();
            proxy.setCallBack(info => shown.Add(info.NikeName + ":" + info.Content));
            JObject Chat(string name, string text) => new JObject { ["c"] = new JObject { ["msgType"] = 2,
                ["imMsgDTO"] = new JObject { ["content"] = text }, ["imUserDTO"] = new JObject { ["userName"] = name, ["userType"] = "user" } }.ToString() };
            string data = new JObject { ["ms"] = new JArray(Chat("cat", "hi"), Chat("dan", "price?")) }.ToString();
            string frame = "a" + new JArray(new JObject { ["d"] = new JObject { ["data"] = data }.ToString() }.ToString());
            typeof(ProxyController).GetMethod("DecodeMessage4meituan", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(proxy, new object[] { frame });
            Assert.Equal(new[] { "cat:hi", "dan:price?" }, shown);
            SpiderLinkFixture.WaitFor(() => link.Received("interact.spider").Any(m => m["data"]["content"].ToString() == "price?"));
        }

        [Fact]
        public void UnansweredHeartbeatLogsInAgain()
        {
            SpiderLinkFixture.WaitFor(() => link.Received("user.spiderRelation").Count > 0);
            int relations = link.Received("user.spiderRelation").Count;
            link.Http.PostAsync("/spider/ping?answer=false", null).Wait();
            try
            {
                SpiderLinkFixture.WaitFor(() => link.Received("user.spiderRelation").Count > relations, 30);
            }
            finally
            {
                link.Http.PostAsync("/spider/ping?answer=true", null).Wait();
            }
        }
    }
}
