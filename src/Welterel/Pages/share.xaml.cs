/*
 * Code-behind for the sharing page. It lists shared files in DG1, which is bound to a static row
 * collection. New files come from a file dialog or a drag-and-drop; they are appended to
 * Data.User.sharefile and Function.PushFile is started on its own thread. Buttons in each row
 * carry their Data.share_file in Tag and use it to do one of five things: request a download
 * address and turn it into a short link or QR code, cancel the share, reveal the file in Explorer,
 * or open add_look. A checkbox starts and stops frps, with a five-unit click throttle kept in
 * click_time. A repair button chains netsh commands for port 8089. The constructor must run first,
 * because it sets form_main and click_time, which the handlers rely on.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Welterel.Lib;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Welterel.Pages
{
    public partial class share : UserControl
    {
        /// <summary>
        /// Button_Click_2 finds the row to remove by comparing info.id against the clicked button's
        /// share_file, so every row added to custdata needs info set and ids that are unique.
        /// </summary>
        public class Customer   // 自定义数据源，代表DataGrid中的一行数据
        {
            public string id { get; set; }
            public string filename { get; set; }
            public string size { get; set; }
            public string update { get; set; }
            public Data.share_file info { get; set; }
        }

        /// <summary>
        /// Because this is static, every page instance binds to the same rows, and rows survive
        /// after a page is discarded. Removing items through the dispatcher refreshes DG1 because
        /// it is an ObservableCollection.
        /// </summary>
        public static ObservableCollection<Customer> custdata = new ObservableCollection<Customer>();
        /// <summary>
        /// Holds the most recently constructed page. Button_Click_2 uses its Dispatcher to remove
        /// rows on the UI thread from a pool thread.
        /// </summary>
        public static share form_main;
        /// <summary>
        /// Stores the first ten characters of Tool.GetTimeStamp() as text. Checks_Click parses it
        /// to a long and subtracts it from the current value to throttle toggles.
        /// </summary>
        public static string click_time;
        public share()
        {
            // The flag is raised before InitializeComponent, so it is already set while the XAML
            // is being built.
            MainWindow.show_share = true;
            InitializeComponent();
            form_main = this;
            DG1.DataContext = custdata;
            // The stamp is set at construction, so the first checkbox click is also refused if it
            // comes within 5 units of the page opening.
            click_time = Tool.GetTimeStamp().Substring(0, 10);
        }

        /// <summary>
        /// Adds several files at once. Paths already in Data.User.sharefile are skipped, and
        /// PushFile starts only if at least one path was new.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (Data.User.islogin == true)
            {
                OpenFileDialog openfile = new OpenFileDialog() { Multiselect = true, Title = "请选择分享的文件", Filter = "所有文件(*.*)|*.*" };
                if (openfile.ShowDialog() == true)
                {
                    // Cleared before pushing, whether or not any new path ends up being added.
                    Data.server.is_first = false;
                    MainWindow.form_main.Status_Text("正在处理...", Colors.Orange);
                    // Records whether any picked path was missing from sharefile. For example,
                    // picking A and B when A is already shared adds only B and sets ok.
                    bool ok = false;
                    foreach (var f in openfile.FileNames)
                    {
                        if (!Data.User.sharefile.Contains(f))
                        {
                            ok = true;
                            Data.User.sharefile.Add(f);
                        }
                    }
                    if (ok)
                    {
                        // PushFile is given no path, so it has to find the new entries in
                        // Data.User.sharefile. It runs on a dedicated thread so the click handler
                        // returns at once.
                        Thread t = new Thread(Function.PushFile);
                        t.Start();
                    }
                    else
                    {
                        // Every picked file was already shared, so nothing is pushed and the
                        // status just reports that the share list is current.
                        MainWindow.form_main.Status_Text("已更新分享.", Colors.Green);
                    }
                }
            }
            else
            {
                MainWindow.form_main.ShowBox("您需要先进行登录!", iconImage: Panuon.UI.Silver.MessageBoxIcon.Info);
            }
        }

        private void DG1_DragEnter(object sender, DragEventArgs e)
        {
            // Only file drops get the Link cursor. Anything else shows None, and Drop is still
            // guarded by the cast in DG1_Drop.
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effects = DragDropEffects.Link;
            }
            else
            {
                e.Effects = DragDropEffects.None;
            }
        }

        private void DG1_Drop(object sender, DragEventArgs e)
        {
            if (Data.User.islogin == true)
            {
                // Only the first dropped item is used. If several files are dropped together, all
                // but the first are ignored.
                var data = ((Array)e.Data.GetData(DataFormats.FileDrop)).GetValue(0) as string;
                if (!Data.User.sharefile.Contains(data))
                {
                    // File.Exists is false for directories and missing paths, so those are dropped
                    // with no message.
                    if (File.Exists(data))
                    {
                        Data.User.sharefile.Add(data);
                        Thread t = new Thread(Function.PushFile);
                        t.Start();
                    }
                }
                else
                {

                    MainWindow.form_main.ShowBox("这个资源已经分享过了", iconImage: Panuon.UI.Silver.MessageBoxIcon.None);
                }
            }
            else
            {
                MainWindow.form_main.ShowBox("您需要先进行登录!", iconImage: Panuon.UI.Silver.MessageBoxIcon.None);
            }
        }

        /// <summary>
        /// Builds a shareable short link for a row. It checks login, the file on disk and the row
        /// id, then does the two server round trips on a pool thread.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            if (Data.User.islogin != true)
            {
                MainWindow.form_main.ShowBox("您需要先进行登录!", iconImage: Panuon.UI.Silver.MessageBoxIcon.None);
                return;
            }
            Button button = (Button)sender;
            // Tag must hold a Data.share_file. The as cast yields null for anything else, and
            // infos.full would then throw.
            var infos = button.Tag as Data.share_file;
            if (File.Exists(infos.full))
            {
                Console.WriteLine("TAGID：" + infos.id);
                // An empty or null id stops here. Inside the worker the id must also parse as an
                // int.
                if (infos.id != "" && infos.id != null)
                {
                    ThreadPool.QueueUserWorkItem(delegate (object o)
                    {
                        MainWindow.form_main.Status_Text("正在请求创建", Colors.Orange);
                        // Both numbers are offset by 1024 and then base64-encoded twice. For
                        // example, id "5" becomes "1029" and userid "12" becomes "1036" before
                        // encoding.
                        string qs = (int.Parse(infos.id) + 1024).ToString();
                        string us = (int.Parse(Data.User.userid) + 1024).ToString();
                        string url = Data.server.host + "index/create_download?qs=" + Tool.Base64Encode(Tool.Base64Encode(qs)) + "&u=" + Tool.Base64Encode(Tool.Base64Encode(us));
                        Console.WriteLine("url:" + url);
                        var result = Tool.Get(url);
                        Console.WriteLine("请求结果：" + result);
                        // An empty reply goes to the "服务端无反馈" branch at the bottom of this
                        // delegate.
                        if (result != "")
                        {
                            MainWindow.form_main.Status_Text("正在处理反馈...", Colors.Orange);
                            //解密信息
                            result = Tool.DesDecrypt(result, Tool.GetKeyMd5Hash(Function.keys));
                            Console.WriteLine("解密信息：" + result);
                            var infog = JsonConvert.DeserializeObject(Tool.Base64Decode(result)) as JObject;
                            // A null or empty object skips every branch below, so no status or
                            // dialog is shown.
                            if (infog != null && infog.Count > 0)
                            {
                                // A missing or empty url field means the server supplied no
                                // download source.
                                if (infog["url"] == null || infog["url"].ToString() == "")
                                {
                                    MainWindow.form_main.ShowBox("获取下载源失败!", iconImage: Panuon.UI.Silver.MessageBoxIcon.Error);
                                    return;
                                }
                                MainWindow.form_main.Status_Text("正在创建短链", Colors.Orange);
                                url = "http://" + infog["url"] + "." + Data.server.route + ":8089/?qs=" + infog["md5"];
                                Dictionary<string, string> values = new Dictionary<string, string>();
                                // The long link is URL-encoded before being put into the form
                                // values, alongside the session token.
                                values.Add("url", WebUtility.UrlEncode(url));
                                values.Add("token", Data.server.token);
                                // The createlink reply goes through the same decrypt, base64 and
                                // JSON steps as the first reply.
                                var link_result = Tool.Post(Data.server.host + "index/createlink", values);
                                if (link_result != "")
                                {
                                    result = Tool.DesDecrypt(link_result, Tool.GetKeyMd5Hash(Function.keys));
                                    Console.WriteLine("解密信息：" + result);
                                    var link_info = JsonConvert.DeserializeObject(Tool.Base64Decode(result)) as JObject;
                                    // A code of "0" means the server refused, and its msg is
                                    // shown. A reply with no code field continues to the url
                                    // check.
                                    if (link_info?["code"]?.ToString() == "0")
                                    {
                                        MainWindow.form_main.Status_Text(link_info["msg"].ToString(), Colors.Red);
                                        MainWindow.form_main.Dispatcher.Invoke(delegate ()
                                        {
                                            MainWindow.form_main.ShowBox(link_info["msg"].ToString(), iconImage: Panuon.UI.Silver.MessageBoxIcon.Error);
                                        });
                                        return;
                                    }
                                    // A missing url field and an empty one are both treated as
                                    // failure.
                                    var surl = link_info?["url"]?.ToString() ?? "";
                                    if (surl.Equals(""))
                                    {
                                        Console.WriteLine("获取url失败!");
                                        MainWindow.form_main.Status_Text("创建短链失败", Colors.Red);
                                        MainWindow.form_main.Dispatcher.Invoke(delegate ()
                                        {
                                            MainWindow.form_main.ShowBox("抱歉,短链创建失败!", iconImage: Panuon.UI.Silver.MessageBoxIcon.Error);
                                        });
                                        return;
                                    }
                                    MainWindow.form_main.Status_Text("短链创建成功", Colors.Green);
                                    // WPF windows must be created on the UI thread, so the dialog
                                    // is built inside Dispatcher.Invoke. That call blocks this
                                    // pool thread until the dialog closes.
                                    MainWindow.form_main.Dispatcher.Invoke(delegate ()
                                    {
                                        var share_link = new share_link();
                                        share_link.set_url(surl);
                                        share_link.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                                        share_link.Owner = MainWindow.form_main;
                                        share_link.ShowDialog();
                                    });
                                    return;
                                }
                                else
                                {
                                    MainWindow.form_main.Status_Text("网络异常", Colors.Red);
                                    MainWindow.form_main.Dispatcher.Invoke(delegate ()
                                    {
                                        MainWindow.form_main.ShowBox("网络异常!", iconImage: Panuon.UI.Silver.MessageBoxIcon.Error);
                                    });
                                }
                                return;
                            }
                        }
                        else
                        {
                            // This branch belongs to the empty first reply, not to the createlink
                            // post.
                            MainWindow.form_main.Status_Text("服务端无反馈", Colors.Red);
                            MainWindow.form_main.Dispatcher.Invoke(delegate ()
                            {
                                MainWindow.form_main.ShowBox("抱歉,短链创建失败!", iconImage: Panuon.UI.Silver.MessageBoxIcon.Error);
                            });
                        }
                    });
                }
                else
                {
                    // The handler is already on the UI thread, so Invoke runs the box inline.
                    MainWindow.form_main.Dispatcher.Invoke(delegate ()
                    {
                        MainWindow.form_main.ShowBox("获取源ID失败!", iconImage: Panuon.UI.Silver.MessageBoxIcon.Error);
                    });
                    return;

                }
            }
            else
            {
                MainWindow.form_main.Dispatcher.Invoke(delegate ()
                {
                    MainWindow.form_main.ShowBox("突然找不到源文件了...可能已经被删除!", iconImage: Panuon.UI.Silver.MessageBoxIcon.Error);
                });
                return;
            }
        }

        /// <summary>
        /// Same logic as DG1_Drop, so any change to drop handling must be made in both.
        /// </summary>
        private void Null_image_Drop(object sender, DragEventArgs e)
        {
            if (Data.User.islogin == true)
            {
                var data = ((Array)e.Data.GetData(DataFormats.FileDrop)).GetValue(0) as string;
                if (!Data.User.sharefile.Contains(data))
                {
                    if (File.Exists(data))
                    {
                        Data.User.sharefile.Add(data);
                        Thread t = new Thread(Function.PushFile);
                        t.Start();
                    }
                }
                else
                {

                    MainWindow.form_main.ShowBox("这个资源已经分享过了", iconImage: Panuon.UI.Silver.MessageBoxIcon.None);
                }
            }
            else
            {
                MainWindow.form_main.ShowBox("您需要先进行登录!", iconImage: Panuon.UI.Silver.MessageBoxIcon.None);
            }
        }

        /// <summary>
        /// Same logic as DG1_DragEnter.
        /// </summary>
        private void Null_image_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effects = DragDropEffects.Link;
            }
            else
            {
                e.Effects = DragDropEffects.None;
            }
        }

        /// <summary>
        /// Cancels a share. The server is told on a pool thread, and only an "ok" reply removes the
        /// file locally and from the grid.
        /// </summary>
        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            string path;
            Button button = (Button)sender;
            var infos = button.Tag as Data.share_file;
            // If the file no longer exists on disk, the click does nothing and shows no message.
            if (File.Exists(infos.full))
            {
                // The path is copied before the worker starts, so the delegate removes the same
                // string that was checked here.
                path = infos.full;
                ThreadPool.QueueUserWorkItem(delegate (object o)
                {
                    Dictionary<string, string> dic = new Dictionary<string, string>();
                    // This request uses an offset of 2000, not the 1024 used by create_download.
                    // For example, userid "12" becomes "2012" before the double base64.
                    var us = (int.Parse(Data.User.userid) + 2000).ToString();
                    dic.Add("u", Tool.Base64Encode(Tool.Base64Encode(us)));
                    // The file id is sent as it is, without the offset or encoding used for the
                    // user id.
                    dic.Add("fid", infos.id);
                    var result = Tool.Post(Data.server.host + "index/removeshare", dic);
                    // Only the exact reply "ok" counts as success. This reply is compared as plain
                    // text and is not decrypted like the create replies.
                    if (result == "ok")
                    {
                        // model.remove_share runs on the worker before the grid and sharefile are
                        // updated on the UI thread.
                        model.remove_share(path);
                        // The loop reads custdata from the worker and stops at the first row whose
                        // id matches.
                        for (int i = 0; i < custdata.Count; i++)
                        {
                            Console.WriteLine(custdata[i].info.id + "=======" + infos.id);
                            if (custdata[i].info.id == infos.id)
                            {
                                Console.WriteLine("移除");
                                // Invoke is synchronous, so the captured i still refers to the
                                // matched row when the delegate runs. Break then ends the loop.
                                form_main.Dispatcher.Invoke(delegate ()
                                {
                                    // The path leaves sharefile in the same UI-thread step that
                                    // removes the row, so a later drop or pick of that file is
                                    // accepted again.
                                    Data.User.sharefile.Remove(path);
                                    custdata.Remove(custdata[i]);
                                });
                                break;
                            }
                        }
                        MainWindow.form_main.ShowBox("取消成功", iconImage: Panuon.UI.Silver.MessageBoxIcon.Success);
                    }
                    else
                    {
                        MainWindow.form_main.ShowBox("移除失败!", iconImage: Panuon.UI.Silver.MessageBoxIcon.Error);
                    }
                });
            }
        }

        private void Button_Click_3(object sender, RoutedEventArgs e)
        {
            Button button = (Button)sender;
            var infos = button.Tag as Data.share_file;
            if (File.Exists(infos.full))
            {
                // The "/select," argument makes Explorer open the containing folder with this file
                // highlighted.
                Process.Start("Explorer", "/select," + infos.full);
            }
            else
            {
                //文件不存在或已被删除
                MainWindow.form_main.ShowBox("文件不存在或已被删除!", iconImage: Panuon.UI.Silver.MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Turns the frps tunnel on or off from the checkbox. The state has already flipped when
        /// Click fires, so IsChecked is the requested new state.
        /// </summary>
        private void Checks_Click(object sender, RoutedEventArgs e)
        {
            CheckBox checkboxs = (CheckBox)sender;
            //判断是否有分享
            if (Data.User.sharefile.Count < 1)
            {
                // With no shares, only an attempt to check the box is refused. Unchecking is still
                // allowed to stop frps.
                if (checkboxs.IsChecked == true)
                {
                    MainWindow.form_main.ShowBox("您还没有分享文件哟", iconImage: Panuon.UI.Silver.MessageBoxIcon.Info);
                    checkboxs.IsChecked = false;
                    return;
                }
            }
            //检测频繁操作
            var c_t = Tool.GetTimeStamp().Substring(0, 10);
            // A click less than 5 units after the last accepted one is refused and the box is left
            // unchecked. For example, a difference of 3 is refused and a difference of 7 proceeds.
            if ((long.Parse(c_t) - long.Parse(click_time)) < 5)
            {
                MainWindow.form_main.ShowBox("请不要频繁操作", iconImage: Panuon.UI.Silver.MessageBoxIcon.Error);
                if (checkboxs.IsChecked == true)
                {
                    //取消
                    checkboxs.IsChecked = false;
                }
                return;
            }
            // The stamp moves only on accepted clicks, so the window is measured from the last
            // toggle that ran.
            click_time = c_t;
            //运行操作
            if (checkboxs.IsChecked == true)
            {
                // Start and stop run on pool threads, so the checkbox returns at once and their
                // completion is not awaited here.
                ThreadPool.QueueUserWorkItem(delegate (object o)
                {
                    frps.startFrps();
                });
            }
            else
            {
                ThreadPool.QueueUserWorkItem(delegate (object o)
                {
                    frps.stopFrps();
                });
            }
        }
        /// <summary>
        /// Repairs the tunnel setup after a Yes confirmation. It shows a pending box, stops frps,
        /// unchecks the box, then runs the netsh chain on a new thread and reports any captured
        /// error.
        /// </summary>
        private void Button_Click_4(object sender, RoutedEventArgs e)
        {
            var result = Panuon.UI.Silver.MessageBoxX.Show("确定需要进行修复吗?", "提示", MainWindow.form_main, MessageBoxButton.YesNo, new Panuon.UI.Silver.Core.MessageBoxXConfigurations() { MessageBoxIcon = Panuon.UI.Silver.MessageBoxIcon.Question, DefaultButton = Panuon.UI.Silver.DefaultButton.YesOK });
            if (result == MessageBoxResult.Yes)
            {
                // Output callbacks and the catch block write the first failure line here. It is
                // read after the chain to choose the final message.
                string error = "";
                MainWindow.form_main.Dispatcher.Invoke(delegate ()
                {
                    // Already on the UI thread, so this runs inline. The box is stored in
                    // MainWindow.common so the worker can close it later.
                    MainWindow.common = Panuon.UI.Silver.PendingBox.Show("正在修复中...", "请耐心等待", false, MainWindow.form_main);
                });
                frps.stopFrps();
                // Setting IsChecked from code does not raise Click, so Checks_Click and its
                // throttle are not triggered.
                checks.IsChecked = false;
                Thread threads = new Thread(delegate ()
                {
                    try
                    {
                        // Each step starts only from the previous command's output callback:
                        // deleting the port 8089 urlacl, then adding it for Everyone, then adding
                        // the inbound TCP firewall rule. A line containing "失败" records the error
                        // and ends the chain.
                        Function.ExcuteDosCommand("netsh http delete urlacl url=http://*:8089/", delegate (object s, DataReceivedEventArgs es)
                        {
                            System.Console.WriteLine(es.Data);
                            if (es.Data != null)
                            {
                                // Only lines containing "失败" or "成功" are acted on. Any other line,
                                // such as a blank or echo line, is ignored.
                                if (es.Data.Contains("失败"))
                                {
                                    error = es.Data;
                                    return;
                                }
                                if (es.Data.Contains("成功"))
                                {
                                    Function.ExcuteDosCommand("netsh http add urlacl url=http://*:8089/  user=Everyone", delegate(object s1, DataReceivedEventArgs es1)
                                    {
                                        System.Console.WriteLine(es1.Data);
                                        if (es1.Data != null)
                                        {
                                            if (es1.Data.Contains("失败"))
                                            {
                                                error = es1.Data;
                                                return;
                                            }
                                            if (es1.Data.Contains("成功"))
                                            {
                                                Function.ExcuteDosCommand("netsh advfirewall firewall Add rule name=\"welterel_server\" dir=in protocol=tcp localport=8089 action=allow", delegate (object s2, DataReceivedEventArgs es2)
                                                {
                                                    System.Console.WriteLine(es2.Data);
                                                    // In the firewall step, every non-null line that
                                                    // neither contains "确定" nor ends with ">" is
                                                    // recorded as the error. A later such line
                                                    // overwrites an earlier one.
                                                    if (es2.Data != null && !es2.Data.Contains("确定") && !es2.Data.EndsWith(">"))
                                                    {
                                                        error = es2.Data;
                                                    }
                                                });
                                            }
                                        }
                                    }
                                    );
                                }
                            }
                        }
                        );
                    }
                    catch (Exception ex)
                    {
                        // An exception from starting a command is recorded in error, so it is
                        // reported the same way as a netsh failure line.
                        System.Console.WriteLine("修复服务异常：" + ex.Message);
                        error = ex.Message;
                    }
                    // The pending box is closed on the UI thread before either result message is
                    // shown.
                    MainWindow.form_main.Dispatcher.Invoke(delegate()
                    {
                        MainWindow.common.Close();
                    });
                
                    // When an error was captured, the message reports the service restart as done
                    // and names only the registration step as having failed.
                    if (!Panuon.UI.Silver.Extension.IsNullOrEmpty(error))
                    {
                        //有异常 并未能修复成功
                        MainWindow.form_main.ShowBox("1.服务已重启成功\r\n2.服务协议注册异常：" + error + "\r\n\r\n点击左侧可重新开启穿透!", iconImage: Panuon.UI.Silver.MessageBoxIcon.Info);
                        return;
                    }
                    MainWindow.form_main.ShowBox("已经修复关联服务,点击左侧可重新开启穿透!", iconImage: Panuon.UI.Silver.MessageBoxIcon.Success);
                    return;

                });
                threads.Start();
            }
        }

        /// <summary>
        /// Same flow as Button_Click_1 but ends by showing the short link in a qcode window.
        /// Changes to the request chain must be made in both.
        /// </summary>
        private void Button_Click_5(object sender, RoutedEventArgs e)
        {
            if (Data.User.islogin != true)
            {
                MainWindow.form_main.ShowBox("您需要先进行登录!", iconImage: Panuon.UI.Silver.MessageBoxIcon.None);
                return;
            }
            Button button = (Button)sender;
            var infos = button.Tag as Data.share_file;
            if (File.Exists(infos.full))
            {
                Console.WriteLine("TAGID：" + infos.id);
                if (infos.id != "" && infos.id != null)
                {
                    ThreadPool.QueueUserWorkItem(delegate (object o)
                    {
                        MainWindow.form_main.Status_Text("正在请求创建", Colors.Orange);
                        string qs = (int.Parse(infos.id) + 1024).ToString();
                        string us = (int.Parse(Data.User.userid) + 1024).ToString();
                        string url = Data.server.host + "index/create_download?qs=" + Tool.Base64Encode(Tool.Base64Encode(qs)) + "&u=" + Tool.Base64Encode(Tool.Base64Encode(us));
                        Console.WriteLine("url:" + url);
                        var result = Tool.Get(url);
                        Console.WriteLine("请求结果：" + result);
                        if (result != "")
                        {
                            MainWindow.form_main.Status_Text("正在处理反馈...", Colors.Orange);
                            //解密信息
                            result = Tool.DesDecrypt(result, Tool.GetKeyMd5Hash(Function.keys));
                            Console.WriteLine("解密信息：" + result);
                            var infog = JsonConvert.DeserializeObject(Tool.Base64Decode(result)) as JObject;
                            if (infog != null && infog.Count > 0)
                            {
                                if (infog["url"] == null || infog["url"].ToString() == "")
                                {
                                    MainWindow.form_main.ShowBox("获取下载源失败!", iconImage: Panuon.UI.Silver.MessageBoxIcon.Error);
                                    return;
                                }
                                MainWindow.form_main.Status_Text("正在创建短链", Colors.Orange);
                                url = "http://" + infog["url"] + "." + Data.server.route + ":8089/?qs=" + infog["md5"];
                                Dictionary<string, string> values = new Dictionary<string, string>();
                                values.Add("url", WebUtility.UrlEncode(url));
                                values.Add("token", Data.server.token);
                                var link_result = Tool.Post(Data.server.host + "index/createlink", values);
                                if (link_result != "")
                                {
                                    result = Tool.DesDecrypt(link_result, Tool.GetKeyMd5Hash(Function.keys));
                                    Console.WriteLine("解密信息：" + result);
                                    var link_info = JsonConvert.DeserializeObject(Tool.Base64Decode(result)) as JObject;
                                    if (link_info?["code"]?.ToString() == "0")
                                    {
                                        MainWindow.form_main.Status_Text(link_info["msg"].ToString(), Colors.Red);
                                        MainWindow.form_main.Dispatcher.Invoke(delegate ()
                                        {
                                            MainWindow.form_main.ShowBox(link_info["msg"].ToString(), iconImage: Panuon.UI.Silver.MessageBoxIcon.Error);
                                        });
                                        return;
                                    }
                                    var surl = link_info?["url"]?.ToString() ?? "";
                                    if (surl.Equals(""))
                                    {
                                        Console.WriteLine("获取url失败!");
                                        MainWindow.form_main.Status_Text("二维码创建失败", Colors.Red);
                                        MainWindow.form_main.Dispatcher.Invoke(delegate ()
                                        {
                                            MainWindow.form_main.ShowBox("抱歉,二维码创建失败!", iconImage: Panuon.UI.Silver.MessageBoxIcon.Error);
                                        });
                                        return;
                                    }
                                    MainWindow.form_main.Status_Text("二维码创建成功", Colors.Green);
                                    MainWindow.form_main.Dispatcher.Invoke(delegate ()
                                    {
                                        // qcode receives the short link through its constructor,
                                        // whereas share_link gets it through set_url.
                                        var qcode = new qcode(surl);
                                        qcode.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                                        qcode.Owner = MainWindow.form_main;
                                        qcode.ShowDialog();
                                    });
                                    return;
                                }
                                else
                                {
                                    MainWindow.form_main.Status_Text("网络异常", Colors.Red);
                                    MainWindow.form_main.Dispatcher.Invoke(delegate ()
                                    {
                                        MainWindow.form_main.ShowBox("网络异常!", iconImage: Panuon.UI.Silver.MessageBoxIcon.Error);
                                    });
                                }
                                return;
                            }
                        }
                        else
                        {
                            MainWindow.form_main.Status_Text("服务端无反馈", Colors.Red);
                            MainWindow.form_main.Dispatcher.Invoke(delegate ()
                            {
                                MainWindow.form_main.ShowBox("抱歉,短链创建失败!", iconImage: Panuon.UI.Silver.MessageBoxIcon.Error);
                            });
                        }
                    });
                }
                else
                {
                    MainWindow.form_main.Dispatcher.Invoke(delegate ()
                    {
                        MainWindow.form_main.ShowBox("获取源ID失败!", iconImage: Panuon.UI.Silver.MessageBoxIcon.Error);
                    });
                    return;

                }
            }
            else
            {
                // Unlike Button_Click_1, a missing file here is reported directly, without
                // Dispatcher.Invoke.
                MainWindow.form_main.ShowBox("文件不存在或已被删除!", iconImage: Panuon.UI.Silver.MessageBoxIcon.Error);
            }
        }

        private void Button_Click_6(object sender, RoutedEventArgs e)
        {
            // Already on the UI thread, so Invoke runs inline and the select_host dialog stays
            // modal to the main window.
            MainWindow.form_main.Dispatcher.Invoke(delegate ()
            {
                var select_host = new select_host();
                select_host.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                select_host.Owner = MainWindow.form_main;
                select_host.ShowDialog();
            });
        }

        /// <summary>
        /// Opens add_look for the clicked row's share_file after checking login. If the file is
        /// missing, nothing happens.
        /// </summary>
        private void Button_Click_7(object sender, RoutedEventArgs e)
        {
            if (Data.User.islogin != true)
            {
                MainWindow.form_main.ShowBox("您需要先进行登录!", iconImage: Panuon.UI.Silver.MessageBoxIcon.None);
                return;
            }
            Button button = (Button)sender;
            var infos = button.Tag as Data.share_file;
            if (File.Exists(infos.full))
            {
                MainWindow.form_main.Dispatcher.Invoke(delegate ()
                {
                    var add_look = new add_look(infos);
                    add_look.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    add_look.Owner = MainWindow.form_main;
                    add_look.ShowDialog();
                });
            }
        }
    }
}
