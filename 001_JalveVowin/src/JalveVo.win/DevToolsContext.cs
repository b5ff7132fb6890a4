/*
 * Automates pages shown in a WebView2 control for several live-selling consoles. Most methods
 * build a JavaScript string and run it with ExecuteScriptAsync, while the login checks and the
 * Meituan comment sender open a WebView2 DevTools context and query the DOM from C#. Caller text
 * is passed through JsonSerializer.Serialize before it is spliced into a script, so it arrives as
 * a quoted JavaScript string literal, and a null value becomes an empty string. The methods
 * declared void are async void, so callers cannot await them, and their work finishes after the
 * call returns.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Web.WebView2.Core;
using System.Text.Json;
using System.Threading.Tasks;
using System.Windows.Input;
using WebView2.DevTools.Dom;
using WebView2.DevTools.Dom.Input;
using WebView2.DevTools;
using System;
using JalveVo.win.Model;

namespace JalveVo.win
{
    public static class DevToolsContext
    {
        /// <summary>
        /// Fills every matching search box with inputValue and clicks the search button. One second
        /// later it clicks each danger-styled button labelled 推商品, and the whole sequence runs
        /// inside one injected script.
        /// </summary>
        public static async void HandlerVipTsp(string inputValue, CoreWebView2 view2Frame)
        {
            FPLogger.WriteToConsole("HandlerVipTsp 商品 " + inputValue, ConsoleColor.Red);

            // Only inputs whose modelmodifiers attribute is exactly '[object Object]' are filled,
            // and firing input and then change lets the page's listeners see the new text. The
            // verbatim C# text mr-0\\.5 reaches the page as the CSS selector mr-0\.5, which
            // matches the class mr-0.5. ExecuteScriptAsync returns once the script body has run,
            // without waiting for the 1000 ms timeout.
            string script = @"
    console.log('HandlerVipTsp 执行');
    // 查找所有类名为 'el-input__inner' 的元素
    var inputElements = document.querySelectorAll('.el-input__inner');

    // 遍历每个找到的输入框元素
    inputElements.forEach(input => {
        // 打印当前输入框的 modelmodifiers 属性值
        console.log(input.getAttribute('modelmodifiers'));

        // 检查 modelmodifiers 属性是否为 '[object Object]'
        if (input.getAttribute('modelmodifiers') === '[object Object]') {
            // 创建一个新的输入事件，模拟用户输入
            var event = new Event('input', { bubbles: true });

            // 设置输入框的值
            input.value = " + JsonSerializer.Serialize(inputValue ?? "") + @";

            // 触发 input 和 change 事件，确保框架捕获到数据变化
            input.dispatchEvent(event);
            input.dispatchEvent(new Event('change', { bubbles: true }));

            console.log('输入框已设置值并触发事件');
        }
    });

    // 点击搜索按钮
    var searchButton = document.querySelector('.el-button.el-button--primary.el-button--small.mr-0\\.5');

    // 如果找到了按钮，点击它
    if (searchButton) {
        searchButton.click();
        console.log('搜索按钮已点击');
    } else {
        console.log('没有找到搜索按钮');
    }

    // 延迟 1 秒后点击 '推商品' 按钮
    setTimeout(() => {
        // 查询所有带有 el-button--danger 类的按钮
        var buttons = document.querySelectorAll('.el-button--danger');

        buttons.forEach((button) => {
            var spanText = button.querySelector('span') ? button.querySelector('span').innerText : '';

            if (spanText === '推商品')
            {
                button.click(); // 触发点击事件
                console.log('推商品按钮已点击');
            }
        });
    }, 1000); // 延迟 1 秒后执行
    ";

            await view2Frame.ExecuteScriptAsync(script);
        }

        /// <summary>
        /// Only shows a browser alert in the page; nothing is read back.
        /// </summary>
        public static async void Handlecpml(CoreWebView2 view2Frame)
        {
            string script;

            script = "   alert(\"Hello, World!\"); ";
            await view2Frame.ExecuteScriptAsync(script);

        }
        public static async void HandleChanPinMuLu(CoreWebView2 view2Frame)
        {
            string script;


            // 获取带有特定类名的元素
            script = @"(function() {
            var shadowRoot = document.querySelector('#__qiankun_microapp_wrapper_for_live_interactive_micro_app__').shadowRoot;
    
                           // 获取带有特定类名的元素
            var closeButton = shadowRoot.querySelector('.icon-close');

            // 检查元素是否存在
            if (closeButton) {
                console.log('Close button found:', closeButton);

                closeButton.click();
            } else {
                console.log('Close button not found');
            }

        })();";
            await view2Frame.ExecuteScriptAsync(script);
        }
        public static async void HandleStopALibabaAsync(CoreWebView2 webView) //阿里结束直播
        {
            FPLogger.WriteToConsole("调用Ali 关播", ConsoleColor.White);
            string script;
            // Clicks the first next-btn-primary element unless its text contains one of the three
            // coupon-issuing labels. It then clicks the first next-dialog-btn present at that
            // moment, and any missing element only logs to the page console.
            script = @"(function() {

    var buttons = document.getElementsByClassName('next-btn-primary');

    // 检查是否找到匹配的按钮
    if (buttons.length > 0) {
        // 假设只有一个匹配的按钮，你也可以根据实际情况进行修改
        var button = buttons[0];
        console.log(button.textContent); 

        if(button.textContent.includes('创建优惠券发放')||button.textContent.includes('Click to issue')||button.textContent.includes('建立優惠券發放')){
            
        }else{
             // 触发按钮点击事件
            button.click();
        }
    } else {
        console.log('找不到按钮！');
    }
    var buttons = document.getElementsByClassName('next-dialog-btn');
    if (buttons.length > 0) {  
        var button = buttons[0]; 
        button.click(); 
        console.log('找到按钮！'); 
    } 
    else { 
          console.log('找不到按钮！'); 
    }
}
)();";
            await webView.ExecuteScriptAsync(script);
        }
        //return true login , false not login
        public static bool HandleLoginMeituan(Uri webViewUri)
        {
            // The test is an exact match on the full absolute URL, so only that login address
            // reports not logged in. For example, the same page with an extra query parameter
            // returns true.
            if (webViewUri.AbsoluteUri.Equals(@"https://liveplatform.meituan.com/#/login"))
            {
                return false;
            }
            return true;
        }
        public static bool HandleLoginVipstore(Uri webViewUri)
        {
            // Uses the same exact-URL test as the Meituan check, against the store login address
            // including its query string.
            if (webViewUri.AbsoluteUri.Equals(@"https://passport.vip.com/login/bLogin?whereFrom=vipstore&src=https%3a%2f%2fstore.vip.com%2fcreateSession"))
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Reports not logged in only when a .login element is present. Any exception while
        /// creating the context or querying is caught and also returns true.
        /// </summary>
        public static async Task<bool> HandleLoginXHSAsync(CoreWebView2 webView)
        {
            try
            {
                WebView2DevToolsContext ctx = await webView.CreateDevToolsContextAsync();

                var element1 = await ctx.QuerySelectorAsync<HtmlDivElement>(@".login");
                if (element1 != null)
                {
                    await ctx.DisposeAsync();
                    return false;
                }
                await ctx.DisposeAsync();
            }
            catch (Exception e)
            {
            }
            return true;
        }
        public static async Task<bool> HandleLoginALibabaAsync(CoreWebView2 webView)
        {
            try
            {
                // Follows the same scheme as the XHS check, keyed on the .sign-in-pc element.
                WebView2DevToolsContext ctx = await webView.CreateDevToolsContextAsync();

                // 使用类名选择器获取元素
                var element1 = await ctx.QuerySelectorAsync<HtmlDivElement>(@".sign-in-pc");
                if (element1 != null)
                {
                    await ctx.DisposeAsync();
                    return false;
                }
                await ctx.DisposeAsync();
            }
            catch (Exception e)
            {
            }
            return true;
        }
        /// <summary>
        /// Types content into the first .mtd-textarea, then clicks .send-message, or presses Enter
        /// when that element is missing. When the textarea is missing nothing is sent, and
        /// exceptions are logged in red.
        /// </summary>
        public static async void sendcommentsMT(string content, CoreWebView2 webView)
        {
            try
            {
                WebView2DevToolsContext ctx = await webView.CreateDevToolsContextAsync();

                var textarea = await ctx.QuerySelectorAsync<HtmlTextAreaElement>(@".mtd-textarea");
                if (textarea == null)
                {
                    await ctx.DisposeAsync();
                    return;
                }

                // TypeAsync enters the text through simulated key presses rather than by setting
                // the value, so the page's input handlers run.
                await textarea.TypeAsync(content);
                var element = await ctx.QuerySelectorAsync<HtmlDivElement>(@".send-message");
                if (element == null)
                {
                    await ctx.Keyboard.PressAsync("Enter");
                    await ctx.DisposeAsync();
                    return;
                }
                await element.ClickAsync();
                await ctx.DisposeAsync();

            }
            catch (Exception e)
            {
                FPLogger.WriteToConsole("sendcommentsMT 发送评论失败 " + e.Message, ConsoleColor.Red);
            }
        }
        public static async void aliHuiFu(string uuid, CoreWebView2 webView)
        {
            // Finds the first comment entry in the micro-app shadow root whose name plus content
            // contains uuid, and clicks its reply span. The name is the text before its first '(',
            // and whitespace is stripped from name, content and uuid alike. For example, name 'Tom
            // (VIP)' and content 'hi there' give 'Tomhithere', which contains uuid 'Tom hi' as
            // 'Tomhi'. After a click the flag stops the outer loop, while a matching entry without
            // a reply label lets the search go on.
            string script = @"(function() {


                var shadowRoot = document.querySelector('#__qiankun_microapp_wrapper_for_live_interactive_micro_app__').shadowRoot;
    
                var allDivs = shadowRoot.querySelectorAll('.mfUACbLwmGSRVw5SPvGQ');

                for (var i = 0; i < allDivs.length; i++) {  
                    var div = allDivs[i];  
                    var spans = div.querySelector('.Mhcd8luGUnJ21Dl6p2bk .uiH6VIKzx_pcZSPxbNxI'); 
                    var name=spans.textContent.split(""("")[0].replace(/\s/g, '');

                    var spansContent = div.querySelector('.Cq70Ocarno3kH_uI7yXP').textContent.replace(/\s/g, ''); 
                    var shouldBreakSecondLoop = false;


                    var str=name+spansContent; 
                    if(str.includes((" + JsonSerializer.Serialize(uuid ?? "") + @").replace(/\s/g, ''))){

                        var bt = div.querySelector('.YvmvCm3Bqd5hOlLXPAKr');  
                        var spans = bt.getElementsByTagName('span');  
                        for (var j = 0; j < spans.length; j++) {  
                            var span = spans[j];  
                                    console.log('rel attribute value: span.textContent ',span.textContent);
                            if (span.textContent.includes('回复')||span.textContent.includes('回復')||span.textContent.includes('Reply')) {  
               		            shouldBreakSecondLoop = true;
                                span.click();
                                break;  
                            } 
         
                        }  
       		            if (shouldBreakSecondLoop) {
				            break;  
			            }
                    }
                }
        })();";

            // The full script, including the serialized uuid, is written to the console before it
            // runs.
            FPLogger.WriteToConsole(script, ConsoleColor.White);
            await webView.ExecuteScriptAsync(script);
        }
        public static async void aliNextBtn(string content, CoreWebView2 webView)
        {
            // Sets the .comment-dialog textarea through the setter taken from
            // HTMLTextAreaElement.prototype rather than by assigning textarea.value, then
            // dispatches a bubbling input event. This way a page framework that wraps the value
            // property and listens for input still registers the text. Afterwards it clicks the
            // first .next-btn in the shadow root.
            string scripts = @"(function() {


            var shadowRoot = document.querySelector('#__qiankun_microapp_wrapper_for_live_interactive_micro_app__').shadowRoot;
    
            var input  = shadowRoot.querySelector('.comment-dialog');

            //var input = document.querySelector('.comment-dialog');
            const textarea = input.querySelector('textarea');

            var nativeTextAreaValueSetter = Object.getOwnPropertyDescriptor(window.HTMLTextAreaElement.prototype, ""value"").set;
            nativeTextAreaValueSetter.call(textarea, " + JsonSerializer.Serialize(content ?? "") + @");
            const event = new Event(""input"", { bubbles: true });
            textarea.dispatchEvent(event);

            var btnbtn = shadowRoot.querySelectorAll('.next-btn');

            if (btnbtn.length >= 1) {
                var firstButton = btnbtn[0];
                firstButton.click();
            }
         })();";


            // Unlike aliHuiFu, this method logs the script after it has been run.
            await webView.ExecuteScriptAsync(scripts);
            FPLogger.WriteToConsole(scripts, ConsoleColor.White);

        }
    }
}
