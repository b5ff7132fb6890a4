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
            Assert.Equal(23, (int)Live.vipstore);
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
            self.setDatefo("host", "welcome", null, true);
            Assert.Equal(true, self.toFormatDictionary()["from_self"]);
            Assert.Equal("", self.toFormatDictionary()["avatar"]);

            var member = new MemberMessageEnt((int)Live.douyin);
            member.setPayLoad(new MemberMessage { User = new User { NickName = "cat" } }.ToByteString());
            Assert.Equal("cat", member.toFormatDictionary()["nickname"]);
            Assert.Equal("member", member.toFormatDictionary()["msg_type"]);
            var known = new MemberMessageEnt((int)Live.alibaba);
            known.setDateInfoALL("dan", "ali-2", "FR", "silver");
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

        [Fact]
        public void ProtobufFramesParseAsTheDecodersReadThem()
        {
            var inner = new Response();
            inner.Messages.Add(new Message { Method = "WebcastChatMessage", Payload = new ChatMessage { Content = "yo" }.ToByteString() });
            var frame = new WssResponse { Data = ByteString.CopyFrom(ByteUtil.Compress(inner.ToByteArray())) };
            var parsed = Response.Parser.ParseFrom(ByteUtil.Decompress(WssResponse.Parser.ParseFrom(frame.ToByteArray()).Data.ToByteArray()));
            Assert.Equal("WebcastChatMessage", parsed.Messages[0].Method);
            Assert.Equal("yo", ChatMessage.Parser.ParseFrom(parsed.Messages[0].Payload).Content);

            var comment = new KSMessage_Comment { Type = 310, Data1 = new KSCommentData { Data2 = new KSComment { User = new KSUser { Name = "kk" }, Text = "666" } } };
            var outer = KSMessage.Parser.ParseFrom(comment.ToByteArray());
            Assert.Equal(310, outer.Type);
            Assert.Equal("kk", KSMessage_Comment.Parser.ParseFrom(comment.ToByteArray()).Data1.Data2.User.Name);
            var welcome = new KSPayload_Welcome { Data = new KSPayloadUsers { Data2 = new KSUser { Name = "new" } } };
            var wrapped = new KSMessage { Type = 510, SubType = 1, Data = welcome.ToByteString() };
            Assert.Equal("new", KSMessage_Welcome.Parser.ParseFrom(wrapped.ToByteArray()).Data1.Data2.Data3.Name);

            var pdd = new TestMessage { Bytes10 = ByteString.CopyFrom(ByteUtil.Compress(new PddPlayLoad { Date = "[{}]" }.ToByteArray())) };
            byte[] wire = new byte[16].Concat(pdd.ToByteArray()).ToArray();
            var payload = PddPlayLoad.Parser.ParseFrom(ByteUtil.Decompress(TestMessage.Parser.ParseFrom(wire.Skip(16).ToArray()).Bytes10.ToByteArray()));
            Assert.Equal("[{}]", payload.Date);
        }

        [Fact]
        public void UserDataCacheKeepsTheNewestDataPerUser()
        {
            var cache = new UserDataCache();
            Assert.Null(cache.GetUserData("u1"));
            cache.UpdateUserData("u1", new UserData { Name = "a", Country = "CN", Level = "1" });
            cache.UpdateUserData("u1", new UserData { Name = "a", Country = "US", Level = "2" });
            Assert.Equal("US", cache.GetUserData("u1").Country);
            Assert.Null(cache.GetUserData("u2"));
        }

        [Fact]
        public void ByteUtilGzipAndHexRoundTrip()
        {
            byte[] text = System.Text.Encoding.UTF8.GetBytes("弹幕 data");
            Assert.Equal(text, ByteUtil.Decompress(ByteUtil.Compress(text)));
            Assert.Equal("弹幕 data", ByteUtil.DecompressBase64(ByteUtil.Compress(text)));
            Assert.StartsWith("1F8B", ByteUtil.ByteArrayToHexString(ByteUtil.Compress(text)));
            Assert.Equal(new byte[] { 0x0A, 0xFF }, ByteUtil.HexStringToByteArray("0a ff"));
            Assert.Equal(new byte[] { 1, 200 }, ByteUtil.DecimalStringToByteArray(ByteUtil.ByteArrayToDecimalString(new byte[] { 1, 200 })));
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
