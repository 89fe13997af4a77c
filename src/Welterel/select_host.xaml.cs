using System.Collections.Generic;
using System.Windows;
using Welterel.Lib;
using static Welterel.Data;

namespace Welterel
{
    /// <summary>
    /// 选择穿透节点
    /// </summary>
    public partial class select_host : Window
    {
        public class host
        {
            public string name { get; set; }
            public string route { get; set; }
        }

        public select_host()
        {
            InitializeComponent();
            Dictionary<string, string> values = new Dictionary<string, string>();
            values.Add("token", server.token);
            string result = Tool.Post(server.host + "index/gethost", values);
            if (result != "")
            {
                hosts.ItemsSource = Function.decode(result)?.ToObject<List<host>>();
                hosts.SelectedValue = server.route;
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (hosts.SelectedValue == null)
            {
                MainWindow.form_main.ShowBox("请选择一个节点");
                return;
            }
            server.route = hosts.SelectedValue.ToString();
            MainWindow.form_main.Status_Text("已选择节点：" + ((host)hosts.SelectedItem).name, System.Windows.Media.Colors.Green);
            Close();
        }
    }
}
