using System.Windows;

namespace Welterel
{
    /// <summary>
    /// 云储存文件的详情
    /// </summary>
    public partial class add_look_cloud : Window
    {
        public add_look_cloud(Data.cloud_file info)
        {
            InitializeComponent();
            details.Text = "文件名：" + info.file + "\r\n路径：" + info.full + "\r\n大小：" + info.size + " 字节\r\n平台：" + info.types + "\r\n链接：" + Data.server.CLOUD_LINK + info.file;
        }
    }
}
