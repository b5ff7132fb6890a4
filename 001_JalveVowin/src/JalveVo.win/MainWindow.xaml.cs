using System.Net.WebSockets;
using System.Windows;
using System.Windows.Threading;
using FendaTo.Spider.entity;
using FendaTo.Spider.netHub;
using FendaTo.win;
using FendaToWin;
using JalveVo.win.Model;
using JalveVo.win.Utils;
using Microsoft.Web.WebView2.Core;

namespace JalveVo.win
{
    public partial class MainWindow : Window, ProxyController.IProxyControllerCallback
    {
        /// <summary>
        /// 当前页面的直播平台
        /// </summary>
        public static Live liveType = Live.None;

        private readonly string liveUrl;
        private readonly MainViewModel viewModel = new MainViewModel();
        private readonly WatchDogThread watchDogThread;
        private readonly ProxyController proxyController;
        private readonly DispatcherTimer clock = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };

        public MainWindow(string liveUrl, string socketUrl, string notifyUrl, string studioId, string token, string version, string vpn)
        {
            InitializeComponent();
            this.liveUrl = liveUrl;
            DataContext = viewModel;

            watchDogThread = new WatchDogThread(this);
            watchDogThread.StartTask();
            proxyController = new ProxyController(watchDogThread);
            proxyController.setCallBack(info => Dispatcher.Invoke(() => viewModel.ListBoxItemCollection.Add(info)));
            proxyController.setListener(this);
            proxyController.StartProxy(vpn);

            ConnectManager.Instance.StartInit(socketUrl, studioId, token, version);
            ConnectManagerNofity.Instance.StartInit(notifyUrl);
            // 服务器指令: 50 发送/回复评论, 45 推商品, 99 关播
            ConnectManager.Instance.send(SocketMessage.getCmd("50"), map => OnPage(() => SendComment(map)));
            ConnectManager.Instance.send(SocketMessage.getCmd("45"), map => OnPage(() => PushProduct(map)));
            ConnectManager.Instance.send(SocketMessage.getCmd("99"), map => OnPage(StopLive));

            viewModel.Clocklayout = Visibility.Visible;
            clock.Tick += (s, e) =>
            {
                viewModel.ClockTime = DateTime.Now.ToString("HH:mm:ss");
                viewModel.UpdateHeartbeatStatus(ConnectManager.Instance.state == WebSocketState.Open);
            };
            clock.Start();
            InitWebView();
        }

        private async void InitWebView()
        {
            // 浏览器经本地抓包代理访问
            var options = new CoreWebView2EnvironmentOptions("--proxy-server=http://127.0.0.1:7111");
            CoreWebView2Environment environment = await CoreWebView2Environment.CreateAsync(null, null, options);
            await webView.EnsureCoreWebView2Async(environment);
            webView.CoreWebView2.NavigationStarting += (s, e) => liveType = RegexUtils.DetectWebsite(e.Uri);
            webView.CoreWebView2.NavigationCompleted += async (s, e) => Loign(await IsLoggedIn() ? 1 : 0);
            webView.CoreWebView2.Navigate(liveUrl);
        }

        private async Task<bool> IsLoggedIn()
        {
            Uri uri = new Uri(webView.CoreWebView2.Source);
            switch (liveType)
            {
                case Live.meituan:
                    return DevToolsContext.HandleLoginMeituan(uri);
                case Live.vipstore:
                    return DevToolsContext.HandleLoginVipstore(uri);
                case Live.xiaohongshu:
                    return await DevToolsContext.HandleLoginXHSAsync(webView.CoreWebView2);
                case Live.alibaba:
                case Live.alibabacontent:
                    return await DevToolsContext.HandleLoginALibabaAsync(webView.CoreWebView2);
                default:
                    return true;
            }
        }

        private void OnPage(Action action)
        {
            Dispatcher.Invoke(() =>
            {
                if (webView.CoreWebView2 != null) action();
            });
        }

        private void SendComment(Dictionary<string, string> map)
        {
            map.TryGetValue("success", out string content);
            map.TryGetValue("uuid", out string uuid);
            if (liveType == Live.meituan)
            {
                DevToolsContext.sendcommentsMT(content, webView.CoreWebView2);
            }
            else if (liveType == Live.alibaba || liveType == Live.alibabacontent)
            {
                DevToolsContext.aliHuiFu(uuid, webView.CoreWebView2);
                DevToolsContext.aliNextBtn(content, webView.CoreWebView2);
            }
        }

        private void PushProduct(Dictionary<string, string> map)
        {
            if (liveType == Live.vip || liveType == Live.vipstore)
            {
                DevToolsContext.HandlerVipTsp(map.GetValueOrDefault("success"), webView.CoreWebView2);
            }
        }

        private void StopLive()
        {
            if (liveType == Live.alibaba || liveType == Live.alibabacontent)
            {
                DevToolsContext.HandleStopALibabaAsync(webView.CoreWebView2);
            }
        }

        public void CallbackMethod1(string message)
        {
            Dispatcher.Invoke(() => MessageBox.Show(this, message));
        }

        public void RefreshData()
        {
            OnPage(() => webView.CoreWebView2.Reload());
        }

        /// <summary>
        /// 登录状态: 0 未登录, 1 已登录
        /// </summary>
        public void Loign(int value)
        {
            Dispatcher.Invoke(() => Title = value == 1 ? "JalveVo" : "JalveVo - 未登录, 请在页面中登录");
        }

        public void cpmu()
        {
            OnPage(() => DevToolsContext.HandleChanPinMuLu(webView.CoreWebView2));
        }

        private void OnClosed(object sender, EventArgs e)
        {
            clock.Stop();
            watchDogThread.destroyThread();
            proxyController.Stop();
            proxyController.Dispose();
            ConnectManager.Instance.destroy();
        }
    }
}
