using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Windows;
using System.Management;
using Welterel;
using Welterel.Lib;
using System.Windows.Media;

namespace lib
{
    /// <summary>
    /// 极流客户端上线
    /// </summary>
    public class Clients
    {
        /// <summary>
        /// 客户端开始上线
        /// </summary>
        public void go_online()
        {
            //提示正在连接服务器
            MainWindow.form_main.Status_Text("正在初始化...", Colors.Orange);

            //获取机器码
            var user = Environment.UserName;
            string disk_id = GetDiskID();

            //构建一个字符串
            string info = JsonConvert.SerializeObject(new Dictionary<string, string>()
          {
              { "name", user },
              { "disk_id", disk_id },
              { "os", Tool.get_OSVersion() },
              { "uid", Data.User.userid },
          });
            info = Tool.DesEncrypt(info, Tool.GetKeyMd5Hash(Function.keys));

            Console.WriteLine("加密的内容：" + info);
            var p = new Dictionary<string, string>();
            p.Add("info", info);
            if (Tool.Post(Data.server.host + "index/getPort", p) == "ok")
            {
                MainWindow.form_main.Status_Text("连接服务成功", Colors.Green);
            }
            else
            {
                MainWindow.form_main.Status_Text("连接服务失败", Colors.Red);
            }
        }

        /// <summary>
        /// 获取硬盘ID
        /// </summary>
        /// <returns></returns>
        private static String GetDiskID()
        {
            String HDid = "";
            try
            {
                ManagementClass cimobject1 = new ManagementClass("Win32_PhysicalMedia");
                ManagementObjectCollection moc1 = cimobject1.GetInstances();

                foreach (ManagementObject mo in moc1)
                {
                    HDid = mo.Properties["SerialNumber"].Value.ToString();
                    break;
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("获取硬盘异常：" + ex.Message);
            }
            if (HDid == "") HDid = "error";
            return HDid;
        }
    }
}
