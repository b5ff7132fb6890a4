using System.IO.Compression;
using FendaTo.Spider.entity;
using FendaTo.win;
using FendaTo.win.protos.douyin.entity;
using FendaToWin;
using FendaToWin.protos.douyin.entity;
using Google.Protobuf;
using JalveVo.win;
using JalveVo.win.Utils;
using Kuaishou;
using Titanium.Web.Proxy.StreamExtended.BufferPool;
using Xunit;

namespace Program.Tests
{
    public class CaptureRulesTests
    {
        [Fact]
        public void DetectWebsiteNamesEachPlatform()
        {
            var urls = new Dictionary<string, Live>
            {
                { "https://channels.weixin.qq.com/platform/live/liveBuild", Live.weixin },
                { "https://eos.douyin.com/livesite/live/current", Live.eosdouyin },
                { "https://jlive.jd.com/my/room?id=123", Live.jd },
                { "https://live.douyin.com/456789", Live.douyin },
                { "https://liveplatform.taobao.com/restful/index/live/control?liveId=99", Live.taobao },
                { "https://live.pinduoduo.com/dashboard?showId=7", Live.pinduoduo },
                { "https://live.kuaishou.com/u/abc", Live.kaishou },
                { "https://www.tiktok.com/@someone/live", Live.tiktok },
                { "https://content.alibaba.com/live/room", Live.alibabacontent },
                { "https://anchor.douyin.com/anchor/dashboard", Live.anchordouyin },
                { "https://buyin.jinritemai.com/dashboard/live/control", Live.buyin },
                { "https://vlp-admin.vip.com/vis/#/room-management/list/live/1", Live.vip },
                { "https://www.facebook.com/page/videos/123", Live.facebook },
                { "https://liveplatform.meituan.com/#/live", Live.meituan },
                { "https://b.alipay.com/page/live-console/detail/1", Live.alipay },
                { "https://seller.shopee.sg/live", Live.shopee },
                { "https://www.linkedin.com/video/live/urn:li:ugcPost:1", Live.linkedin },
                { "https://passport.vip.com/login/bLogin?whereFrom=vipstore", Live.vipstore },
                { "https://redlive.xiaohongshu.com/live_center_control", Live.xiaohongshu },
            };
            foreach (var pair in urls)
            {
                Assert.Equal(pair.Value, RegexUtils.DetectWebsite(pair.Key));
            }
            Assert.Equal(Live.init, RegexUtils.DetectWebsite("https://example.org/live"));
        }

        [Fact]
        public void Md5IsThirtyTwoHexDigits()
        {
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", ProxyController.GetMD5("abc"));
        }

        private class Pool : IBufferPool
        {
            public int BufferSize => 4;
        }

        [Fact]
        public void TextStreamFramesEndWithFFAndJoinSplitReads()
        {
            var decoder = new TextStreamDecoder(new Pool());
            Assert.Empty(decoder.Decode(new byte[] { 1, 2, 3 }, 0, 3));
            Assert.Empty(decoder.Decode(new byte[] { 9, 4, 5, 6, 7 }, 1, 3));
            var frame = Assert.Single(decoder.Decode(new byte[] { 8, 0xFF }, 0, 2));
            Assert.Equal(new byte[] { 1, 2, 3, 4, 5, 6, 8, 0xFF }, frame.Data.ToArray());
            var next = Assert.Single(decoder.Decode(new byte[] { 0x41, 0xFF }, 0, 2));
            Assert.Equal("A\uFFFD", next.GetText());
        }

        [Fact]
        public void EntitiesGiveTheDictionaryTheServerReceives()
        {
            var chat = new ChatMessageEnt((int)Live.douyin);
            chat.setPayLoad(new ChatMessage { User = new User { NickName = "ann" }, Content = "hi" }.ToByteString());
            var map = chat.toFormatDictionary();
            Assert.Equal((int)Live.douyin, map["type"]);
            Assert.Equal("chat", map["msg_type"]);
            Assert.Equal("ann", map["nickname"]);
            Assert.Equal("hi", map["content"]);

            var ali = new ChatMessageEnt((int)Live.阿里巴巴直播);
            ali.setChatInfo("bob", "price?", false, "ali-1", "DE", "gold");
            ali.productId = "p-9";
            map = ali.toFormatDictionary();
            Assert.Equal((int)Live.alibaba, map["type"]);
            Assert.Equal("ali-1", map["ali_id"]);
            Assert.Equal("DE", map["country"]);
            Assert.Equal("gold", map["level"]);
            Assert.Equal("p-9", map["product_id"]);
            Assert.Equal(false, map["from_self"]);

            var self = new ChatMessageEnt((int)Live.微信视频号助手);
            self.setDataInfo("host", "welcome", null, true);
            Assert.Equal(true, self.toFormatDictionary()["from_self"]);
            Assert.Equal("", self.toFormatDictionary()["avatar"]);

            var member = new MemberMessageEnt((int)Live.douyin);
            member.setPayLoad(new MemberMessage { User = new User { NickName = "cat" } }.ToByteString());
            Assert.Equal("cat", member.toFormatDictionary()["nickname"]);
            Assert.Equal("member", member.toFormatDictionary()["msg_type"]);
            var known = new MemberMessageEnt((int)Live.alibaba);
            known.setDataInfoALL("dan", "ali-2", "FR", "silver");
            Assert.Equal("FR", known.toFormatDictionary()["country"]);

            var gift = new GiftMessageEnt((int)Live.douyin);
            gift.setPayLoad(new GiftMessage { User = new User { NickName = "eve" }, Gift = new GiftStruct { Name = "rose" } }.ToByteString());
            Assert.Equal("rose", gift.toFormatDictionary()["content"]);
            Assert.Contains("\"msg_type\":\"gift\"", gift.toString());

            var like = new LikeMessageEnt((int)Live.douyin);
            like.setPayLoad(new LikeMessage { User = new User { NickName = "fox" }, Count = 15 }.ToByteString());
            Assert.Equal("15", like.toFormatDictionary()["content"]);
            Assert.Equal("fox", like.NickName);
        }

        private class Window : ProxyController.IProxyControllerCallback
        {
            public int Refreshed;
            public void CallbackMethod1(string message) { }
            public void RefreshData() => Interlocked.Increment(ref Refreshed);
            public void Loign(int value) { }
            public void cpmu() { }
        }

        [Fact]
        public void WatchDogRecoversWhenDataStopsAndOnProxyFaults()
        {
            var window = new Window();
            var dog = new WatchDogThread(window, 1);
            dog.StartTask();
            try
            {
                Thread.Sleep(2500);
                Assert.Equal(0, window.Refreshed);
                dog.UpdateCurTime();
                SpiderLinkFixture.WaitFor(() => window.Refreshed == 1, 5);
                dog.handlerException();
                Assert.Equal(1, window.Refreshed);
            }
            finally
            {
                dog.destroyThread();
            }
            var faults = new WatchDogThread(window);
            faults.handlerException();
            faults.handlerException();
            Assert.Equal(2, window.Refreshed);
        }
    }
}
