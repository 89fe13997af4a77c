// 替身：Panuon.UI.Silver（WPF 控件库，未在包源中提供）。
// 只有 Welterel 调用的成员：消息框用 WPF 自带的 MessageBox 显示，等待框是一个小窗口。
using System.Windows;
using System.Windows.Controls;

namespace Panuon.UI.Silver
{
    public enum DefaultButton { YesOK, Yes, Cancel }

    public enum MessageBoxIcon { None, Info, Question, Error, Success }

    public static class Extension
    {
        public static bool IsNullOrEmpty(this string value) => string.IsNullOrEmpty(value);
    }

    public static class MessageBoxX
    {
        public static MessageBoxResult Show(string message, string title, Window owner, MessageBoxButton button, Core.MessageBoxXConfigurations configurations)
        {
            MessageBoxImage image = configurations.MessageBoxIcon switch
            {
                MessageBoxIcon.Info or MessageBoxIcon.Success => MessageBoxImage.Information,
                MessageBoxIcon.Question => MessageBoxImage.Question,
                MessageBoxIcon.Error => MessageBoxImage.Error,
                _ => MessageBoxImage.None,
            };
            MessageBoxResult result = configurations.DefaultButton == DefaultButton.Cancel ? MessageBoxResult.Cancel
                : button == MessageBoxButton.YesNo || button == MessageBoxButton.YesNoCancel ? MessageBoxResult.Yes : MessageBoxResult.OK;
            return owner == null ? MessageBox.Show(message, title, button, image, result) : MessageBox.Show(owner, message, title, button, image, result);
        }
    }

    public class PendingHandler
    {
        private readonly Window window;
        private bool done;

        internal PendingHandler(Window window, bool canCancel)
        {
            this.window = window;
            window.Closing += (s, e) => e.Cancel = !canCancel && !done;
        }

        public void Close()
        {
            window.Dispatcher.Invoke(() =>
            {
                done = true;
                window.Close();
            });
        }
    }

    public static class PendingBox
    {
        public static PendingHandler Show(string message, string title, bool canCancel, Window owner)
        {
            var window = new Window()
            {
                Title = title,
                Content = new TextBlock() { Text = message, Margin = new Thickness(20) },
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = owner,
            };
            var handler = new PendingHandler(window, canCancel);
            window.Show();
            return handler;
        }
    }
}

namespace Panuon.UI.Silver.Core
{
    public class MessageBoxXConfigurations
    {
        public MessageBoxIcon MessageBoxIcon { get; set; }
        public DefaultButton DefaultButton { get; set; }
    }
}
