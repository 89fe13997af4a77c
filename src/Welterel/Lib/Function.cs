using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Welterel.Pages;
using static Welterel.Data;

namespace Welterel.Lib
{
    /// <summary>
    /// 分享、上传等业务功能
    /// </summary>
    public class Function
    {
        /// <summary>
        /// 与服务端通信的密钥
        /// </summary>
        public static string keys = "welterel2020key";

        /// <summary>
        /// 解密服务端返回的内容
        /// </summary>
        public static JToken decode(string result)
        {
            return JsonConvert.DeserializeObject(Tool.Base64Decode(Tool.DesDecrypt(result, Tool.GetKeyMd5Hash(keys)))) as JToken;
        }

        /// <summary>
        /// 提交本地分享的文件
        /// </summary>
        public static void PushFile()
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            values.Add("token", server.token);
            values.Add("files", lib.Files.create_file_json());
            string result = Tool.Post(server.host + "index/addshare", values);
            JArray list = decode(result) as JArray;
            if (list == null)
            {
                MainWindow.form_main.Status_Text("网络异常", Colors.Red);
                return;
            }
            foreach (var item in list)
            {
                string id = item["id"].ToString();
                string full = item["fullpath"].ToString();
                model.add_share(full);
                var info = new FileInfo(full);
                MainWindow.form_main.Dispatcher.Invoke(delegate ()
                {
                    if (!share.custdata.Any(c => c.id == id))
                    {
                        share.custdata.Add(new share.Customer() { id = id, filename = info.Name, size = info.Length.ToString(), update = info.LastWriteTime.ToString("yyyy-MM-dd HH:mm"), info = new share_file() { full = full, id = id } });
                    }
                });
            }
            MainWindow.form_main.Status_Text(server.is_first ? "已恢复分享" : "分享成功", Colors.Green);
        }

        /// <summary>
        /// 上传文件到云储存
        /// </summary>
        public static void PushFileToCloud()
        {
            string[] files = User.uploadfile.ToArray();
            if (server.cloud_name == "")
            {
                User.cloudsharefile.RemoveAll(f => files.Contains(f));
                MainWindow.form_main.Status_Text("未设置储存平台", Colors.Red);
                MainWindow.form_main.ShowBox("请先设置储存平台!", iconImage: Panuon.UI.Silver.MessageBoxIcon.Info);
                return;
            }
            foreach (var f in files)
            {
                string key = Path.GetFileName(f);
                MainWindow.form_main.Status_Text("正在上传 " + key, Colors.Orange);
                bool ok = false;
                switch (server.cloud_name)
                {
                    case "七牛云":
                        ok = Cloud.upQiniu(f, key);
                        break;
                    case "阿里云":
                        ok = Cloud.upAliyun(f, key);
                        break;
                    case "腾讯云":
                        ok = Cloud.upTencent(f, key);
                        break;
                }
                if (!ok)
                {
                    User.cloudsharefile.Remove(f);
                    MainWindow.form_main.Status_Text("上传失败：" + key, Colors.Red);
                    continue;
                }
                cloud_file info = new cloud_file() { file = key, full = f, types = server.cloud_name, size = new FileInfo(f).Length.ToString() };
                Dictionary<string, string> values = new Dictionary<string, string>();
                values.Add("token", server.token);
                values.Add("filename", info.file);
                values.Add("path", info.full);
                values.Add("from", info.types);
                values.Add("size", info.size);
                string result = Tool.Post(server.host + "index/addCloud", values);
                JToken json = decode(result);
                if (json == null)
                {
                    MainWindow.form_main.Status_Text("网络异常", Colors.Red);
                    continue;
                }
                info.has = json["Id"].ToString();
                MainWindow.form_main.Dispatcher.Invoke(delegate ()
                {
                    save.custdata.Add(new save.Customer() { has = info.has, filename = info.file, size = info.size, types = info.types, info = info, update = DateTime.Now.ToString("yyyy-MM-dd HH:mm") });
                    save.form_main.null_image.Visibility = Visibility.Hidden;
                    save.form_main.DG1.Visibility = Visibility.Visible;
                });
                MainWindow.form_main.Status_Text("上传成功", Colors.Green);
            }
        }

        /// <summary>
        /// 执行命令，逐行输出交给handler，命令结束后返回
        /// </summary>
        public static void ExcuteDosCommand(string cmd, DataReceivedEventHandler handler)
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            Encoding encoding = Encoding.GetEncoding(CultureInfo.CurrentCulture.TextInfo.OEMCodePage);
            using (Process p = new Process())
            {
                p.StartInfo = new ProcessStartInfo("cmd.exe", "/c " + cmd)
                {
                    UseShellExecute = false,
                    CreateNoWindow = true,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    StandardOutputEncoding = encoding,
                    StandardErrorEncoding = encoding,
                };
                p.OutputDataReceived += handler;
                p.ErrorDataReceived += handler;
                p.Start();
                p.BeginOutputReadLine();
                p.BeginErrorReadLine();
                p.WaitForExit();
            }
        }
    }
}
