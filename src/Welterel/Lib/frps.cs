using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows.Media;
using static Welterel.Data;

namespace Welterel.Lib
{
    /// <summary>
    /// 穿透：本机8089端口提供分享文件的下载，frp客户端把它映射到节点
    /// </summary>
    public class frps
    {
        private static HttpListener listener;
        private static Process frpc;

        /// <summary>
        /// 开启穿透
        /// </summary>
        public static void startFrps()
        {
            try
            {
                serve();
                string config = Path.Combine(Path.GetTempPath(), "welterel_frpc.ini");
                File.WriteAllText(config, "[common]\r\nserver_addr = " + server.route + "\r\nserver_port = 7000\r\n\r\n[welterel_" + server.pc_id + "]\r\ntype = http\r\nlocal_port = 8089\r\nsubdomain = " + server.pc_id + "\r\n");
                frpc = Process.Start(new ProcessStartInfo(Environment.GetEnvironmentVariable("FRPC") ?? "frpc", "-c \"" + config + "\"") { UseShellExecute = false, CreateNoWindow = true });
                MainWindow.form_main.Status_Text("穿透已开启", Colors.Green);
            }
            catch (Exception ex)
            {
                Console.WriteLine("开启穿透异常：" + ex.Message);
                stop();
                MainWindow.form_main.Status_Text("开启穿透失败：" + ex.Message, Colors.Red);
            }
        }

        /// <summary>
        /// 关闭穿透
        /// </summary>
        public static void stopFrps()
        {
            stop();
            MainWindow.form_main.Status_Text("穿透已关闭", Colors.Orange);
        }

        private static void stop()
        {
            try
            {
                frpc?.Kill();
            }
            catch (Exception ex)
            {
                Console.WriteLine("关闭frpc异常：" + ex.Message);
            }
            frpc = null;
            listener?.Close();
            listener = null;
        }

        /// <summary>
        /// 在8089端口提供分享文件：?qs=文件路径的MD5
        /// </summary>
        public static void serve()
        {
            var http = new HttpListener();
            http.Prefixes.Add("http://*:8089/");
            http.Start();
            listener = http;
            new Thread(delegate ()
            {
                while (http.IsListening)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = http.GetContext();
                    }
                    catch (Exception)
                    {
                        break;
                    }
                    ThreadPool.QueueUserWorkItem(o => answer(context));
                }
            }) { IsBackground = true }.Start();
        }

        private static void answer(HttpListenerContext context)
        {
            var response = context.Response;
            string qs = context.Request.QueryString["qs"];
            string path = User.sharefile.Find(f => Tool.GetKeyMd5Hash(f) == qs);
            try
            {
                if (path == null || !File.Exists(path))
                {
                    response.StatusCode = 404;
                    return;
                }
                response.ContentType = "application/octet-stream";
                response.AddHeader("Content-Disposition", "attachment; filename*=UTF-8''" + Uri.EscapeDataString(Path.GetFileName(path)));
                using (var file = File.OpenRead(path))
                {
                    response.ContentLength64 = file.Length;
                    file.CopyTo(response.OutputStream);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("下载异常：" + ex.Message);
            }
            finally
            {
                response.Close();
            }
        }
    }
}
