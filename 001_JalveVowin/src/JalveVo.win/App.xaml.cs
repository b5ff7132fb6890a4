using System.Windows;

namespace JalveVo.win
{
    /// <summary>
    /// 启动参数: 直播控制台URL 服务器连接地址 通知连接地址 直播间ID token 版本 [上游代理 host:port, -1 为无]
    /// </summary>
    public partial class App : Application
    {
        private void OnStartup(object sender, StartupEventArgs e)
        {
            if (e.Args.Length < 6)
            {
                MessageBox.Show("用法: JalveVo.win <直播控制台URL> <服务器连接地址> <通知连接地址> <直播间ID> <token> <版本> [上游代理|-1]");
                Shutdown(1);
                return;
            }
            string vpn = e.Args.Length > 6 ? e.Args[6] : "-1";
            new MainWindow(e.Args[0], e.Args[1], e.Args[2], e.Args[3], e.Args[4], e.Args[5], vpn).Show();
        }
    }
}
