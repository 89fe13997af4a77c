using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using lib;
using Newtonsoft.Json.Linq;
using Welterel.Lib;
using Welterel.Pages;
using static Welterel.Data;

namespace Welterel
{
    /// <summary>
    /// 登录窗口
    /// </summary>
    public partial class login : Window
    {
        public login()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            values.Add("username", username.Text);
            values.Add("password", password.Password);
            string result = Tool.Post(server.host + "user/login", values);
            if (result == "")
            {
                MainWindow.form_main.ShowBox("网络异常!", iconImage: Panuon.UI.Silver.MessageBoxIcon.Error);
                return;
            }
            var info = Function.decode(result) as JObject;
            if (info == null || info["code"].ToString().Equals("0"))
            {
                MainWindow.form_main.ShowBox(info == null ? "登录失败!" : info["msg"].ToString(), iconImage: Panuon.UI.Silver.MessageBoxIcon.Error);
                return;
            }
            User.islogin = true;
            User.userid = info["userid"].ToString();
            server.token = info["token"].ToString();
            MainWindow.form_main.Status_Text("登录成功", Colors.Green);
            new Thread(new Clients().go_online).Start();
            //恢复上次的分享
            User.sharefile = model.get_share();
            if (User.sharefile.Count > 0)
            {
                server.is_first = true;
                new Thread(Function.PushFile).Start();
            }
            //登录前打开的云储存页面需重新创建以加载云端列表
            if (Data.window.Remove("save"))
            {
                save.custdata.Clear();
            }
            Close();
        }
    }
}
