using System.Windows;

namespace Welterel
{
    /// <summary>
    /// 显示短链
    /// </summary>
    public partial class share_link : Window
    {
        public share_link()
        {
            InitializeComponent();
        }

        public void set_url(string link)
        {
            url.Text = link;
            url.SelectAll();
            url.Focus();
        }
    }
}
