/*
 * Classifies a page URL as one of the Live platform values by testing fixed regular expressions
 * one after another. It returns the first match, or Live.None when none matches. Each pattern
 * starts with the scheme, then ([\/\w \.-]*), which accepts the '//' and any subdomain before the
 * named host. Regex.IsMatch searches anywhere in the string, and the dots in the host names are
 * unescaped, so each dot also matches any single character.
 */
using FendaTo.Spider.entity;
using System;
using System.Text.RegularExpressions;

namespace JalveVo.win.Utils
{
    public static class RegexUtils
    {
        /// <summary>
        /// A pattern ending in $ requires the URL to stop right after the path, so a query string
        /// or trailing slash breaks the match. Patterns without $ accept any trailing text.
        /// </summary>
        private const string patternweixin = @"(http|https):([\/\w \.-]*)channels.weixin.qq.com/platform/live/liveBuild$";
        private const string patterneosdouyin = @"(http|https):([\/\w \.-]*)eos.douyin.com/livesite/live/current$";
        private const string patternjd = @"(http|https):([\/\w \.-]*)jlive.jd.com/my/room\?id=[0-9]+$";
        private const string patterndouyin = @"(http|https):([\/\w \.-]*)live.douyin.com/[0-9]+";
        /// <summary>
        /// Needs the literal '?liveId=' followed by digits; the backslash keeps '?' from acting as
        /// a quantifier.
        /// </summary>
        private const string patterntaobao = @"(http|https):([\/\w \.-]*)liveplatform.taobao.com/restful/index/live/control\?liveId=[0-9]+";
        private const string patternpinduoduo = @"(http|https):([\/\w \.-]*)live.pinduoduo.com/dashboard\?showId=[0-9]+";
        /// <summary>
        /// [\s\S]* matches any text, including line breaks, so everything after 'u/' is accepted.
        /// </summary>
        private const string patternkuaishou = @"(http|https):([\/\w \.-]*)live.kuaishou.com/u/[\s\S]*";
        private const string patterntiktok = @"(http|https):([\/\w \.-]*)tiktok.com/\@[\s\S]*/live$";
        private const string patternalibaba = @"(http|https):([\/\w \.-]*)content.alibaba.com/live/[\s\S]*";


        private const string anchordouyin = @"(http|https):([\/\w \.-]*)anchor.douyin.com/anchor/dashboard$";
        private const string buyin = @"(http|https):([\/\w \.-]*)buyin.jinritemai.com/dashboard/live/control$";


        /// <summary>
        /// The '#' here is literal, since RegexOptions.IgnorePatternWhitespace is not used.
        /// </summary>
        private const string vlp = @"(http|https):([\/\w \.-]*)vlp-admin.vip.com/vis/#/room-management/list/live/[\s\S]*";
        private const string facebook = @"(http|https):([\/\w \.-]*)facebook.com/[\s\S]*/videos/[\s\S]*";
        private const string meituan = @"(http|https):([\/\w \.-]*)liveplatform.meituan.com/[\s\S]*";
        private const string alipay = @"(http|https):([\/\w \.-]*)b.alipay.com/page/live-console/detail/[\s\S]*";

        private const string shopee = @"(http|https):([\/\w \.-]*)shopee.sg[\s\S]*";
        private const string linkedin = @"(http|https):([\/\w \.-]*)linkedin.com/video/live/urn:li:ugcPost[\s\S]*";
        /// <summary>
        /// Matches the same store login page that DevToolsContext.HandleLoginVipstore treats as not
        /// logged in.
        /// </summary>
        private const string vipstore = @"(http|https):([\/\w \.-]*)passport.vip.com/login/bLogin[\s\S]*";
        private const string xiaohongshu = @"(http|https):([\/\w \.-]*)redlive.xiaohongshu.com/live_center_control[\s\S]*";



        public static Live DetectWebsite(string webUrl)
        {
            Live live = Live.None;

            try
            {
                // Only the first matching branch runs and logs, so the order of the tests decides
                // the result when two patterns could both match.
                if (Regex.IsMatch(webUrl, patternweixin))
                {
                    FPLogger.WriteToConsole("匹配成功 weixin", ConsoleColor.White);
                    live = Live.weixin;
                }
                else if (Regex.IsMatch(webUrl, patterneosdouyin))
                {
                    live = Live.eosDouyin;
                    FPLogger.WriteToConsole("匹配成功 eos douyin", ConsoleColor.White);
                }
                else if (Regex.IsMatch(webUrl, patternjd))
                {
                    live = Live.jingdong;
                    FPLogger.WriteToConsole("匹配成功 京东", ConsoleColor.White);

                }
                else if (Regex.IsMatch(webUrl, patterndouyin))
                {
                    live = Live.douyin;

                    FPLogger.WriteToConsole("匹配成功 douyin", ConsoleColor.White);

                }
                else if (Regex.IsMatch(webUrl, patterntaobao))
                {
                    live = Live.taobao;
                    FPLogger.WriteToConsole("匹配成功 淘宝", ConsoleColor.White);

                }
                else if (Regex.IsMatch(webUrl, patternpinduoduo))
                {
                    FPLogger.WriteToConsole("匹配成功 拼多多", ConsoleColor.White);


                    live = Live.pinduoduo;

                }
                else if (Regex.IsMatch(webUrl, patternkuaishou))
                {
                    FPLogger.WriteToConsole("匹配成功 快手", ConsoleColor.White);

                    live = Live.kuaishou;

                }
                else if (Regex.IsMatch(webUrl, patterntiktok))
                {
                    FPLogger.WriteToConsole("匹配成功 tiktok", ConsoleColor.White);

                    live = Live.tiktok;
                }
                else if (Regex.IsMatch(webUrl, patternalibaba))
                {
                    live = Live.ali;
                    FPLogger.WriteToConsole("匹配成功 alibabacontent", ConsoleColor.White);
                }
                else if (Regex.IsMatch(webUrl, anchordouyin))
                {
                    FPLogger.WriteToConsole("匹配成功 anchordouyin", ConsoleColor.White);

                    live = Live.anchordouyin;
                }
                else if (Regex.IsMatch(webUrl, buyin))
                {
                    FPLogger.WriteToConsole("匹配成功 baiying", ConsoleColor.White);

                    live = Live.buyin;
                }
                else if (Regex.IsMatch(webUrl, vlp))
                {
                    FPLogger.WriteToConsole("匹配成功 唯品会", ConsoleColor.White);

                    live = Live.vlp;
                }
                else if (Regex.IsMatch(webUrl, facebook))
                {
                    FPLogger.WriteToConsole("匹配成功 facebook", ConsoleColor.White);

                    live = Live.facebook;
                }
                else if (Regex.IsMatch(webUrl, meituan))
                {
                    FPLogger.WriteToConsole("匹配成功 meituan", ConsoleColor.White);
                    live = Live.meituan;
                }
                else if (Regex.IsMatch(webUrl, alipay))
                {
                    FPLogger.WriteToConsole("匹配成功 支付宝直播", ConsoleColor.White);
                    live = Live.alipay;
                }
                else if (Regex.IsMatch(webUrl, shopee))
                {
                    FPLogger.WriteToConsole("匹配成功 shopee", ConsoleColor.White);
                    live = Live.shopee;
                }
                else if (Regex.IsMatch(webUrl, linkedin))
                {
                    FPLogger.WriteToConsole("匹配成功 linkedin", ConsoleColor.White);
                    live = Live.linkedin;
                }
                else if (Regex.IsMatch(webUrl, vipstore))
                {
                    FPLogger.WriteToConsole("匹配成功 vipstore", ConsoleColor.White);
                    live = Live.vipstore;
                }
                else if (Regex.IsMatch(webUrl, xiaohongshu))
                {
                    FPLogger.WriteToConsole("匹配成功 小红书", ConsoleColor.White);
                    live = Live.xiaoHongShu;
                }
            }
            catch (ArgumentException ex)
            {
                // Regex.IsMatch throws ArgumentNullException, a subclass of ArgumentException, for
                // a null URL, so a null input ends here and returns Live.None.
                FPLogger.WriteToConsole($"Invalid regex pattern: {ex.Message}", ConsoleColor.White);
                live = Live.None;
            }

            return live;
        }
    }
}
