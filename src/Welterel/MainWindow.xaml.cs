using System.Windows;
using System.Windows.Media;
using Panuon.UI.Silver;
using Welterel.Pages;

namespace Welterel
{
    /// <summary>
    /// 主窗口：左侧切换页面，底部状态栏
    /// </summary>
    public partial class MainWindow : Window
    {
        public static MainWindow form_main;
        //分享页面是否已打开
        public static bool show_share = false;
        //等待框
        public static PendingHandler common;

        public MainWindow()
        {
            InitializeComponent();
            form_main = this;
            Share_Click(null, null);
        }

        /// <summary>
        /// 设置状态栏文字，任意线程可调用
        /// </summary>
        public void Status_Text(string text, Color color)
        {
            Dispatcher.Invoke(delegate ()
            {
                status.Text = text;
                status.Foreground = new SolidColorBrush(color);
            });
        }

        /// <summary>
        /// 弹出提示框，任意线程可调用
        /// </summary>
        public void ShowBox(string msg, DefaultButton defaultButton = DefaultButton.YesOK, MessageBoxIcon iconImage = MessageBoxIcon.Info, MessageBoxButton button = MessageBoxButton.OK, string title = "提示")
        {
            Dispatcher.Invoke(delegate ()
            {
                MessageBoxX.Show(msg, title, this, button, new Panuon.UI.Silver.Core.MessageBoxXConfigurations() { MessageBoxIcon = iconImage, DefaultButton = defaultButton });
            });
        }

        /// <summary>
        /// 显示页面，页面只创建一次
        /// </summary>
        public void show_page(string name)
        {
            if (!Data.window.ContainsKey(name))
            {
                Data.window[name] = name == "share" ? new share() : new save();
            }
            page.Content = Data.window[name];
        }

        private void Share_Click(object sender, RoutedEventArgs e)
        {
            show_page("share");
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            show_page("save");
        }

        private void Login_Click(object sender, RoutedEventArgs e)
        {
            var window = new login();
            window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            window.Owner = this;
            window.ShowDialog();
        }
    }
}
