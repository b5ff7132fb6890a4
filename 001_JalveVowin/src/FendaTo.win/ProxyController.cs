/*
 * Runs a local HTTPS-intercepting proxy on port 7111 and turns the live-stream traffic passing
 * through it into chat, gift, like and member entries. StartProxy registers request, response and
 * tunnel handlers. OnResponse then does one of three things: it subscribes
 * WebSocketDataSentReceived or EventStreamDataSentReceived to a session's incoming data, or it
 * reads a JSON or binary response body directly, picking a decoder by URL or host fragments. Each
 * decoder builds a ChatMessageEnt, GiftMessageEnt, MemberMessageEnt or LikeMessageEnt and sends
 * its dictionary through ConnectManager.Instance, and most chat entries also go to the setCallBack
 * delegate. Matching traffic usually refreshes watchDogThread through UpdateCurTime, and
 * setCallBack and setListener must run before traffic reaches the handlers that use them.
 */
using JalveVo.win;
using JalveVo.win.Model;
using JalveVo.win.Utils;
using JalveVo.win.ente;
using FendaTo.Spider.entity;
using FendaTo.Spider.netHub;
using FendaTo.win.protos.douyin.entity;
using FendaToWin;
using FendaToWin.protos.douyin.entity;
using Google.Protobuf;
using Kuaishou;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Concurrent;
using System.Text;
using System.Text.RegularExpressions;
using Titanium.Web.Proxy;
using Titanium.Web.Proxy.EventArguments;
using Titanium.Web.Proxy.Http;
using Titanium.Web.Proxy.Http.Responses;
using Titanium.Web.Proxy.Models;
using Titanium.Web.Proxy.StreamExtended.Network;

namespace FendaTo.win
{
    public class ProxyController : IDisposable
    {
        private readonly ProxyServer proxyServer;

        private readonly CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();

        private readonly ConcurrentQueue<Tuple<ConsoleColor?, string>> consoleMessageQueue = new ConcurrentQueue<Tuple<ConsoleColor?, string>>();

        private ExplicitProxyEndPoint explicitEndPoint;

        /// <summary>
        /// Gate for ExceptionFunc. While true, the next exception whose message contains "thrown in
        /// user event" is passed to watchDogThread.handlerException and the flag is cleared at that
        /// moment. It is set back only when a later such exception arrives more than 10 seconds
        /// after curTime.
        /// </summary>
        private bool canHandleException = true;

        private CancellationToken CancellationToken
        {
            get
            {
                return cancellationTokenSource.Token;
            }
        }

        /// <summary>
        /// 看门狗
        /// </summary>
        private WatchDogThread watchDogThread;

        /// <summary>
        /// Event-stream state for one realtime/connect session. byteList accumulates every raw
        /// chunk received so far, tsDecoder splits the text stream and counter counts processed
        /// chunks. OnResponse resets all three before subscribing EventStream_DataReceived.
        /// </summary>
        List<byte> byteList = new List<byte>();
        private TextStreamDecoder tsDecoder;
        private int counter;

        /// <summary>
        /// Shared timestamp. ExceptionFunc uses it for its 10-second re-enable window, and the
        /// tiktok and douyin decoders use it to let through at most one member message per 10
        /// seconds. An update from either side therefore shifts the other's window.
        /// </summary>
        DateTime curTime = DateTime.Now;

        /// <summary>
        /// Taken from the sec_uid field of a data/life/live/user/info response and compared with
        /// each comment's user_id under data/life/live/comment. It stays null until such a response
        /// is seen.
        /// </summary>
        private string sec_uid;

        /// <summary>
        /// Receives the nickname and content of most chat entries. It is invoked without a null
        /// check, so setCallBack has to run before chat traffic is decoded.
        /// </summary>
        private Action<MessageInfo> proxyDelegateFun;

        /// <summary>
        /// Receives RefreshData, Loign and cpmu notifications. It is used without a null check, so
        /// setListener must be called before the matching traffic arrives.
        /// </summary>
        private IProxyControllerCallback pcc;

        /// <summary>
        /// Maps an aliId to the name, country and level read from audience-list responses.
        /// DecodeMessage4alibaba looks users up here to add country and level to member and chat
        /// entries.
        /// </summary>
        private UserDataCache userDataCache = new UserDataCache();

        /// <summary>
        /// Holds only the most recent clientMsgId seen by DecodeMessage4weixin, kept across calls,
        /// so only an entry repeating the immediately preceding id is skipped.
        /// </summary>
        private string lastClientMsgId = "";

        /// <summary>
        /// Builds and configures the proxy server but does not start it; StartProxy adds the
        /// endpoint and the event handlers.
        /// </summary>
        public ProxyController(WatchDogThread watchDogThread)
        {
            this.watchDogThread = watchDogThread;
            curTime = DateTime.Now;
            proxyServer = new ProxyServer(true, false, false);
            // The root certificate is created and persisted, then trusted with administrator
            // rights. Decrypting HTTPS on the endpoint relies on clients accepting certificates
            // signed by this root.
            proxyServer.CertificateManager.CreateRootCertificate(persistToFile: true);
            proxyServer.CertificateManager.TrustRootCertificateAsAdmin(true);
            // Handles exceptions raised anywhere in the proxy. Only messages containing "thrown in
            // user event" can reach the watchdog; "occured whilst handling session request" is
            // ignored and everything else is logged.
            proxyServer.ExceptionFunc = delegate (Exception exception)
            {
                FPLogger.WriteToConsole($"ExceptionFunc:{exception.Message},Inner:{exception.InnerException?.Message},Stack:{exception.StackTrace}", ConsoleColor.Red);
                if (exception.Message.Contains("thrown in user event"))
                {
                    // Example, with no other curTime updates: such exceptions arrive at 0 s, 4 s
                    // and 12 s. At 0 s handlerException runs and curTime is set; at 4 s only 4 s
                    // have elapsed, so nothing happens. At 12 s the flag is re-enabled, but the
                    // watchdog is only called on the next such exception after that.
                    if (canHandleException)
                    {
                        canHandleException = false;
                        curTime = DateTime.Now;
                        watchDogThread.handlerException();
                        return;
                    }
                    else
                    {
                        TimeSpan t = DateTime.Now - curTime;
                        double seconds = t.TotalSeconds;
                        if (seconds > 10)
                        {
                            canHandleException = true;
                        }
                    }
                }
                //忽略抖音出现假消息
                else if (exception.Message.Contains("occured whilst handling session request"))
                {

                }
                else
                {
                    FPLogger.WriteToConsole("ExceptionFunc:" + exception.Message, ConsoleColor.Red);
                }
            };
            //复用传输层套接字
            proxyServer.TcpTimeWaitSeconds = 10;
            proxyServer.ConnectionTimeOutSeconds = 15;
            proxyServer.ReuseSocket = false;
            // With the connection pool disabled, upstream connections are not kept for reuse
            // between sessions.
            proxyServer.EnableConnectionPool = false;
            proxyServer.ForwardToUpstreamGateway = true;
            //是否应该缓存伪造证书
            proxyServer.CertificateManager.SaveFakeCertificates = true;

        }

        public void Dispose()
        {
             cancellationTokenSource.Dispose();
             proxyServer.Dispose();
         }

         private async Task<IExternalProxy> OnCustomUpStreamProxyFailureFunc(SessionEventArgsBase arg)
         {
             var externalProxy = new ExternalProxy
             {
                 BypassLocalhost = false,
                 HostName = "127.0.0.10",
                 Port = 9191,
                 Password = "fake2",
                 UserName = "fake2",
                 UseDefaultCredentials = false,
             };

             return externalProxy;//return the same proxy - we still want to use this proxy for other requests.
         }

        /// <summary>
        /// Wires the handlers, adds the endpoint and starts listening. A failure to start is only
        /// logged, and the upstream proxy below is still configured afterward.
        /// </summary>
        public void StartProxy(string vpn)
        {
            proxyServer.BeforeRequest += OnRequest;
            proxyServer.BeforeResponse += OnResponse;
            proxyServer.AfterResponse += OnAfterResponse;

            proxyServer.ServerCertificateValidationCallback += OnCertificateValidation;
            proxyServer.ClientCertificateSelectionCallback += OnCertificateSelection;
            // Listens on every IPv4 interface at port 7111 with TLS decryption on by default.
            // OnBeforeTunnelConnectRequest can turn decryption off per tunnel.
            explicitEndPoint = new ExplicitProxyEndPoint(System.Net.IPAddress.Any, 7111, decryptSsl: true);
            explicitEndPoint.BeforeTunnelConnectRequest += OnBeforeTunnelConnectRequest;
            explicitEndPoint.BeforeTunnelConnectResponse += OnBeforeTunnelConnectResponse;
            proxyServer.AddEndPoint(explicitEndPoint);

            try
            {
                proxyServer.Start(true);
            }
            catch (Exception)
            {
                FPLogger.WriteToConsole("启动代理失败，请确保端口7111未被占用", ConsoleColor.Red);
            }
            if (vpn != null && vpn!="-1")
            {
                //setting the proxy to use upstream proxy.
                string[] arrVpn = vpn.Split(":");
                if (arrVpn.Length == 2 && int.TryParse(arrVpn[1], out int port))
                {

                    proxyServer.UpStreamHttpProxy = new ExternalProxy(arrVpn[0], port) { ProxyType = ExternalProxyType.Http };
                    proxyServer.UpStreamHttpsProxy = new ExternalProxy(arrVpn[0], port) { ProxyType = ExternalProxyType.Http };
                    FPLogger.WriteToConsole("设置上游代理OK! "+ vpn, ConsoleColor.Red);

                }
                else
                {
                    FPLogger.WriteToConsole("设置上游代理Error! "+ vpn, ConsoleColor.Red);
                }
            }
        }

        /// <summary>
        /// Only valid after StartProxy, because explicitEndPoint is assigned there. It detaches the
        /// handlers and then stops the server.
        /// </summary>
        public void Stop()
        {
            explicitEndPoint.BeforeTunnelConnectRequest -= OnBeforeTunnelConnectRequest;
            explicitEndPoint.BeforeTunnelConnectResponse -= OnBeforeTunnelConnectResponse;
            proxyServer.BeforeRequest -= OnRequest;
            proxyServer.BeforeResponse -= OnResponse;
            proxyServer.ServerCertificateValidationCallback -= OnCertificateValidation;
            proxyServer.ClientCertificateSelectionCallback -= OnCertificateSelection;
            proxyServer.Stop();
        }

        private async Task<IExternalProxy> OnGetCustomUpStreamProxyFunc(SessionEventArgsBase arg)
        {
            var externalProxy = new ExternalProxy
            {
                BypassLocalhost = false,
                HostName = "127.0.0.9",
                Port = 9090,
                Password = "fake",
                UserName = "fake",
                UseDefaultCredentials = false,
            };

            return externalProxy;//return the same proxy - we still want to use this proxy for other requests.
        }


        /// <summary>
        /// Runs for each CONNECT request before the tunnel is opened and decides whether its TLS is
        /// decrypted.
        /// </summary>
        private async Task OnBeforeTunnelConnectRequest(object sender, TunnelConnectSessionEventArgs e)
        {
            string hostname = e.HttpClient.Request.RequestUri.Host;

            // When the client reached the proxy through a non-loopback local address, outgoing
            // connections are bound to that same address with port 0, so the system picks the
            // local port.
            var connectAddress = e.ClientLocalEndPoint.Address;
            if (!connectAddress.Equals(System.Net.IPAddress.Loopback) && !connectAddress.Equals(System.Net.IPAddress.IPv6Loopback))
            {
                //Utilize single internal Ethernet interface for all proxy requests.
                e.HttpClient.UpStreamEndPoint = new System.Net.IPEndPoint(connectAddress, 0);
            }

            // In Live.tiktok mode, only hosts containing one of the three listed webcast names are
            // decrypted. Every other tunnel is passed through as raw bytes, and none of its
            // content reaches the request, response or data handlers.
            if (MainWindow.liveType == Live.tiktok)
            {
                if (!hostname.Contains("webcast16-ws-alisg.tiktok.com") && !hostname.Contains("webcast16-ws-useast1a.tiktok.com") && !hostname.Contains("webcast16-ws-useast5.us.tiktok.com")
                )
                {
                    e.DecryptSsl = false;
                }
            }

            FPLogger.WriteToConsole("TunnelConnectRequest: " + hostname, ConsoleColor.Cyan);
        }

        /// <summary>
        /// Adapts the session DataReceived event to the shared event-stream processing by casting
        /// the sender back to its session.
        /// </summary>
        private void EventStream_DataReceived(object sender, DataEventArgs e)
        {
            var args = (SessionEventArgs)sender;
            EventStreamDataSentReceived(args, e, false);
        }

        /// <summary>
        /// Adapts the session DataReceived event to the WebSocket frame router by casting the
        /// sender back to its session.
        /// </summary>
        private void WebSocket_DataReceived(object sender, DataEventArgs e)
        {
            var args = (SessionEventArgs)sender;
            WebSocketDataSentReceived(args, e, false);
        }

        /// <summary>
        /// Each call decodes the newly received bytes into text-stream chunks. For every chunk it
        /// decompresses everything buffered since the last reset and acts on the newest event.
        /// </summary>
        private void EventStreamDataSentReceived(SessionEventArgs args, DataEventArgs e, bool sent)
        {
            watchDogThread.UpdateCurTime();
            // Created lazily when no realtime/connect reset has happened yet, using the proxy's
            // buffer pool.
            if (tsDecoder == null)
            {
                tsDecoder = new TextStreamDecoder(proxyServer.BufferPool);
            }
            var bytes = tsDecoder.Decode(e.Buffer, e.Offset, e.Count);
            foreach (var b in bytes)
            {
                // Before any chunk has been counted, the first chunk must begin with the gzip
                // magic bytes 1F 8B. Otherwise the whole call returns and counter stays 0, so the
                // check repeats on the next data.
                if (counter == 0)
                {
                    string res = ByteUtil.ByteArrayToHexString(b.Data.ToArray());
                    if (!res.StartsWith("1F8B", StringComparison.OrdinalIgnoreCase))
                    {
                        return;
                    }
                }
                byteList.AddRange(b.Data.ToArray());
                // byteList keeps every chunk since the reset, so the whole gzip stream is
                // decompressed from its start each time. Example: after chunks of 300, 120 and 80
                // bytes, all 500 bytes are decompressed and the text covers every event so far.
                var dataresult = ByteUtil.Decompress(byteList.ToArray());
                var data = System.Text.Encoding.UTF8.GetString(dataresult);
                // The decompressed text holds all events received so far. Splitting on "data: "
                // and taking the last piece selects only the newest event, which is the one parsed
                // below.
                var lastData = data.Split(new string[] { "data: " }, StringSplitOptions.RemoveEmptyEntries).LastOrDefault();

                var jo = JObject.Parse(lastData);
                if (jo.ContainsKey("com.linkedin.realtimefrontend.DecoratedEvent"))
                {
                    var typeStr = (string)jo["com.linkedin.realtimefrontend.DecoratedEvent"]["topic"];
                    // Only events whose DecoratedEvent topic starts with the comments topic prefix
                    // produce output. Other topics still count toward counter.
                    if (typeStr.StartsWith("urn:li-realtime:commentsTopic"))
                    {
                        // The commenter name and comment text come from fixed paths under
                        // payload.data; the result's commentAction.create holds both the commenter
                        // title and the commentary.
                        string nicknameStr = (string)jo["com.linkedin.realtimefrontend.DecoratedEvent"]["payload"]["data"][ "doDecorateRealtimeCommentEventSocialDashRealtimeDecoration"]["result"]["commentAction"]["create"]["commenter"]["title"]["text"];
                        FPLogger.WriteToConsole("lastData String: " + nicknameStr, ConsoleColor.White);
                        string contentStr = (string)jo["com.linkedin.realtimefrontend.DecoratedEvent"]["payload"]["data"][ "doDecorateRealtimeCommentEventSocialDashRealtimeDecoration"]["result"]["commentAction"]["create"]["commentary"]["text"];
                        FPLogger.WriteToConsole("lastData String: " + contentStr, ConsoleColor.White);

                        // Entries from this stream are tagged with Live.linkIn and sent both to
                        // ConnectManager and to the chat callback.
                        ChatMessageEnt chatMessageEnt = new ChatMessageEnt((int)Live.linkIn);
                        chatMessageEnt.setDataInfo(nicknameStr, contentStr);
                        Dictionary<string, object> msg = chatMessageEnt.toFormatDictionary();
                        ConnectManager.Instance.send(SocketMessage.getSubtitle(msg));

                        proxyDelegateFun.Invoke(new MessageInfo { NikeName = chatMessageEnt.NickName, Content = chatMessageEnt.Content });

                    }
                    
                }
                counter++;
                // After the 205th counted chunk, the handler unsubscribes itself from the session
                // and asks the listener to RefreshData. Later data for that session no longer
                // reaches this method until a new realtime/connect response resets the state.
                if (counter == 205)
                {
                    args.DataReceived -= EventStream_DataReceived;

                    pcc.RefreshData();
                }
            }
        }

        /// <summary>
        /// Splits received bytes into WebSocket frames with the session's receive decoder and
        /// routes each frame by opcode and by substrings of the upgrade URL. The first matching
        /// branch wins, so more specific fragments must stay ahead of broader ones.
        /// </summary>
        private void WebSocketDataSentReceived(SessionEventArgs args, DataEventArgs e, bool sent)
        {
            string url = args.HttpClient.Request.Url;
            foreach (var frame in args.WebSocketDecoderReceive.Decode(e.Buffer, e.Offset, e.Count))
            {
                if (frame.OpCode == WebsocketOpCode.Binary)
                {
                    // Frame payload is read as UTF-8 text; DecodeMessage4alipay then searches it
                    // for the JSON part.
                    if (url.Contains("myws.alipay.com/websocket"))
                    {
                        watchDogThread.UpdateCurTime();
                        string decodedString = Encoding.UTF8.GetString(frame.Data.ToArray());
                        DecodeMessage4alipay(decodedString);
                    }
                    else if (url.Contains("gateway.facebook.com/ws/realtime?x-dgw-appid"))
                    {
                        watchDogThread.UpdateCurTime();
                        byte[] data = frame.Data.ToArray();
                        string originalString = Encoding.UTF8.GetString(data);
                        // The JSON is taken from the first '{' to the last '}' in the text.
                        // Example: the payload 12{"data":{}}x gives start 2 and end 12, so
                        // Substring(2, 11) yields {"data":{}}. A payload lacking either brace, or
                        // with them reversed, is ignored.
                        int startIndex = originalString.IndexOf("{");
                        int endIndex = originalString.LastIndexOf("}");
                        if (startIndex != -1 && endIndex != -1 && endIndex > startIndex)
                        {
                            string jsonString = originalString.Substring(startIndex, endIndex - startIndex + 1);
                            if(jsonString == null) return;
                            // Deserialization and decoding failures are swallowed, so a frame that
                            // is not valid JSON, or lacks the expected comment fields, produces
                            // nothing.
                            try
                            {
                                JObject jo = JsonConvert.DeserializeObject(jsonString) as JObject;
                                if (jo != null)
                                {
                                    DecodeMessage4facebook(jo);
                                }
                            }
                            catch (Exception)
                            {
                            }

                        }

                    }
                    else if(url.Contains("tiktok.com/webcast/")){
                        watchDogThread.UpdateCurTime();
                        byte[] data = frame.Data.ToArray();
                        // Binary frames under tiktok.com/webcast/ are a WssResponse protobuf whose
                        // Data field holds a compressed Response. The outer parse sits before the
                        // try, while decompression and inner parsing failures are only logged.
                        var response = WssResponse.Parser.ParseFrom(data);
                        try
                        {
                            var dataresult = ByteUtil.Decompress(response.Data.ToByteArray());

                            Response rs = Response.Parser.ParseFrom(dataresult);
                            DecodeMessage4tiktok(rs);
                        }
                        catch (Exception e1)
                        {
                            FPLogger.WriteToConsole("tiktok Decompress err: " + e1.Message, ConsoleColor.Red);
                        }

                    }
                    else if (url.Contains("tiktok.com/ws/"))
                    {
                        // Because the tiktok.com/webcast/ test comes first, only other
                        // tiktok.com/ws/ URLs reach here, and their frames are only logged as
                        // text.
                        watchDogThread.UpdateCurTime();
                        byte[] data = frame.Data.ToArray();
                        string res = Encoding.UTF8.GetString(data);
                        FPLogger.WriteToConsole("tiktok ws: " + res,ConsoleColor.Yellow);
                      
                    }
                    else if (url.Contains("https://titan-ws.yangkeduo.com/"))
                    {
                        watchDogThread.UpdateCurTime();
                        byte[] data = frame.Data.ToArray();

                        // 跳过前16个字节
                        byte[] resultArray = data.Skip(16).Take(data.Length).ToArray();

                        // The remaining bytes are a TestMessage protobuf. Its Bytes10 field is
                        // decompressed into a PddPlayLoad whose Date string carries the JSON array
                        // handed to DecodeMessage4Pdd.
                        var testMessage = TestMessage.Parser.ParseFrom(resultArray);

                        var dataresult = ByteUtil.Decompress(testMessage.Bytes10.ToByteArray());

                        PddPlayLoad playLoad = PddPlayLoad.Parser.ParseFrom(dataresult);
                        // The base64 text of the decompressed payload is logged below even when
                        // Date is empty.
                        string base64Str = Convert.ToBase64String(dataresult);

                        if (playLoad.Date.Length >0)
                        {
                            DecodeMessage4Pdd(playLoad.Date);
                        }

                        FPLogger.WriteToConsole("拼多多数据"+ base64Str, ConsoleColor.White);
                    }
                    else if (url.Contains("douyin.com") && url.Contains("webcast") || url.Contains("snssdk.com"))
                    {
                        // The condition groups as (douyin.com and webcast) or snssdk.com, since &&
                        // binds tighter than ||, so any binary frame on an snssdk.com URL lands
                        // here. Both parsing steps are inside catch-all blocks, so malformed
                        // frames are dropped silently.
                        byte[] data = frame.Data.ToArray();

                        try
                        {
                            var response = WssResponse.Parser.ParseFrom(data);

                            if(response != null){
                                try
                                {
                                    FPLogger.WriteToConsole("抖音：" + url, ConsoleColor.White);

                                    // The watchdog is refreshed only once the outer WssResponse
                                    // has parsed, unlike most branches, which refresh it before
                                    // any parsing.
                                    watchDogThread.UpdateCurTime();
                                    var dataresult = ByteUtil.Decompress(response.Data.ToByteArray());

                                    Response rs = Response.Parser.ParseFrom(dataresult);
                                    // DecodeMessage4douyin iterates rs.Messages, so a Response
                                    // without that list is not passed on.
                                    if(rs !=null && rs.Messages!=null)
                                    {
                                        DecodeMessage4douyin(rs);
                                    }

                                }
                                catch (Exception)
                                {
                                }

                            }
                            
                        }
                        catch (Exception ep)
                        {
                        }
                    }
                    else if (url.Contains("kuaishou.com/websocket"))
                    {
                        watchDogThread.UpdateCurTime();
                        byte[] data = frame.Data.ToArray();
                        // The raw frame bytes go to DecodeMessage4KuaiShou, which parses the
                        // protobuf layers itself.
                        DecodeMessage4KuaiShou(data);
                    }
                }
                else if (frame.OpCode == WebsocketOpCode.Text)
                {
                    // Text frames are routed by host fragment. A binary frame from one of the
                    // text-only hosts below, or a text frame from a binary-only host above,
                    // matches no branch and is ignored.
                    if (url.Contains("xiaohongshu.com"))
                    {
                        watchDogThread.UpdateCurTime();
                        byte[] data = frame.Data.ToArray();
                        string decodedString = Encoding.UTF8.GetString(data);
                        DecodeMessage4XiaoHongShu(decodedString);
                    }
                    else if (url.Contains("sankuai.com"))
                    {
                        watchDogThread.UpdateCurTime();
                        byte[] data = frame.Data.ToArray();
                        string decodedString = Encoding.UTF8.GetString(data);
                        DecodeMessage4meituan(decodedString);
                    }
                    else if (url.Contains("live-ws-anchor.jd.com"))
                    {
                        watchDogThread.UpdateCurTime();
                        byte[] data = frame.Data.ToArray();
                        // The cast requires the frame text to be a JSON object; DecodeMessage4JD
                        // then checks its type field.
                        JObject jo = (JObject)JsonConvert.DeserializeObject(Encoding.UTF8.GetString(data));
                        DecodeMessage4JD(jo);

                    }
                }
                else
                {
                    // Frames with other opcodes, such as close, ping or pong, are only logged
                    // together with their URL.
                    FPLogger.WriteToConsole("else url:" + url, ConsoleColor.White);
                }
            }

        }

        /// <summary>
        /// 处理小红书消息
        /// </summary>
        /// <returns></returns>
        private void DecodeMessage4XiaoHongShu(string strdata)
        {
            // Any exception, such as a missing nested field, abandons the rest of the frame
            // silently.
            try
            {
                JObject jo = JObject.Parse(strdata);
                if (jo["body"] is JObject bodyObj)
                {
                    // customData is a JSON string inside the frame's JSON, so it is parsed a
                    // second time. A null token skips the frame.
                    if (bodyObj.TryGetValue("customData", out var customData) &&  customData.Type != JTokenType.Null)
                    {
                        JObject customDataObj = JObject.Parse(customData.ToString());
                        if(customDataObj["data"] == null) return;
                        
                        // Every comment in data.comments is emitted under the single nickname from
                        // data.user_info, so one batch carries one sender name.
                        foreach (var comment in customDataObj["data"]["comments"])
                        {
                            var chatMessageEnt = new ChatMessageEnt((int)Live.小红书直播);
                            chatMessageEnt.setDataInfo(customDataObj["data"]["user_info"]["nickname"].ToString(), comment["text"]["text"].ToString());
                            Dictionary<string, object> msg = chatMessageEnt.toFormatDictionary();
                            ConnectManager.Instance.send(SocketMessage.getSubtitle(msg));

                            Console.WriteLine("xiaohongshu " + chatMessageEnt.toString());

                            proxyDelegateFun.Invoke(new MessageInfo { NikeName = chatMessageEnt.NickName, Content = chatMessageEnt.Content });
                        }
                    }

                }
                else
                {
                    Console.WriteLine("body 不是 JObject 类型");
                }

            }
            catch (Exception)
            {
            }

        }

        private void DecodeMessage4meituan(string strdata)
        {
            try
            {
                // Parsing starts at the first '['. If there is none, IndexOf returns -1, Substring
                // throws, and the catch below drops the frame.
                List<object> messageDatas = JsonConvert.DeserializeObject<List<object>>(strdata.Substring(strdata.IndexOf("[")));

                if (messageDatas != null)
                {
                    if (messageDatas.Count > 0)
                    {
                        foreach (var item in messageDatas)
                        {
                            // Items whose text has no '{', such as plain numbers or strings, carry
                            // no message and are skipped.
                            if (!item.ToString().Contains("{"))
                            {
                                continue;
                            }

                            // Three levels of string-encoded JSON are unwrapped here. The item's
                            // "d" field is a JSON string, its "data" field is another JSON string,
                            // and that object's "ms" field is the message array.
                            JArray messageData = (JArray)JsonConvert.DeserializeObject<JObject>((string)JsonConvert.DeserializeObject<JObject>((string)JsonConvert.DeserializeObject<JObject>(item.ToString())["d"])["data"])["ms"];

                            if (messageData != null)
                            {
                                if (messageData.Count > 0)
                                {
                                    foreach(JToken data in messageData)
                                    {
                                        
                                        // Each message's "c" field is again a JSON string that
                                        // holds the message body.
                                        JObject cJo = JsonConvert.DeserializeObject<JObject>((string)JsonConvert.DeserializeObject<JObject>(data.ToString())["c"]);
                                        

                                        if (cJo.ContainsKey("imMsgDTO"))
                                        {
                                            // Only msgType 2 with an imMsgDTO is a single comment,
                                            // read from imMsgDTO.content and imUserDTO.userName.
                                            if ((int)cJo["msgType"] == 2)
                                            {
                                                JToken content = cJo["imMsgDTO"]["content"];
                                                JToken nickName = cJo["imUserDTO"]["userName"];
                                                JToken userType = cJo["imUserDTO"]["userType"];


                                                // A userType of "anchor" sets setDataInfo's fourth
                                                // argument to true; other users use the two-argument
                                                // form. Both need content and nickname to be
                                                // present.
                                                if (userType != null && userType.ToString() == "anchor")
                                                {

                                                    if (content != null && nickName != null)
                                                    {
                                                        var chatMessageEnt = new ChatMessageEnt((int)Live.抖音电商_小程序);
                                                        chatMessageEnt.setDataInfo(nickName.ToString(), content.ToString(), null, true);
                                                        Dictionary<string, object> msg = chatMessageEnt.toFormatDictionary();
                                                        ConnectManager.Instance.send(SocketMessage.getSubtitle(msg));
                                                        proxyDelegateFun.Invoke(new MessageInfo { NikeName = chatMessageEnt.NickName, Content = chatMessageEnt.Content });

                                                    }



                                                }
                                                else
                                                {
                                                    if ( content!=null && nickName!=null)
                                                    {
                                                        var chatMessageEnt = new ChatMessageEnt((int)Live.抖音电商_小程序);
                                                        chatMessageEnt.setDataInfo(nickName.ToString(),content.ToString());
                                                        Dictionary<string, object> msg = chatMessageEnt.toFormatDictionary();
                                                        ConnectManager.Instance.send(SocketMessage.getSubtitle(msg));
                                                        proxyDelegateFun.Invoke(new MessageInfo { NikeName = chatMessageEnt.NickName, Content = chatMessageEnt.Content });

                                                    }
                                                   
                                                }

                                            }
                                            

                                        }
                                        // The same body is also mapped onto RootObject. When a
                                        // batchComments list is present, it yields one entry per
                                        // comment using the same anchor rule; bodies without it
                                        // continue to the next message.
                                        RootObject response = JsonConvert.DeserializeObject<RootObject>(cJo.ToString());

                                        if (response?.imMsgDTO?.batchComments == null)
                                        {
                                            continue;
                                        }
                                        foreach (var comment in response.imMsgDTO.batchComments)
                                        {
                                            var chatMessageEnt = new ChatMessageEnt((int)Live.抖音电商_小程序);
                                            if (comment.imUserDTO.userType.ToString() == "anchor")
                                            {

                                                chatMessageEnt.setDataInfo(comment.imUserDTO.userName, comment.content,null,true);
                                                
                                            }
                                            else
                                            {
                                                
                                                chatMessageEnt.setDataInfo(comment.imUserDTO.userName, comment.content);
                                            }
                                            Dictionary<string, object> msg = chatMessageEnt.toFormatDictionary();
                                            ConnectManager.Instance.send(SocketMessage.getSubtitle(msg));
                                            proxyDelegateFun.Invoke(new MessageInfo { NikeName = chatMessageEnt.NickName, Content = chatMessageEnt.Content });
                                        }
                                    }

                                }
                            }

                        }

                    }
                }
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Runs without a try, so a non-array payload, a missing message_type or an unexpected
        /// token shape throws out to the WebSocket handler.
        /// </summary>
        private void DecodeMessage4Pdd(string messageData)
        {
            JArray jo = (JArray)JsonConvert.DeserializeObject(messageData);
            if(jo!=null && jo.Count > 0)
            {
                foreach (var item in jo)
                {
                    JObject jsonObject = (JObject)item;

                    string message_type = (jsonObject["message_type"])
                        .ToString();

                    FPLogger.WriteToConsole("DecodeMessage4Pdd:" + message_type, ConsoleColor.Blue);

                    // Three message types are handled. Chat entries also go to the callback, while
                    // gift and member entries are only sent through ConnectManager; other types
                    // are just logged.
                    switch (message_type)
                    {
                        case "live_chat":

                            JArray live_chat_list = (JArray)((JObject)jsonObject["message_data"])["live_chat_list"];
                            if (live_chat_list != null && live_chat_list.Count > 0)
                            {
                                foreach (var live_chat_item in live_chat_list)
                                {
                                    JObject ccjo = (JObject)live_chat_item;
                                    string nickName = (ccjo["nickname"]).ToString();
                                    string chat_message = (ccjo["chat_message"]).ToString();
                                    ChatMessageEnt chatMessageEnt = new ChatMessageEnt((int)Live.拼多多直播);
                                    chatMessageEnt.setDataInfo(nickName, chat_message);
                                    Dictionary<string, object> msg = chatMessageEnt.toFormatDictionary();
                                    ConnectManager.Instance.send(SocketMessage.getSubtitle(msg));
                                    proxyDelegateFun.Invoke(new MessageInfo { NikeName = chatMessageEnt.NickName, Content = chatMessageEnt.Content });

                                }
                            }

                            break;
                        case "live_gift_send":

                            JArray live_gift_list = (JArray)((JObject)jsonObject["message_data"])["live_gift_list"];
                            if (live_gift_list != null && live_gift_list.Count > 0)
                            {
                                foreach (var live_gift_item in live_gift_list)
                                {
                                    JObject ccjo = (JObject)live_gift_item;
                                    string giftName = (ccjo["gift_title"]).ToString();
                                    string nick_name = (ccjo["nick_name"]).ToString();
                                    // Gift entries use gift_title as the gift name and nick_name,
                                    // not nickname, as the sender.
                                    GiftMessageEnt giftMessageEnt = new GiftMessageEnt((int)Live.拼多多直播);
                                    giftMessageEnt.setGiftInfo(nick_name, giftName);
                                    Dictionary<string, object> msg = giftMessageEnt.toFormatDictionary();
                                    ConnectManager.Instance.send(SocketMessage.getSubtitle(msg));

                                }
                            }

                            break;
                        case "live_chat_notice":
                            JArray live_chat_notice_list = (JArray)((JObject)jsonObject["message_data"])["live_chat_notice_list"];
                            if (live_chat_notice_list != null && live_chat_notice_list.Count > 0)
                            {
                                foreach (var live_chat_notice in live_chat_notice_list)
                                {

                                    // Each notice holds its own user list under
                                    // live_chat_notice_data, and every user in it becomes a
                                    // separate member entry.
                                    JArray live_chat_notice_data = (JArray)((JObject)((JObject)live_chat_notice)["live_chat_notice_data"])["user_list"];
                                    if (live_chat_notice_data != null && live_chat_notice_data.Count > 0)
                                    {
                                        foreach (var live_chat_notice_item in live_chat_notice_data)
                                        {
                                            JObject ccjo = (JObject)live_chat_notice_item;
                                            string current_user_nickname = (ccjo["nickname"]).ToString();
                                            MemberMessageEnt memberMessageEnt = new MemberMessageEnt((int)Live.拼多多直播);
                                            memberMessageEnt.setDataInfo(current_user_nickname);
                                            Dictionary<string, object> msg = memberMessageEnt.toFormatDictionary();
                                            ConnectManager.Instance.send(SocketMessage.getSubtitle(msg));
                                        }
                                    }
                                }
                            }

                            break;

                    }
                }

            }
        }

        /// <summary>
        /// 处理alipay消息
        /// </summary>
        /// <returns></returns>
        private void DecodeMessage4alipay(string decodedString)
        {
            FPLogger.WriteToConsole("解码后的字符串: " + decodedString, ConsoleColor.White);
            // The greedy pattern with Singleline spans from the first '{' to the last '}', even
            // across line breaks, so text before and after the JSON is discarded.
            string pattern = @"\{.*\}";
            Match match = Regex.Match(decodedString, pattern, RegexOptions.Singleline);
            // 判断是否找到匹配的字符串
            if (match.Success)
            {
                string extractedString = match.Value;

                try {
                    JObject alipayJo = JObject.Parse(extractedString);
                    // One object can carry both a userEnterMessage and a commentMessage; each is
                    // checked and handled independently, and a parse failure drops both.
                    if (alipayJo.ContainsKey("userEnterMessage"))
                    {
                        JToken content = alipayJo["userEnterMessage"]["content"];
                        JToken nickName = alipayJo["userEnterMessage"]["userName"];

                        MemberMessageEnt memberMessageEnt = new MemberMessageEnt((int)Live.支付宝直播);
                        memberMessageEnt.setDataInfo(nickName.ToString());
                        Dictionary<string, object> msg = memberMessageEnt.toFormatDictionary();
                        ConnectManager.Instance.send(SocketMessage.getSubtitle(msg));
                        FPLogger.WriteToConsole(memberMessageEnt.toString(), ConsoleColor.White);
                    }
                    if (alipayJo.ContainsKey("commentMessage"))
                    {
                        string commentId = (string)alipayJo["commentMessage"]["commentId"];
                        string userName = (string)alipayJo["commentMessage"]["userName"];
                        string contetStr = (string)alipayJo["commentMessage"]["content"];

                        var chatMessageEnt = new ChatMessageEnt((int)Live.支付宝直播);
                        chatMessageEnt.setDataInfo(userName, contetStr);
                        Dictionary<string, object> msg = chatMessageEnt.toFormatDictionary();
                        ConnectManager.Instance.send(SocketMessage.getSubtitle(msg));

                        proxyDelegateFun.Invoke(new MessageInfo { NikeName = chatMessageEnt.NickName, Content = chatMessageEnt.Content });
                    }
                }
                catch (Exception)
                {
                }

            }
            else
            {
                FPLogger.WriteToConsole("未找到匹配的JSON数据", ConsoleColor.White);
            }

        }

        /// <summary>
        /// Dispatches each message of a Response by its Method name; each payload is a further
        /// protobuf parsed per type.
        /// </summary>
        private void DecodeMessage4tiktok(Response response)
        {

            foreach (Message message in response.Messages)
            {

                switch (message.Method)
                {
                    case "WebcastMemberMessage":
                        // Member messages are throttled through curTime: one is sent only if more
                        // than 10 seconds have passed, and sending resets curTime. Example: after
                        // a reset long before, arrivals at 0 s, 3 s and 11 s send the first, drop
                        // the second (3 s since) and send the third (11 s since).
                        TimeSpan ts1 = DateTime.Now - curTime;
                        if (ts1.TotalSeconds > 10)
                        {
                            MemberMessageEnt memberMessageEnt = new MemberMessageEnt((int)Live.tiktok);
                            TikTok.WebcastMemberMessage msg2 = TikTok.WebcastMemberMessage.Parser.ParseFrom(message.Payload);

                            memberMessageEnt.setDataInfo(msg2.User.Nickname);
                            Dictionary<string, object> msg = memberMessageEnt.toFormatDictionary();
                            ConnectManager.Instance.send(SocketMessage.getSubtitle(msg));

                            curTime = DateTime.Now;

                            FPLogger.WriteToConsole(memberMessageEnt.toString(), ConsoleColor.Blue);
                        }
                        break;
                    case "WebcastChatMessage":
                        // Chat uses setChatInfo with the user's nickname and the Comment field and
                        // is the only type here that also reaches the callback.
                        var chatMessageEnt = new ChatMessageEnt((int)Live.tiktok);
                        TikTok.WebcastChatMessage chatMsg = TikTok.WebcastChatMessage.Parser.ParseFrom(message.Payload);
                        chatMessageEnt.setChatInfo(chatMsg.User.Nickname, chatMsg.Comment);
                        SocketMessage m = SocketMessage.getSubtitle(chatMessageEnt.toFormatDictionary());
                        ConnectManager.Instance.send(m);
                        proxyDelegateFun.Invoke(new MessageInfo { NikeName = chatMessageEnt.NickName, Content = chatMessageEnt.Content });
                        FPLogger.WriteToConsole("tiktok WebcastChatMessage: "+ chatMessageEnt.Content, ConsoleColor.White);
                        break;
                    case "WebcastLikeMessage":
                        LikeMessageEnt likeMessageEnt = new LikeMessageEnt((int)Live.tiktok);
                        // The like entity reads the raw payload itself rather than receiving
                        // parsed fields.
                        likeMessageEnt.setPayLoad(message.Payload);

                        Dictionary<string, object> msg1 = likeMessageEnt.toFormatDictionary();
                        ConnectManager.Instance.send(SocketMessage.getSubtitle(msg1));

                        break;
                    case "WebcastGiftMessage":
                        GiftMessageEnt giftMessageEnt = new GiftMessageEnt((int)Live.tiktok);

                        TikTok.WebcastGiftMessage msg3 = TikTok.WebcastGiftMessage.Parser.ParseFrom(message.Payload);

                        // The gift name passed on is the text form of GiftExtra, alongside the
                        // sender's nickname.
                        giftMessageEnt.setGiftInfo(msg3.User.Nickname, msg3.GiftExtra.ToString());

                        Dictionary<string, object> msg4 = giftMessageEnt.toFormatDictionary();
                        ConnectManager.Instance.send(SocketMessage.getSubtitle(msg4));

                        FPLogger.WriteToConsole(giftMessageEnt.toString(), ConsoleColor.Blue);

                        break;
                    // Room-user-seq and fans-club messages, like any unknown method, produce
                    // nothing.
                    case "WebcastRoomUserSeqMessage":
                        break;
                    case "WebcastFansclubMessage":
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Uses the same dispatch as DecodeMessage4tiktok, but the entities decode payloads through
        /// setPayLoad. Each entity carries MainWindow.liveType as its platform code, so one decoder
        /// serves whichever live type is selected.
        /// </summary>
        private void DecodeMessage4douyin(Response response)
        {

            foreach (Message message in response.Messages)
            {
                FPLogger.WriteToConsole("抖音6："+ message.Method, ConsoleColor.White);
                switch (message.Method)
                {
                    case "WebcastMemberMessage":
                        // This is the same curTime 10-second throttle used by the tiktok decoder
                        // and by the exception handler, so all three share one window.
                        TimeSpan ts1 = DateTime.Now - curTime;
                        if (ts1.TotalSeconds > 10)
                        {
                            MemberMessageEnt memberMessageEnt = new MemberMessageEnt((int)MainWindow.liveType);
                            memberMessageEnt.setPayLoad(message.Payload);
                            Dictionary<string, object> msg = memberMessageEnt.toFormatDictionary();
                            ConnectManager.Instance.send(SocketMessage.getSubtitle(msg));

                            curTime = DateTime.Now;

                            FPLogger.WriteToConsole("欢迎新人" + memberMessageEnt.toString(), ConsoleColor.White);
                        }
                        break;
                    case "WebcastChatMessage":
                        var chatMessageEnt = new ChatMessageEnt((int)MainWindow.liveType);
                        chatMessageEnt.setPayLoad(message.Payload);
                        SocketMessage m = SocketMessage.getSubtitle(chatMessageEnt.toFormatDictionary());
                        ConnectManager.Instance.send(m);
                        proxyDelegateFun.Invoke(new MessageInfo { NikeName = chatMessageEnt.NickName, Content = chatMessageEnt.Content });
                        FPLogger.WriteToConsole(chatMessageEnt.toString(), ConsoleColor.Blue);
                        break;
                    case "WebcastLikeMessage":
                        LikeMessageEnt likeMessageEnt = new LikeMessageEnt((int)MainWindow.liveType);
                        likeMessageEnt.setPayLoad(message.Payload);

                        Dictionary<string, object> msg1 = likeMessageEnt.toFormatDictionary();
                        ConnectManager.Instance.send(SocketMessage.getSubtitle(msg1));

                        break;
                    case "WebcastGiftMessage":
                        GiftMessageEnt giftMessageEnt = new GiftMessageEnt((int)MainWindow.liveType);

                        giftMessageEnt.setPayLoad(message.Payload);

                        Dictionary<string, object> msg2 = giftMessageEnt.toFormatDictionary();
                        ConnectManager.Instance.send(SocketMessage.getSubtitle(msg2));

                        FPLogger.WriteToConsole(giftMessageEnt.toString(), ConsoleColor.White);

                        break;
                    case "WebcastRoomUserSeqMessage":
                        break;
                    case "WebcastFansclubMessage":
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Looks for data.live_video_comment_create_subscribe.comment and returns quietly if data
        /// or the subscribe key is absent. A comment lacking preferred_body or user makes the
        /// indexing throw into the caller's catch.
        /// </summary>
        private void DecodeMessage4facebook(JObject jo)
        {
            JToken dataObj = jo["data"];
            if (dataObj == null)
            {
                return;
            }
            JToken lvco = dataObj["live_video_comment_create_subscribe"];
            if (lvco == null)
            {
                return;
            }
            JToken commentObj = lvco["comment"];
            JToken prefertBody = commentObj["preferred_body"]["text"];
            JToken user = commentObj["user"]["name"];
            string nickname1 = user.ToString();
            string nickContent1 = prefertBody.ToString();
            FPLogger.WriteToConsole("====================================", ConsoleColor.White);
            FPLogger.WriteToConsole(nickname1, ConsoleColor.White);
            FPLogger.WriteToConsole(nickContent1, ConsoleColor.White);

            var chatMessageEnt = new ChatMessageEnt((int)Live.fackbook);
            chatMessageEnt.setDataInfo(nickname1, nickContent1);
            Dictionary<string, object> msg = chatMessageEnt.toFormatDictionary();
            ConnectManager.Instance.send(SocketMessage.getSubtitle(msg));

            proxyDelegateFun.Invoke(new MessageInfo { NikeName = chatMessageEnt.NickName, Content = chatMessageEnt.Content });
        }

        /// <summary>
        /// Only chat_group_message objects are handled. body.type selects a join, which becomes a
        /// member entry, or a viewer or anchor message, both emitted identically as chat.
        /// </summary>
        private void DecodeMessage4JD(JObject jo)
        {
            JToken typeObj = jo["type"];
            if (typeObj == null)
            {
                return;
            }
            if (typeObj.ToString() == "chat_group_message")
            {
                JObject bodyJ = (JObject)jo["body"];
                string type = bodyJ["type"].ToString();
                if (type == "join_live_broadcast")
                {
                    string nickName = bodyJ["nickName"].ToString();

                    MemberMessageEnt memberMessageEnt = new MemberMessageEnt((int)Live.京东直播_小店);
                    memberMessageEnt.setDataInfo(nickName);
                    Dictionary<string, object> msg = memberMessageEnt.toFormatDictionary();
                    ConnectManager.Instance.send(SocketMessage.getSubtitle(msg));

                }
                else if (type == "viewer_send_message")
                {
                    string nickName = bodyJ["nickName"].ToString();
                    string contentStr = bodyJ["content"].ToString();

                    var chatMessageEnt = new ChatMessageEnt((int)Live.京东直播_小店);
                    chatMessageEnt.setDataInfo(nickName, contentStr);
                    Dictionary<string, object> msg = chatMessageEnt.toFormatDictionary();
                    ConnectManager.Instance.send(SocketMessage.getSubtitle(msg));

                    proxyDelegateFun.Invoke(new MessageInfo { NikeName = chatMessageEnt.NickName, Content = chatMessageEnt.Content });

                }
                else if (type == "anchor_send_message")
                {
                    string nickName = bodyJ["nickName"].ToString();
                    string contentStr = bodyJ["content"].ToString();

                    var chatMessageEnt = new ChatMessageEnt((int)Live.京东直播_小店);
                    chatMessageEnt.setDataInfo(nickName, contentStr);
                    Dictionary<string, object> msg = chatMessageEnt.toFormatDictionary();
                    ConnectManager.Instance.send(SocketMessage.getSubtitle(msg));

                    proxyDelegateFun.Invoke(new MessageInfo { NikeName = chatMessageEnt.NickName, Content = chatMessageEnt.Content });

                }
            }
        }

        public void TestDecode()
        {
        }

        /// <summary>
        /// Parses the outer KSMessage first, outside the try, to read Type and SubType, then
        /// reparses the same bytes with the message type that matches them.
        /// </summary>
        private void DecodeMessage4KuaiShou(byte[] byteArray)
        {

            var msg = KSMessage.Parser.ParseFrom(byteArray);
            var test = msg.Data.ToBase64();
            FPLogger.WriteToConsole($"ks message type:{msg.Type},subType:{msg.SubType}, origin64:{test}", ConsoleColor.Yellow);
            try
            {
               
                // Type 310 can carry a comment, a like and a gift at once; each part that is
                // present produces its own entry.
                if(msg.Type == 310)
                    {
                    var ksCommentMsg =KSMessage_Comment.Parser.ParseFrom(byteArray);
                    FPLogger.WriteToConsole($"ks message:{ksCommentMsg}", ConsoleColor.Yellow);

                    if (ksCommentMsg?.Data1?.Data2 != null)
                    {
                        var chatMessageEnt = new ChatMessageEnt((int)Live.快手直播);
                        chatMessageEnt.setDataInfo(ksCommentMsg.Data1.Data2.User.Name, ksCommentMsg.Data1.Data2.Text);
                        Dictionary<string, object> msg2 = chatMessageEnt.toFormatDictionary();
                        ConnectManager.Instance.send(SocketMessage.getSubtitle(msg2));

                        proxyDelegateFun.Invoke(new MessageInfo { NikeName = chatMessageEnt.NickName, Content = chatMessageEnt.Content });
                    }

                    var likeUser = ksCommentMsg?.Data1?.Like?.LikeUser;
                    
                    if (likeUser != null)
                    {
                        LikeMessageEnt likeMessageEnt = new LikeMessageEnt((int)Live.快手直播);
                        // Each like is reported with a count of "1", since one frame names one
                        // liking user.
                        likeMessageEnt.setLikeInfo(likeUser.Name, "1");
                        Dictionary<string, object> msg3 = likeMessageEnt.toFormatDictionary();
                        ConnectManager.Instance.send(SocketMessage.getSubtitle(msg3));
                        FPLogger.WriteToConsole("ks message add like:" + likeUser.Name, ConsoleColor.Blue);
                    }

                    var giftUser = ksCommentMsg?.Data1?.Gift?.GiftUser;
                    if (giftUser != null)
                    {
                        GiftMessageEnt giftMessageEnt = new GiftMessageEnt((int)Live.快手直播);
                        // The gift count is converted to text and sent with the giver's name.
                        giftMessageEnt.setGiftInfo(giftUser.Name, ksCommentMsg?.Data1?.Gift?.GiftCount.ToString());
                        Dictionary<string, object> msg4 = giftMessageEnt.toFormatDictionary();
                        ConnectManager.Instance.send(SocketMessage.getSubtitle(msg4));
                        FPLogger.WriteToConsole("ks message add gift:" + giftUser.Name, ConsoleColor.Blue);
                    }

                    
                }
                else if (msg.Type == 510)
                {
                    // For type 510, subtype 1 keeps the welcome in the frame itself. Subtype 2
                    // stores it compressed in Data, which is decompressed before parsing.
                    if(msg.SubType == 1)
                    {
                        var ksWelcomMsg = KSMessage_Welcome.Parser.ParseFrom(byteArray); 
                        FPLogger.WriteToConsole($"ks message:{ksWelcomMsg}", ConsoleColor.Yellow);
                        var user = ksWelcomMsg?.Data1?.Data2?.Data3;
                        if (user != null)
                        {
                            MemberMessageEnt memberMessageEnt = new MemberMessageEnt((int)Live.快手直播);
                            memberMessageEnt.setDataInfo(user.Name);
                            Dictionary<string, object> msg9 = memberMessageEnt.toFormatDictionary();
                            ConnectManager.Instance.send(SocketMessage.getSubtitle(msg9));
                            FPLogger.WriteToConsole("ks message welcom ==1:" + user.Name, ConsoleColor.Blue);
                        }

                    }else if(msg.SubType == 2)
                    {
                        var byte1 = ByteUtil.Decompress(msg.Data.ToArray());

                        var ksWelcomMsg = KSPayload_Welcome.Parser.ParseFrom(byte1); 
                        FPLogger.WriteToConsole($"ks message:{ksWelcomMsg}", ConsoleColor.Yellow);
                        var user = ksWelcomMsg?.Data?.Data2;
                        if (user != null)
                        {
                            MemberMessageEnt memberMessageEnt = new MemberMessageEnt((int)Live.快手直播);
                            memberMessageEnt.setDataInfo(user.Name);
                            Dictionary<string, object> msg9 = memberMessageEnt.toFormatDictionary();
                            ConnectManager.Instance.send(SocketMessage.getSubtitle(msg9));
                            FPLogger.WriteToConsole("ks message welcome ==2:" + user.Name, ConsoleColor.Blue);
                        }
                    }
                    
                }

            }
            catch (Exception e1)
            {
                FPLogger.WriteToConsole("ks message error:" + e1.Message, ConsoleColor.Red);
                // On any failure the raw frame is saved in the working directory, named by its
                // type, subtype and length. Example: a 512-byte frame of type 310, subtype 0
                // becomes kuaishou-310-0-512.byte, and a later frame with the same three values
                // overwrites it.
                File.WriteAllBytes($"kuaishou-{msg.Type}-{msg.SubType}-{byteArray.Length}.byte", byteArray);
            }
        }

        private Task OnBeforeTunnelConnectResponse(object sender, TunnelConnectSessionEventArgs e)
        {
            return Task.CompletedTask;
        }

       

        /// <summary>
        /// Runs before each request is forwarded. It can strip headers, choose the local binding or
        /// upstream proxy, or answer the request locally.
        /// </summary>
        private async Task OnRequest(object sender, SessionEventArgs e)
        {
            if (e.HttpClient.Request.Url.Contains("myws.alipay.com/websocket"))
            {
                FPLogger.WriteToConsole(e.HttpClient.Request.Url, ConsoleColor.White);
                foreach (var item in e.HttpClient.Request.Headers)
                {
                    string key = item.Name;
                    // A header name matches when it is a case-sensitive substring of
                    // "Sec-WebSocket-Extensions". Without the extension offer the server cannot
                    // negotiate a WebSocket extension such as compression, so frames arrive in the
                    // plain form the decoders read.
                    if ("Sec-WebSocket-Extensions".Contains(key))
                    {
                        e.HttpClient.Request.Headers.RemoveHeader(key);
                    }
                }
                FPLogger.WriteToConsole(e.HttpClient.Request.HeaderText, ConsoleColor.White);
            }
            else if (e.HttpClient.Request.Url.Contains("xiaohongshu.com"))
            {
                foreach (var item in e.HttpClient.Request.Headers)
                {
                    string key = item.Name;
                    // Same header stripping as the branch above, for xiaohongshu.com URLs, logging
                    // the URL and header name when one is removed.
                    if ("Sec-WebSocket-Extensions".Contains(key))
                    {
                        FPLogger.WriteToConsole(e.HttpClient.Request.Url, ConsoleColor.White);
                        FPLogger.WriteToConsole(key, ConsoleColor.White);
                        e.HttpClient.Request.Headers.RemoveHeader(key);
                    }
                }
            }
            // Same rule as in OnBeforeTunnelConnectRequest: a non-loopback client-side address
            // becomes the local binding for the upstream connection.
            var connectAddress = e.ClientLocalEndPoint.Address;
            if (!connectAddress.Equals(System.Net.IPAddress.Loopback) && !connectAddress.Equals(System.Net.IPAddress.IPv6Loopback))
            {
                //Utilize single internal Ethernet interface for all proxy requests.
                e.HttpClient.UpStreamEndPoint = new System.Net.IPEndPoint(connectAddress, 0);
            }

            if (e.HttpClient.Request.Url.Contains("yahoo.com"))
            {
                // Requests whose URL contains yahoo.com are chained through an upstream proxy at
                // localhost port 8888.
                e.CustomUpStreamProxy = new ExternalProxy("localhost", 8888);
            }

            // Requests whose URL contains douyincdn.com or api/2221/envelope are answered locally
            // with a small HTML page, and the server is not contacted.
            if (e.HttpClient.Request.Url.Contains("douyincdn.com") ||
                e.HttpClient.Request.Url.Contains("api/2221/envelope")
            )
            {
                    e.Ok("<!DOCTYPE html><html><body><h1>Website Blocked</h1><p>Blocked by titanium web proxy.</p></body></html>");
            }

        }

        private async Task MultipartRequestPartSent(object sender, MultipartRequestPartSentEventArgs e)
        {
            var session = (SessionEventArgs)sender;
        }

        /// <summary>
        /// Runs when a response header arrives and applies a fixed order of URL checks. Several
        /// checks can match one response, and an early return in the WeChat branches skips
        /// everything after it, including the event-stream setup.
        /// </summary>
        private async Task OnResponse(object sender, SessionEventArgs e)
        {
            //判断是否UpgradeToWebSocket
            if (e.HttpClient.ConnectRequest?.TunnelType == TunnelType.Websocket)
            {
                // For WebSocket upgrades, frames are delivered later through
                // WebSocket_DataReceived; nothing is read here.
                e.DataReceived += WebSocket_DataReceived;
            }
            else if (e.HttpClient.ConnectRequest?.TunnelType == TunnelType.Https)
            {
                var extension = Path.GetExtension(e.HttpClient.Request.RequestUri.AbsolutePath);
                // Paths containing both api/v1/session and join, and the two sg-live paths below,
                // get a substitute 200 page, and the server connection is closed.
                if(e.HttpClient.Request.RequestUri.AbsolutePath.Contains("api/v1/session")  && e.HttpClient.Request.RequestUri.AbsolutePath.Contains("join"))
                {
                    e.Respond(new OkResponse(Encoding.UTF8.GetBytes("<!DOCTYPE html><html><body><h1>Image is blocked</h1><p>Blocked by Titanium</p></body></html>"))
                    {
                        HttpVersion = e.HttpClient.Request.HttpVersion
                    });
                    e.TerminateServerConnection();
                }
                if (e.HttpClient.Request.RequestUri.AbsolutePath.Contains("/livestreaming/sg-live") || e.HttpClient.Request.RequestUri.AbsolutePath.Contains("/live/sg-live"))
                {
                    e.Respond(new OkResponse(Encoding.UTF8.GetBytes("<!DOCTYPE html><html><body><h1>Image is blocked</h1><p>Blocked by Titanium</p></body></html>"))
                    {
                        HttpVersion = e.HttpClient.Request.HttpVersion
                    });
                    e.TerminateServerConnection();
                }

                if(MainWindow.liveType != Live.小红书直播)
                {
                    // Except in Live.小红书直播 mode, .gif, .png and .jpg paths inside decrypted HTTPS
                    // tunnels get the same substitute page. The extension comes from the path
                    // alone, so a query string does not change it.
                    if (extension == ".gif" || extension == ".png" || extension == ".jpg")
                    {
                        e.Respond(new OkResponse(Encoding.UTF8.GetBytes("<!DOCTYPE html><html><body><h1>Image is blocked</h1><p>Blocked by Titanium</p></body></html>"))
                        {
                            HttpVersion = e.HttpClient.Request.HttpVersion
                        });
                        e.TerminateServerConnection();
                    }
                }
               

            }

            if (e.HttpClient.Request.RequestUri.Host.Equals("live-assistant.xiaohongshu.com") 
                && e.HttpClient.Request.RequestUri.AbsolutePath.Contains("/api/sns/red/live/manager/v1/data/room/profile/core")
            )
            {

                // The body is read and the same bytes are set as the body to send on before it is
                // read again as a string.
                var res = await e.GetResponseBody();
                e.SetResponseBody(res);

                string data = await e.GetResponseBodyAsString();

                dynamic response = JsonConvert.DeserializeObject(data);
                // A msg of "缺失登录凭证, 请重新登录" (login credentials missing, please log in again)
                // reports Loign(0) to the listener.
                if (((string)response.msg).Equals("缺失登录凭证, 请重新登录"))
                {
                    pcc.Loign(0);
                }


                FPLogger.WriteToConsole(data, ConsoleColor.Yellow);


            }

            //判断是否登陆
            if (e.HttpClient.Request.RequestUri.Host.Equals("customer.xiaohongshu.com")
                 && (e.HttpClient.Request.RequestUri.AbsolutePath.Contains("/api/cas/loginWithVerifyCode")
                 || e.HttpClient.Request.RequestUri.AbsolutePath.Contains("/api/cas/generateQrCode"))
            )
            {
                var res = await e.GetResponseBody();
                e.SetResponseBody(res);

                string data = await e.GetResponseBodyAsString();
                dynamic response = JsonConvert.DeserializeObject(data);
                string alertMsg = response?.alertMsg;
                // Loign(1) is reported only when alertMsg equals "操作成功" (operation succeeded).
                if (alertMsg != null && alertMsg.Equals("操作成功"))
                {
                    pcc.Loign(1);
                }
                FPLogger.WriteToConsole(data, ConsoleColor.Yellow);

            }

            if (e.HttpClient.Request.RequestUri.Host.Equals("passport.vip.com")
                && e.HttpClient.Request.RequestUri.AbsolutePath.Contains("bLogin/qrLogin/checkStatus")
            )
            {
                var res = await e.GetResponseBody();
                e.SetResponseBody(res);


                string data = await e.GetResponseBodyAsString();
                dynamic response = JsonConvert.DeserializeObject(data);
                // For this QR login check, a status of "CONFIRMED" reports Loign(1); other
                // statuses are only logged.
                string status = response?.status;
                if (status != null && status.Equals("CONFIRMED"))
                {
                    pcc.Loign(1);
                }
                FPLogger.WriteToConsole(data, ConsoleColor.Yellow);

                FPLogger.WriteToConsole(status, ConsoleColor.Yellow);



            }

            // For this endpoint and the meituan verify endpoint below, any response, whatever its
            // content or status, reports Loign(1).
            if (e.HttpClient.Request.RequestUri.Host.Equals("login.alibaba.com")
                 && e.HttpClient.Request.RequestUri.AbsolutePath.Contains("newlogin/login")
            )
            {
                pcc.Loign(1);
            }

            if (e.HttpClient.Request.RequestUri.Host.Equals("verify.meituan.com")
                 && e.HttpClient.Request.RequestUri.AbsolutePath.Contains("/v2/ext_api/login/verify")
            )
            {
                pcc.Loign(1);
            }

            // For fmessage.alibaba.com, bodies on receive and message/subscribe paths are read and
            // restored, but only the subscribe body is logged.
            if (e.HttpClient.Request.RequestUri.Host.Contains("fmessage.alibaba.com"))
            {                
                if (e.HttpClient.Request.RequestUri.AbsolutePath.Contains("receive"))
                {
                    var res = await e.GetResponseBody();
                    e.SetResponseBody(res);

                    string data = await e.GetResponseBodyAsString();

                }
                else if (e.HttpClient.Request.RequestUri.AbsolutePath.Contains("message/subscribe"))
                {
                    var res = await e.GetResponseBody();
                    e.SetResponseBody(res);

                    string data = await e.GetResponseBodyAsString();
                    FPLogger.WriteToConsole(data, ConsoleColor.Yellow);
                }

              
            }

            if (e.HttpClient.Request.RequestUri.Host.Contains("webcast.tiktok.com"))
            {
                FPLogger.WriteToConsole($"tiktok request: {e.HttpClient.Request.RequestUri}", ConsoleColor.Blue);
            }

            // Body-based decoding runs only for GET and POST responses with status 200; other
            // methods and statuses go straight to the event-stream check.
            if ((e.HttpClient.Request.Method == "GET" || e.HttpClient.Request.Method == "POST")
             && e.HttpClient.Response.StatusCode == 200)
            {
                // HTML bodies are read and written back unchanged.
                if (e.HttpClient.Response.ContentType != null && e.HttpClient.Response.ContentType.Trim().ToLower().Contains("text/html"))
                {
                    var bodyBytes = await e.GetResponseBody();
                    e.SetResponseBody(bodyBytes);

                    string body = await e.GetResponseBodyAsString();
                    e.SetResponseBodyString(body);
                }

                if (e.HttpClient.Response.ContentType != null && e.HttpClient.Response.ContentType.Trim().ToLower().Contains("application/octet-stream"))
                {
                    // liveshowstatic bodies are labelled octet-stream but are parsed as UTF-8 JSON
                    // with list[].messages[]. Each message object goes to DecodeMessage4baidu.
                    if (e.HttpClient.Request.RequestUri.AbsolutePath.Contains("liveshowstatic"))
                    {

                        watchDogThread.UpdateCurTime();


                        var bodyBytes = await e.GetResponseBody();

                        JObject jo = JObject.Parse(Encoding.UTF8.GetString(bodyBytes));

                        JArray list = (JArray)jo["list"];
                        if (list != null && list.Count > 0)
                        {

                            foreach (var item in list)
                            {
                                JArray messages = (JArray)item["messages"];
                                if (messages != null && messages.Count > 0)
                                {
                                    foreach (var ccjo in messages)
                                    {
                                        DecodeMessage4baidu((JObject)ccjo);
                                    }
                                }
                            }


                        }
                    }
                }
                //落地页请求
                if (e.HttpClient.Response.ContentType != null && e.HttpClient.Response.ContentType.Trim().ToLower().Contains("application/json"))
                {
                    ///百家
                    if (e.HttpClient.Request.RequestUri.AbsolutePath.Contains("api/v1/fetch/chatroom"))
                    {
                        watchDogThread.UpdateCurTime();
                        // The chatroom response holds data.message, whose items each carry msgs.
                        // Each msg's content is itself a JSON string with type and content fields.
                        var res = await e.GetResponseBody();

                        var decodedStr = Encoding.UTF8.GetString(res);

                        var jo = JsonConvert.DeserializeObject<JObject>(decodedStr);

                        var errno = jo["code"].Value<int>();
                        var error_msg = jo["msg"].Value<string>();
                        var list = jo["data"].Value<JObject>()["message"];
                        foreach (var item in list)
                        {
                            var msgs = item["msgs"].Value<JArray>();
                            foreach (var comments in msgs)
                            {
                                var id = comments["id"].Value<long>();
                                var uid = comments["uid"].Value<int>();
                                var nickname = comments["nickname"].Value<string>();
                                var content = comments["content"].Value<string>();
                                // The content string is parsed twice, once for its type and once
                                // for its text, and only the text is emitted.
                                var type = JsonConvert.DeserializeObject<JObject>(comments["content"].Value<string>())["type"].Value<int>();
                                var textContent = JsonConvert.DeserializeObject<JObject>(comments["content"].Value<string>())["content"].Value<string>();
                                FPLogger.WriteToConsole($"ID: {id}, UID: {uid}, Nickname: {nickname}", ConsoleColor.White);
                                FPLogger.WriteToConsole($"Content Type: {type}, Content Value: {textContent}", ConsoleColor.White);
                                var chatMessageEnt = new ChatMessageEnt((int)Live.百家直播);
                                chatMessageEnt.setChatInfo(nickname, textContent, false);
                                Dictionary<string, object> msg = chatMessageEnt.toFormatDictionary();
                                ConnectManager.Instance.send(SocketMessage.getSubtitle(msg));
                                proxyDelegateFun.Invoke(new MessageInfo { NikeName = chatMessageEnt.NickName, Content = chatMessageEnt.Content });

                            }
                        }

                        FPLogger.WriteToConsole(decodedStr, ConsoleColor.White);
                    }

                    ///途虎直播
                    if (e.HttpClient.Request.RequestUri.AbsolutePath.Contains("vis/api/discuss/list"))
                    {
                        watchDogThread.UpdateCurTime();
                        var res = await e.GetResponseBody();


                        // Both discuss/list paths share DecodeMessage4Vip and differ only in the
                        // platform code: vis/ uses Live.唯品会直播 and store/ uses Live.唯品会手机直播.
                        JArray data = (JArray)JsonConvert.DeserializeObject<JObject>(Encoding.UTF8.GetString(res))["data"]["list"];
                        if (data != null && data.Count > 0)
                        {
                            foreach (var comments in data)
                            {
                                DecodeMessage4Vip((JObject)comments, (int)Live.唯品会直播);


                            }
                        }

                    }

                    if (e.HttpClient.Request.RequestUri.AbsolutePath.Contains("store/api/discuss/list"))
                    {
                        watchDogThread.UpdateCurTime();
                        var res = await e.GetResponseBody();


                        JArray data = (JArray)JsonConvert.DeserializeObject<JObject>(Encoding.UTF8.GetString(res))["data"]["list"];
                        if (data != null && data.Count > 0)
                        {
                            foreach (var comments in data)
                            {
                                DecodeMessage4Vip((JObject)comments, (int)Live.唯品会手机直播);


                            }
                        }

                    }

                    ///快手小店
                    if (e.HttpClient.Request.RequestUri.AbsolutePath.Contains("api/anchor/comment/info"))
                    {
                        watchDogThread.UpdateCurTime();
                        var res = await e.GetResponseBody();

                        e.SetResponseBody(res);

                        var body = await e.GetResponseBodyAsString();

                        // The pattern captures from the first '{' to the last '}' on one line,
                        // removing a JSONP-style wrapper. Example: cb({"data":{}}) yields
                        // {"data":{}}. Without Singleline, the dot does not cross line breaks.
                        var pattern = @".*?({.*}).*";
                        string jsonResult = Regex.Match(body, pattern).Groups[1].ToString();

                        JArray commentInfos = (JArray)((JObject)JsonConvert.DeserializeObject(jsonResult))["data"]["comment_infos"];
                        if (commentInfos != null && commentInfos.Count > 0)
                        {
                            foreach (var comments in commentInfos)
                            {

                                DecodeMessage4buyin((JObject)comments);

                            }
                        }

                    }

                    ///淘宝直播
                    if (e.HttpClient.Request.RequestUri.PathAndQuery.Contains("message/subscribe?"))
                    {
                        // PathAndQuery is tested, so the trailing '?' matches only when
                        // message/subscribe is followed by a query string.
                        var res = await e.GetResponseBody();

                        e.SetResponseBody(res);

                        var body = await e.GetResponseBodyAsString();

                        var pattern = @".*?({.*}).*";
                        string jsonResult = Regex.Match(body, pattern).Groups[1].ToString();

                        JObject json = JObject.Parse(jsonResult);
                        // The watchdog is refreshed only when ret[0] is "SUCCESS::调用成功" (call
                        // succeeded). Comments in data.value are decoded either way.
                        if (((JArray)json["ret"])[0].ToString() == "SUCCESS::调用成功")
                        {
                            watchDogThread.UpdateCurTime();
                        }
                        JArray data = (JArray)((JObject)json["data"])["value"];
                        if (data != null && data.Count > 0)
                        {
                            foreach (var comments in data)
                            {
                                DecodeMessage4alibaba((JObject)comments);


                            }
                        }

                    }

                    ///1688
                    if (e.HttpClient.Request.RequestUri.AbsolutePath.Contains("h5/mtop.alibaba.intl.live.get"))
                    {
                        // The 1688 live.get response has the same ret and data.value layout as
                        // message/subscribe and feeds the same decoder.
                        var res = await e.GetResponseBody();

                        e.SetResponseBody(res);

                        var body = await e.GetResponseBodyAsString();

                        var pattern = @".*?({.*}).*";
                        string jsonResult = Regex.Match(body, pattern).Groups[1].ToString();

                        JObject json = JObject.Parse(jsonResult);
                        if (((JArray)json["ret"])[0].ToString() == "SUCCESS::调用成功")
                        {
                            watchDogThread.UpdateCurTime();
                        }
                        JArray data = (JArray)((JObject)json["data"])["value"];
                        if (data != null && data.Count > 0)
                        {
                            foreach (var comments in data)
                            {
                                DecodeMessage4alibaba((JObject)comments);


                            }
                        }

                    }
                    ///1688
                    if (e.HttpClient.Request.RequestUri.AbsolutePath.Contains("h5/mtop.alibaba.intl.live.queryonlineaudiencelist"))
                    {
                        // The audience list only feeds the user cache through
                        // data.value.enterInfoDTOS; nothing is sent from here.
                        var res = await e.GetResponseBody();

                        e.SetResponseBody(res);

                        var body = await e.GetResponseBodyAsString();

                        var pattern = @".*?({.*}).*";
                        string jsonResult = Regex.Match(body, pattern).Groups[1].ToString();

                        JObject json = JObject.Parse(jsonResult);
                        
                        JArray data = (JArray)((JObject)((JObject)json["data"])["value"])["enterInfoDTOS"];
                        if (data != null && data.Count > 0)
                        {
                            foreach (var comments in data)
                            {
                                NewDecodeMessage4alibaba((JObject)comments);


                            }
                        }

                    }

                    // Anchor-latest comment lists sit under data.comments and go to
                    // DecodeMessage4taobao, with the same success check for the watchdog.
                    if (e.HttpClient.Request.RequestUri.AbsolutePath.Contains("h5/mtop.taobao.iliad.comment.query.anchorlatest"))
                    {
                        var res = await e.GetResponseBody();

                        e.SetResponseBody(res);

                        var body = await e.GetResponseBodyAsString();

                        var pattern = @".*?({.*}).*";
                        string jsonResult = Regex.Match(body, pattern).Groups[1].ToString();

                        JObject json = JObject.Parse(jsonResult);

                        if (((JArray)json["ret"])[0].ToString() == "SUCCESS::调用成功")
                        {
                            watchDogThread.UpdateCurTime();
                        }
                        JArray data = (JArray)((JObject)json["data"])["comments"];
                        if (data != null && data.Count > 0)
                        {
                            foreach (var comments in data)
                            {
                                DecodeMessage4taobao((JObject)comments);


                            }
                        }

                    }

                    ///微信
                    if (e.HttpClient.Request.RequestUri.AbsolutePath.Contains("/cgi-bin/mmfinderassistant-bin/live/msg"))
                    {
                        watchDogThread.UpdateCurTime();
                        var res = await e.GetResponseBody();

                        e.SetResponseBody(res);

                        var body = await e.GetResponseBodyAsString();

                        e.SetResponseBodyString(body);

                        // appMsgList entries are decoded before msgList, and both pass through the
                        // same lastClientMsgId check.
                        JObject datajo = (JObject)JObject.Parse(body)["data"];

                        // A response without data returns from the whole handler, so later checks
                        // in OnResponse, including the event-stream setup, are skipped for it.
                        if(datajo == null) return;

                        JArray msgListdata = datajo["msgList"] as JArray;
                       JArray appMsgList = datajo["appMsgList"] as JArray;

                        DecodeMessage4weixin(appMsgList);

                        DecodeMessage4weixin(msgListdata);
                        

                    }


                    if (e.HttpClient.Request.RequestUri.AbsolutePath.Contains("data/life/live/comment"))
                    {
                        watchDogThread.UpdateCurTime();
                        var res = await e.GetResponseBody();

                        e.SetResponseBody(res);

                        var body = await e.GetResponseBodyAsString();

                        e.SetResponseBodyString(body);

                        // Same early return as the msg branch when data is missing.
                        JObject sphJo = (JObject)JObject.Parse(body)["data"];

                        if(sphJo == null) return;

                        JArray list = (JArray)sphJo["list"];
                        if(list!=null && list.Count > 0)
                        {
                            foreach (var item in list)
                            {
                            string nickname = ((JObject)item)["nickname"].ToString();
                            string user_id = ((JObject)item)["user_id"].ToString();
                            bool fromSelf = false;
                            // fromSelf is true when the comment's user_id equals the sec_uid
                            // captured from a user/info response. Before that capture sec_uid is
                            // null, and every comment counts as from others.
                            if (user_id.Equals(sec_uid))
                            {
                                fromSelf = true;
                            }

                            string avatar = ((JObject)item)["avatar"].ToString();
                            string comment_content = ((JObject)item)["comment_content"].ToString();
                            string is_mark = ((JObject)item)["is_mark"].ToString();
                            string is_forbid = ((JObject)item)["is_forbid"].ToString();
                            var chatMessageEnt = new ChatMessageEnt((int)Live.wechatLiveHelper);
                            chatMessageEnt.setDataInfo(nickname, comment_content, avatar, fromSelf);
                            Dictionary<string, object> msg = chatMessageEnt.toFormatDictionary();
                            ConnectManager.Instance.send(SocketMessage.getSubtitle(msg));
                            proxyDelegateFun.Invoke(new MessageInfo { NikeName = chatMessageEnt.NickName, Content = chatMessageEnt.Content });

                            }

                        }

                    }
                    //主播本人信息
                    if (e.HttpClient.Request.RequestUri.AbsolutePath.Contains("data/life/live/user/info"))
                    {
                        var res = await e.GetResponseBody();

                        e.SetResponseBody(res);

                        var body = await e.GetResponseBodyAsString();

                        e.SetResponseBodyString(body);

                        JObject userJo = JObject.Parse(body);
                        // Stores the anchor's sec_uid for later comment responses; each new
                        // user/info response overwrites it.
                        sec_uid = userJo["sec_uid"].ToString();
                      


                    }


                  
                }

            }

            // "text/event-stream"
            var contentType = e.HttpClient?.Response?.ContentType?.Trim().ToLower();
            // Server-sent event streams are handled by path. message/subscribe only notifies the
            // listener through cpmu, while realtime/connect gets fresh decoder state and the
            // EventStream_DataReceived subscription.
            if (contentType != null && contentType.Contains("text/event-stream"))
            {
                if (e.HttpClient.Request.RequestUri.AbsolutePath.Contains("message/subscribe"))
                {
                    FPLogger.WriteToConsole(contentType + "=============================", ConsoleColor.Yellow);
                    pcc.cpmu();

                } else if (e.HttpClient.Request.RequestUri.AbsolutePath.Contains("realtime/connect"))
                {
                    // The reset returns counter to 0, so the next session's first chunk must pass
                    // the gzip check again and its 205-chunk limit starts over.
                    tsDecoder = new TextStreamDecoder(proxyServer.BufferPool);
                    byteList = new List<byte>();
                    counter = 0;
                    e.DataReceived += EventStream_DataReceived;
                }
            }

        }

        /// <summary>
        /// Stores one audience entry under its aliId through UpdateUserData. Later member and chat
        /// entries for that aliId pick up its country and level.
        /// </summary>
        private void NewDecodeMessage4alibaba(JObject jt)
        {
            var userName = (string)jt["userName"];
            var countryStr = (string)jt["country"];
            // buyerLevelDTO must be present in the entry, and its name becomes the cached Level.
            var levelName = (string)((JObject)jt["buyerLevelDTO"])["name"];
            var aliId = (string)jt["aliId"];

            UserData tempUserData = new UserData() { Name =userName, Country = countryStr, Level =levelName };

            userDataCache.UpdateUserData(aliId, tempUserData); 
        }

        /// <summary>
        /// 处理百家消息
        /// </summary>
        /// <returns></returns>
        private void DecodeMessage4baidu(JObject jt)
        {
            // The message's content object is turned back into text and parsed. Its text field
            // holds yet another JSON string, which is parsed again into jo.
            var jo = JObject.Parse(((JObject.Parse(((JObject)jt["content"]).ToString())["text"])).ToString());
            JToken s1Type = jo["character"];
            if (s1Type == null)
            {
                return;
            }

            // Only character "1005" is treated as a chat; any other value, or a missing field,
            // produces nothing.
            if (s1Type.ToString() == "1005")
            {

                JToken content = jo["content"];
                JToken nickName = jo["name"];

                var chatMessageEnt = new ChatMessageEnt((int)Live.百度直播);
                chatMessageEnt.setChatInfo(nickName.ToString(), content.ToString());
                Dictionary<string, object> msg = chatMessageEnt.toFormatDictionary();
                ConnectManager.Instance.send(SocketMessage.getSubtitle(msg));

                proxyDelegateFun.Invoke(new MessageInfo { NikeName = chatMessageEnt.NickName, Content = chatMessageEnt.Content });

            }
        }

        /// <summary>
        /// type is the platform code chosen by the caller, while fromAccountNick and text supply
        /// the nickname and content.
        /// </summary>
        private void DecodeMessage4Vip(JObject comments, int type)
        {
            JToken nickName = comments["fromAccountNick"];
            JToken content = comments["text"];

            var chatMessageEnt = new ChatMessageEnt(type);
            chatMessageEnt.setChatInfo(nickName.ToString(), content.ToString());
            Dictionary<string, object> msg = chatMessageEnt.toFormatDictionary();
            ConnectManager.Instance.send(SocketMessage.getSubtitle(msg));

            proxyDelegateFun.Invoke(new MessageInfo { NikeName = chatMessageEnt.NickName, Content = chatMessageEnt.Content });


        }

        /// <summary>
        /// Returns the MD5 digest of the string's UTF-8 bytes as 32 lower-case hex characters.
        /// </summary>
        public static string GetMD5(string myString)
        {
            System.Security.Cryptography.MD5CryptoServiceProvider fmd5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
            byte[] byteNew = System.Text.Encoding.UTF8.GetBytes(myString);
            byte[] md5Data = fmd5.ComputeHash(byteNew);

            // Starting from null works because string concatenation treats null as an empty
            // string.
            string destString = null;
            for (int i = 0; i < md5Data.Length; i++)
            {
                // "x2" pads each byte to two lower-case digits, so byte 10 becomes "0a" and byte
                // 255 becomes "ff"; the loop appends all 16 bytes.
                destString += md5Data[i].ToString("x2");
            }
            return destString;
        }

        /// <summary>
        /// 处理快手小店消息
        /// </summary>
        /// <returns></returns>
        private void DecodeMessage4buyin(JObject comments)
        {
            // Each comment_infos element supplies nick_name and content for a Live.快手小店 chat
            // entry.
            JToken nickName = comments["nick_name"];
            JToken content = comments["content"];

            var chatMessageEnt = new ChatMessageEnt((int)Live.快手小店);
            chatMessageEnt.setChatInfo(nickName.ToString(), content.ToString());
            Dictionary<string, object> msg = chatMessageEnt.toFormatDictionary();
            ConnectManager.Instance.send(SocketMessage.getSubtitle(msg));

            proxyDelegateFun.Invoke(new MessageInfo { NikeName = chatMessageEnt.NickName, Content = chatMessageEnt.Content });

        }
    /// <summary>
    /// 处理1688消息
    /// </summary>
    /// <returns></returns>
    private void DecodeMessage4alibaba(JObject comments)
        {

            // One element can carry member notices in components and a chat in liveMsgInfo; both
            // parts are checked.
            JArray components = (JArray)comments["components"];
            if (components != null && components.Count > 0)
            {
                foreach (JObject component in components)
                {
                    JObject data = (JObject)component["data"];
                    if (data == null)
                    {
                        continue;
                    }
                    JObject origin = (JObject)data["origin"];

                    if (origin == null)
                    {
                        continue;
                    }

                    // Only components whose data.origin.noticeBizType is "1004" become member
                    // entries; components without data or origin are skipped.
                    if ((string)origin["noticeBizType"] == "1004")
                    {
                        JObject originContent = (JObject)origin["content"];
                        string name = (string)originContent["nick"];
                        string memberAliId = (string)originContent["aliId"];

                        // A user seen earlier in an audience list is sent with country and level
                        // through setDataInfoALL; an unknown user is sent with name and aliId
                        // only.
                        UserData cacheUserData = userDataCache.GetUserData(memberAliId);
                        if (cacheUserData == null)
                        {
                            MemberMessageEnt memberMessageEnt = new MemberMessageEnt((int)Live.阿里巴巴直播);
                            memberMessageEnt.setDataInfoID(name, memberAliId);
                            Dictionary<string, object> msg = memberMessageEnt.toFormatDictionary();
                            ConnectManager.Instance.send(SocketMessage.getSubtitle(msg));
                            FPLogger.WriteToConsole("aliyun 欢迎新人" + memberMessageEnt.toString(), ConsoleColor.White);
                        }
                        else
                        {
                            MemberMessageEnt memberMessageEnt = new MemberMessageEnt((int)Live.阿里巴巴直播);
                            memberMessageEnt.setDataInfoALL(name, memberAliId,
                                cacheUserData.Country,
                                cacheUserData.Level);
                            Dictionary<string, object> msg = memberMessageEnt.toFormatDictionary();
                            ConnectManager.Instance.send(SocketMessage.getSubtitle(msg));

                            FPLogger.WriteToConsole("aliyun 欢迎新人" + memberMessageEnt.toString(), ConsoleColor.White);
                        }

                    }

                }

            }

            var liveMsgInfo = (JObject)comments["liveMsgInfo"];
            if (liveMsgInfo == null)
            {
                return;
            }
            // An empty liveMsgInfo object, like a missing one, ends processing with no chat entry.
            if (liveMsgInfo.Count == 0)
            {
                return;
            }
            string nickName = liveMsgInfo["nick"].ToString();

            string content = liveMsgInfo["title"].ToString();
            string aliId = liveMsgInfo["aliId"].ToString();

            string productId = "";

            try
            {
                if (liveMsgInfo.ContainsKey("extInfo"))
                {
                    // If extInfo exists but any deeper step is missing, indexing the null token
                    // throws. The catch logs it and productId stays empty.
                    productId = liveMsgInfo["extInfo"]["commentCard"]["parsedMessage"]["data"]["productId"].ToString();

                    FPLogger.WriteToConsole("get productid::" + productId, ConsoleColor.Yellow);
                }

            }
            catch (Exception pe)
            {
                FPLogger.WriteToConsole("get productid error:" + pe.Message, ConsoleColor.Red);
            }

            // The cache decides the form. A cached aliId adds aliId, country and level to
            // setChatInfo; otherwise only nickname, content and false are passed, and productId is
            // set in both cases.
            UserData userData = userDataCache.GetUserData(aliId);
            if (userData == null)
            {
                var chatMessageEnt = new ChatMessageEnt((int)Live.阿里巴巴直播);
                chatMessageEnt.setChatInfo(nickName, content, false);
                chatMessageEnt.productId = productId;
                Dictionary<string, object> msg = chatMessageEnt.toFormatDictionary();
                FPLogger.WriteToConsole(chatMessageEnt.toString(), ConsoleColor.Yellow);

                ConnectManager.Instance.send(SocketMessage.getSubtitle(msg));

                proxyDelegateFun.Invoke(new MessageInfo { NikeName = chatMessageEnt.NickName, Content = chatMessageEnt.Content });

            }
            else
            {
                var chatMessageEnt = new ChatMessageEnt((int)Live.阿里巴巴直播);
                chatMessageEnt.setChatInfo(nickName,
                    content,
                    false,
                    aliId,
                    userData.Country,
                    userData.Level);
                chatMessageEnt.productId = productId;

                Dictionary<string, object> msg = chatMessageEnt.toFormatDictionary();
                FPLogger.WriteToConsole(chatMessageEnt.toString(), ConsoleColor.Yellow);

                ConnectManager.Instance.send(SocketMessage.getSubtitle(msg));

                proxyDelegateFun.Invoke(new MessageInfo { NikeName = chatMessageEnt.NickName, Content = chatMessageEnt.Content });
            }
        }

        /// <summary>
        /// 处理淘宝直播消息
        /// </summary>
        /// <returns></returns>
        private void DecodeMessage4taobao(JObject comments)
        {

            // publisherNick and content of each comment become a Live.淘宝直播 chat entry.
            JToken nickName = comments["publisherNick"];
            JToken content = comments["content"];

            var chatMessageEnt = new ChatMessageEnt((int)Live.淘宝直播);
            chatMessageEnt.setChatInfo(nickName.ToString(), content.ToString());
            Dictionary<string, object> msg = chatMessageEnt.toFormatDictionary();
            ConnectManager.Instance.send(SocketMessage.getSubtitle(msg));

            proxyDelegateFun.Invoke(new MessageInfo { NikeName = chatMessageEnt.NickName, Content = chatMessageEnt.Content });
        }

        /// <summary>
        /// 处理微播消息
        /// </summary>
        /// <returns></returns>
        private void DecodeMessage4weixin(JArray msgListdata)
        {
            // Accepts null because either list may be missing from the response.
            if (msgListdata == null)
            {
                return;
            }

            // Each entry goes through three independent checks: type 1 chat, msgType 20009 gift,
            // and a final 10005 member check. Exceptions in the first two are swallowed per entry.
            foreach (JObject jo in msgListdata)
            {
                // type carries over between the checks. Example: with type 10005 and no msgType,
                // the msgType cast throws before assigning, so the final check sees 10005. With
                // msgType 10005 and no type, the first cast fails, leaving 0, and the second sets
                // 10005.
                int type = 0;
                try { 
                    type = (int)jo["type"];
                if (type == 1)
                {
                    JToken clientMsgIdObj = jo["clientMsgId"];
                    if(clientMsgIdObj != null)
                    {
                        // An entry whose clientMsgId equals the last one is skipped with continue;
                        // any other id replaces lastClientMsgId. Example: ids A, A, B, A send the
                        // first A, B and the last A.
                        if (lastClientMsgId.Equals(clientMsgIdObj.ToString()))
                        {
                            continue;
                        }
                        lastClientMsgId = clientMsgIdObj.ToString();
                    }
                   
                    string nickName = (string)jo["nickname"];
                    string content = (string)jo["content"];

                      JObject FinderLiveContactObj =  (JObject)jo["finderLiveContact"];

                    // from_self comes from finderLiveContact.isSelf when both are present and is
                    // false otherwise.
                    bool from_self = false;
                    if (FinderLiveContactObj != null)
                    {
                        JToken isSelfObj = FinderLiveContactObj["isSelf"];
                        if (isSelfObj != null)
                        {
                            from_self = (bool)isSelfObj;
                        }
                    }
                    else
                    {
                        from_self = false;
                    }
                    var chatMessageEnt = new ChatMessageEnt((int)Live.微信视频号助手);
                    chatMessageEnt.setChatInfo(nickName, content, from_self);
                    Dictionary<string, object> msg = chatMessageEnt.toFormatDictionary();
                    ConnectManager.Instance.send(SocketMessage.getSubtitle(msg));

                    proxyDelegateFun.Invoke(new MessageInfo { NikeName = chatMessageEnt.NickName, Content = chatMessageEnt.Content });


                }
                }
                catch (Exception)
                {
                }
                try
                {

                    type = (int)jo["msgType"];

                    if (type == 20009)
                {
                    JToken clientMsgIdObj = jo["clientMsgId"];
                    if (clientMsgIdObj != null)
                    {
                        if (lastClientMsgId.Equals(clientMsgIdObj.ToString()))
                        {
                            continue;
                        }
                        lastClientMsgId = clientMsgIdObj.ToString();
                    }
                    // Gift entries name the sender from fromUserContact.displayNickname and use
                    // the fixed label "礼物" (gift) instead of a gift name.
                    JObject fromUserContact = (JObject)jo["fromUserContact"];
                    string nickName = fromUserContact["displayNickname"].ToString();
                    var giftMessageEnt = new GiftMessageEnt((int)Live.微信视频号助手);

                    giftMessageEnt.setGiftInfo(nickName, "礼物");

                    Dictionary<string, object> msg2 = giftMessageEnt.toFormatDictionary();
                    ConnectManager.Instance.send(SocketMessage.getSubtitle(msg2));

                    FPLogger.WriteToConsole("发送礼物数据" + ParseToString(msg2), ConsoleColor.White);


                }


                }
                catch (Exception)
                {

                }

                if (type == 10005)//新人进入
                {
                    // Uses the same lastClientMsgId check as the chat and gift checks, so one id
                    // list covers all three kinds.
                    JToken clientMsgIdObj = jo["clientMsgId"];
                    if (clientMsgIdObj != null)
                    {
                        if (lastClientMsgId.Equals(clientMsgIdObj.ToString()))
                        {
                            continue;
                        }
                        lastClientMsgId = clientMsgIdObj.ToString();
                    }

                    string nickName = (string)jo["nickname"];

                    MemberMessageEnt memberMessageEnt = new MemberMessageEnt((int)Live.微信视频号助手);
                    memberMessageEnt.setDataInfo(nickName);
                    Dictionary<string, object> msg = memberMessageEnt.toFormatDictionary();
                    ConnectManager.Instance.send(SocketMessage.getSubtitle(msg));

                    FPLogger.WriteToConsole("微信 欢迎新人" + memberMessageEnt.toString(), ConsoleColor.White);

                }

            }
        }

        /// <summary>
        /// Builds key=value pairs joined by '&amp;' in key order from a SortedDictionary copy,
        /// skipping pairs whose key or value text is empty. Example: {b: 2, a: 1} gives
        /// "a=1&amp;b=2".
        /// </summary>
        public static String ParseToString(IDictionary<string, object> parameters)
        {
            StringBuilder postData = new StringBuilder("");
            IEnumerator<KeyValuePair<string, object>> dem = new SortedDictionary<string, object>(parameters).GetEnumerator();
            while (dem.MoveNext())
            {
                var key = dem.Current.Key;
                var value = dem.Current.Value.ToString();
                if (!String.IsNullOrEmpty(key) && !String.IsNullOrEmpty(value))
                {
                    postData.Append(key).Append("=").Append(value).Append("&");
                }
            }
            // Substring drops the trailing '&'. This needs at least one appended pair, since an
            // empty builder gives Substring(0, -1), which throws.
            return postData.ToString().Substring(0, postData.Length - 1);
        }

        private async Task OnAfterResponse(object sender, SessionEventArgs e)
        {
        }

        /// <summary>
        /// Allows overriding default certificate validation logic
        /// </summary>
        public Task OnCertificateValidation(object sender, CertificateValidationEventArgs e)
        {
            // set IsValid to true/false based on Certificate Errors
            if (e.SslPolicyErrors == System.Net.Security.SslPolicyErrors.None)
                e.IsValid = true;

            return Task.CompletedTask;

        }

        /// <summary>
        /// Allows overriding default client certificate selection logic during mutual authentication
        /// </summary>
        public Task OnCertificateSelection(object sender, CertificateSelectionEventArgs e)
        {
            // set e.clientCertificate to override
            return Task.CompletedTask;

        }

        private async Task ListenToConsole()
        {
            while (!CancellationToken.IsCancellationRequested)
            {
                while (consoleMessageQueue.TryDequeue(out var message))
                {
                    var messageColor = message.Item1;
                    if (messageColor == null)
                    {
                        continue;
                    }

                    var originalColor = Console.ForegroundColor;
                    Console.ForegroundColor = messageColor.Value;
                    Console.WriteLine(message.Item2);
                    Console.ForegroundColor = originalColor;
                }

                await Task.Delay(50);
            }
        }

        /// <summary>
        /// Stored in proxyDelegateFun; each call replaces the previous callback.
        /// </summary>
        public void setCallBack(Action<MessageInfo> proxyDelegateFunc)
        {
            this.proxyDelegateFun = proxyDelegateFunc;
        }

        /// <summary>
        /// Stored in pcc; each call replaces the previous listener.
        /// </summary>
        public void setListener(IProxyControllerCallback iProxyControllerCallback)
        {
            this.pcc = iProxyControllerCallback;
        }

        /// <summary>
        /// Notifications sent to the owner: RefreshData after 205 event-stream chunks, Loign(0) or
        /// Loign(1) from login-related responses, and cpmu when a message/subscribe event stream
        /// starts.
        /// </summary>
        public interface IProxyControllerCallback
        {
            void CallbackMethod1(string message);
            void RefreshData();
            void Loign(int value);
            void cpmu();

        }
    }
    
}
