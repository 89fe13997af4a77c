using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;
using QRCoder;

namespace Welterel
{
    /// <summary>
    /// 显示链接的二维码
    /// </summary>
    public partial class qcode : Window
    {
        public qcode(string url)
        {
            InitializeComponent();
            byte[] png = new PngByteQRCode(new QRCodeGenerator().CreateQrCode(url, QRCodeGenerator.ECCLevel.Q)).GetGraphic(10);
            var bitmap = new BitmapImage();
            bitmap.BeginInit();
            bitmap.CacheOption = BitmapCacheOption.OnLoad;
            bitmap.StreamSource = new MemoryStream(png);
            bitmap.EndInit();
            image.Source = bitmap;
        }
    }
}
