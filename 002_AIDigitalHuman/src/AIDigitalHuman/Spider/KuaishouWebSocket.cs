/*
 * Looks up a Kuaishou live stream id for a streamer. It fetches the streamer's public page with
 * browser-like headers, cuts a JSON blob out of an inline script with a regular expression, and
 * reads the stream id from the GraphQL query cache inside that blob. The call blocks until the
 * response is read, and it throws InvalidOperationException when either the match or the lookup
 * fails.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.WebSockets;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JalveVo.Spider
{
    public class KuaishouWebSocket
    {
        private string apiHost = "https://live.kuaishou.com/live_graphql";
        private string token = "";
        private string cookie = "";
        private string webSocketUrl = "";

        private string liveRoomId = "DEMO000001";
        private string liveUrl = @"https://live.kuaishou.com/u/DEMO000001";
        /// <summary>
        /// Copied onto the HttpClient's default headers in GetUserLiveRoomId, so the page request
        /// carries the same Accept and User-Agent as a desktop browser.
        /// </summary>
        private Dictionary<string, string> headers = new Dictionary<string, string>(){
            {"Accept", @"text/html,application/xhtml+xml,application/xml;q=0.9,image/avif,image/webp,image/apng,*/*;q=0.8,application/signed-exchange;v=b3;q=0.9"},
            {"User-Agent", @"Mozilla/5.0 (Macintosh; Intel Mac OS X 10_15_7) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/107.0.0.0 Safari/537.36"}
        };
        private string userLiveInfo = "";

        //获取直播间ID
        public string GetUserLiveRoomId()
        {
            // Trimming slashes first makes the last segment the user id: ".../u/abc/" becomes
            // ".../u/abc", and the split ends with "abc" rather than an empty string.
            liveUrl = liveUrl.Trim('/');
            string[] urls = liveUrl.Split('/');

            string userId = urls[urls.Length - 1];
            using (HttpClient client = new HttpClient())
            {
                foreach (var item in headers)
                {
                    client.DefaultRequestHeaders.Add(item.Key, item.Value);
                }
               
                // 发送 GET 请求
                HttpResponseMessage response = client.GetAsync(liveUrl).Result;

                // 确保请求成功
                response.EnsureSuccessStatusCode();

                // 读取响应内容
                string responseBody = response.Content.ReadAsStringAsync().Result;
                // Group 1 captures, non-greedily, everything from "__CAPTCHA_INFO__=" up to the
                // first ";" followed by the inline script's self-locating function; that text is
                // parsed as JSON below.
                var prefix = @"__CAPTCHA_INFO__=(.*?);\(function\(\)\{var s;\(s=document\.currentScript\|\|document\.scripts\[document\.scripts\.length-1\]\)\.parentNode\.r";
                Regex re = new Regex(prefix);
                var match = re.Match(responseBody);
                if(match.Success)
                {
                    JObject data = JsonConvert.DeserializeObject<JObject>(match.Groups[1].Value);
                    // The cache key embeds the user id from the URL. For user abc, the lookup is
                    // $ROOT_QUERY.webLiveDetail({"authToken":"","principalId":"abc"}).
                    string key = "$ROOT_QUERY.webLiveDetail({\"authToken\":\"\",\"principalId\":\"" + userId + "\"})";
                    // Null-conditional indexing turns a missing level into null, which reaches the
                    // exception below as an empty id.
                    string liveStreamId = data["clients"]?["graphqlServerClient"]?[key]?["liveStream"]?["json"]?["liveStreamId"]?.ToString();
                    if (string.IsNullOrEmpty(liveStreamId))
                    {
                        throw new InvalidOperationException("liveRoomId获取失败");
                    }
                    return liveStreamId;
                }


                // Reached when the page has no matching script block.
                throw new InvalidOperationException("Regular expression match failed");
            }
        }

        private void onMessage(WebSocket ws, byte[] message)
        {

        }
    }
}
