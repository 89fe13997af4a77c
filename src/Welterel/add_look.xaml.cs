using System.IO;
using System.Windows;

namespace Welterel
{
    /// <summary>
    /// 本地分享文件的详情
    /// </summary>
    public partial class add_look : Window
    {
        public add_look(Data.share_file info)
        {
            InitializeComponent();
            var file = new FileInfo(info.full);
            details.Text = "文件名：" + file.Name + "\r\n路径：" + file.FullName + "\r\n大小：" + file.Length + " 字节\r\n分享ID：" + info.id;
        }
    }
}
