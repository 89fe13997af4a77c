using System.Windows;
using Welterel.Pages;
using static Welterel.Data;

namespace Welterel
{
    /// <summary>
    /// 设置云储存平台
    /// </summary>
    public partial class select_cloud : Window
    {
        public select_cloud()
        {
            InitializeComponent();
            cloud_name.Text = server.cloud_name;
            ak.Text = server.CLOUD_AK;
            sk.Text = server.CLOUD_SK;
            bucket.Text = server.CLOUD_BUCKET;
            link.Text = server.CLOUD_LINK;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (cloud_name.Text == "" || ak.Text == "" || sk.Text == "" || bucket.Text == "" || link.Text == "")
            {
                MainWindow.form_main.ShowBox("请填写完整的平台配置!", iconImage: Panuon.UI.Silver.MessageBoxIcon.Error);
                return;
            }
            server.cloud_name = cloud_name.Text;
            server.CLOUD_AK = ak.Text;
            server.CLOUD_SK = sk.Text;
            server.CLOUD_BUCKET = bucket.Text;
            server.CLOUD_LINK = link.Text;
            save.form_main.setcloud();
            Close();
        }
    }
}
