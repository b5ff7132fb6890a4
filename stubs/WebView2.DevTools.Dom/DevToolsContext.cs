// Stand-in for WebView2.DevTools.Dom (not served here): the DOM calls the spider makes, done through
// CoreWebView2.ExecuteScriptAsync and the DevTools protocol (CallDevToolsProtocolMethodAsync).
using System.Text.Json;
using Microsoft.Web.WebView2.Core;
using WebView2.DevTools.Dom.Input;

namespace WebView2.DevTools.Dom
{
    public static class CoreWebView2Extensions
    {
        public static Task<WebView2DevToolsContext> CreateDevToolsContextAsync(this CoreWebView2 coreWebView2) =>
            Task.FromResult(new WebView2DevToolsContext(coreWebView2));
    }

    public class WebView2DevToolsContext : IAsyncDisposable
    {
        internal readonly CoreWebView2 CoreWebView2;

        internal WebView2DevToolsContext(CoreWebView2 coreWebView2)
        {
            CoreWebView2 = coreWebView2;
            Keyboard = new Keyboard(this);
        }

        public Keyboard Keyboard { get; }

        /// <summary>The first element that matches the selector, or null; the page keeps a handle to it until DisposeAsync.</summary>
        public async Task<T> QuerySelectorAsync<T>(string selector) where T : HtmlElement, new()
        {
            string result = await CoreWebView2.ExecuteScriptAsync(
                "(function(){var el=document.querySelector(" + JsonSerializer.Serialize(selector) + ");if(!el)return null;" +
                "window.__devToolsDom=window.__devToolsDom||[];window.__devToolsDom.push(el);return window.__devToolsDom.length-1;})()");
            if (!int.TryParse(result, out int handle)) return null;
            return new T { Context = this, Handle = handle };
        }

        internal Task<string> Run(HtmlElement element, string body) =>
            CoreWebView2.ExecuteScriptAsync($"(function(el){{{body}}})(window.__devToolsDom[{element.Handle}])");

        public async ValueTask DisposeAsync()
        {
            await CoreWebView2.ExecuteScriptAsync("window.__devToolsDom=[];");
        }
    }

    public class HtmlElement
    {
        internal WebView2DevToolsContext Context;
        internal int Handle;

        public Task ClickAsync() => Context.Run(this, "el.scrollIntoView();el.click();");

        /// <summary>Focuses the element and types the text as keyboard input.</summary>
        public async Task TypeAsync(string text)
        {
            await Context.Run(this, "el.focus();");
            await Context.CoreWebView2.CallDevToolsProtocolMethodAsync("Input.insertText", JsonSerializer.Serialize(new { text }));
        }
    }

    public class HtmlDivElement : HtmlElement { }

    public class HtmlTextAreaElement : HtmlElement { }
}

namespace WebView2.DevTools.Dom.Input
{
    public class Keyboard
    {
        private readonly WebView2DevToolsContext context;

        internal Keyboard(WebView2DevToolsContext context)
        {
            this.context = context;
        }

        /// <summary>Key down then key up, sent to the focused element through the DevTools protocol.</summary>
        public async Task PressAsync(string key)
        {
            (int code, string text) = key == "Enter" ? (13, "\r") : (char.ToUpperInvariant(key[0]), key);
            foreach (string type in new[] { "keyDown", "keyUp" })
            {
                string args = JsonSerializer.Serialize(new { type, key, code = key, windowsVirtualKeyCode = code, text = type == "keyDown" ? text : "" });
                await context.CoreWebView2.CallDevToolsProtocolMethodAsync("Input.dispatchKeyEvent", args);
            }
        }
    }
}

namespace WebView2.DevTools
{
}
