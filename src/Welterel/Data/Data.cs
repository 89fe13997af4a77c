using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace Welterel
{
    public class Data
    {


        //定义一个统一的存放子窗口对象的数组
        public static Dictionary<string, UserControl> window = new Dictionary<string, UserControl>();

        //全局变量判断是否为重新注册的用户
        public static bool isreg = false;

        /// <summary>
        /// 当前用户
        /// </summary>
        public class User
        {
            public static bool islogin = false;
            public static string userid = "";
            //本地分享的文件
            public static List<string> sharefile = new List<string>();
            //已上传云储存的文件
            public static List<string> cloudsharefile = new List<string>();
            //等待上传云储存的文件
            public static List<string> uploadfile = new List<string>();
        }

        /// <summary>
        /// 服务端与云储存配置
        /// </summary>
        public class server
        {
            public static string host = Environment.GetEnvironmentVariable("WELTEREL_HOST") ?? "http://127.0.0.1:8090/";
            public static string token = "";
            public static string pc_id = Lib.Tool.GetKeyMd5Hash(Environment.MachineName);
            //穿透节点域名
            public static string route = "localhost";
            //是否为登录后的恢复分享
            public static bool is_first = false;
            public static string cloud_name = "";
            public static string CLOUD_LINK = "";
            public static string CLOUD_AK = "";
            public static string CLOUD_SK = "";
            public static string CLOUD_BUCKET = "";
        }

        /// <summary>
        /// 本地分享文件
        /// </summary>
        public class share_file
        {
            public string full;
            public string id;
        }

        /// <summary>
        /// 云储存文件
        /// </summary>
        public class cloud_file
        {
            public string file;
            public string full;
            public string has;
            public string types;
            public string size;
        }
    }
}
