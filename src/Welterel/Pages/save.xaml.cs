/*
 * Lists the files the logged-in user has shared to cloud storage and offers the actions for
 * sharing, linking and removing them. The static custdata collection backs the DG1 grid, and the
 * constructor fills it on a pool thread from the server's decrypted JSON, passing each row to the
 * UI thread. New files come from the file picker or by drag-and-drop; they are checked against
 * User.cloudsharefile, queued in User.uploadfile and handed to Function.PushFileToCloud on a new
 * thread. Row buttons carry a cloud_file in their Tag and use it to build short links or QR codes,
 * show the file in Explorer, open a detail window, or delete it remotely and from the list.
 */
using Welterel.Lib;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Panuon.UI.Silver;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using static Welterel.Data;

namespace Welterel.Pages
{
    /// <summary>
    /// save.xaml 的交互逻辑
    /// </summary>
    public partial class save : UserControl
    {
        /// <summary>
        /// Holds the most recently constructed page; background threads reach this page's
        /// Dispatcher, grid and placeholder image through it, so a newer instance replaces the one
        /// they target.
        /// </summary>
        public static save form_main;
        /// <summary>
        /// One grid row: display strings copied from a cloud_file, plus the cloud_file itself in
        /// info so the delete handler can match rows by info.has.
        /// </summary>
        public class Customer
        {
            /// <summary>
            /// Server record Id, the key the delete handler compares to find the row to remove.
            /// </summary>
            public string has { get; set; }
            public string filename { get; set; }
            public string size { get; set; }
            /// <summary>
            /// Set to the local time the list was loaded, not a time reported by the server.
            /// </summary>
            public string update { get; set; }
            /// <summary>
            /// Name of the storage platform the file went to; deletion is refused unless it equals
            /// server.cloud_name.
            /// </summary>
            public string types { get; set; }
            public cloud_file info { get; set; }
            
        }
        /// <summary>
        /// Static, so every page instance shares one list; collection changes are made on the UI
        /// thread through Dispatcher.Invoke, and the constructor only appends to it.
        /// </summary>
        public static ObservableCollection<Customer> custdata = new ObservableCollection<Customer>();

        public save()
        {
            InitializeComponent();
            form_main = this;
            // Binding the grid to the observable collection makes later Add and Remove calls show
            // up in the grid without further refreshes.
            DG1.DataContext = custdata;
            // An empty cloud_name means no storage platform is configured, so the button shows the
            // placeholder label instead.
            if (server.cloud_name == "")
            {
                set_cloud.Content = "未设置";
            }
            else
            {
                set_cloud.Content = server.cloud_name;
            }
            // When not logged in, no request is made and the grid keeps whatever custdata already
            // holds.
            if (User.islogin)
            {
                // The request runs on a pool thread so the constructor returns at once and the
                // page appears before the list arrives.
                ThreadPool.QueueUserWorkItem(o => {
                    Dictionary<string, string> values = new Dictionary<string, string>();
                    values.Add("token", server.token);
                    string HttpResult = Tool.Post(server.host + "user/getshare", values);
                    // An empty reply is treated as failure and ignored with no status message.
                    if (HttpResult != "")
                    {
                        // Replies are DES-decrypted with a key from GetKeyMd5Hash over
                        // Function.keys; the share-link and QR handlers decode their replies the
                        // same way.
                        string r = Lib.Tool.DesDecrypt(HttpResult, Lib.Tool.GetKeyMd5Hash(Lib.Function.keys));
                        Console.WriteLine("解密信息：" + r);
                        // The decrypted text is itself Base64, so it is decoded once more before
                        // JSON parsing; an empty result skips the update.
                        r = Lib.Tool.Base64Decode(r);
                        if (r != "")
                        {
                            Console.WriteLine(r);
                            // The reply must be a top-level JSON array whose elements each carry
                            // filename, path, Id, from and size keys.
                            JArray JSON_ONE = (JArray)JsonConvert.DeserializeObject(r);
                            // With an empty array the status line is not touched and the
                            // placeholder image stays visible.
                            if (JSON_ONE.Count>0)
                            {
                                MainWindow.form_main.Status_Text("同步云端完成", Colors.Green);
                                for (int i = 0; i < JSON_ONE.Count; i++)
                                {
                                    Customer cus = new Customer();
                                    cloud_file info = new cloud_file();
                                    // The keys map as filename to file, path to full (the local
                                    // path later tested with File.Exists), Id to has and from to
                                    // types.
                                    info.file = JSON_ONE[i]["filename"].ToString();
                                    info.full = JSON_ONE[i]["path"].ToString();
                                    info.has = JSON_ONE[i]["Id"].ToString();
                                    info.types = JSON_ONE[i]["from"].ToString();
                                    info.size = JSON_ONE[i]["size"].ToString();
                                    cus.has = info.has;
                                    cus.filename = info.file;
                                    cus.size = info.size;
                                    cus.info = info;
                                    cus.types = info.types;
                                    cus.update = DateTime.Now.ToString("yyyy-MM-dd HH:mm");
                                    // Invoke is synchronous, so each row is in the collection
                                    // before the loop builds the next one.
                                    form_main.Dispatcher.Invoke(new Action(() =>
                                    {
                                        save.custdata.Add(cus);
                                    }));
                                    // Once a row exists the placeholder image is hidden and the
                                    // grid shown; this runs again for every row, with the same
                                    // result.
                                    form_main.Dispatcher.Invoke(new Action(() => {
                                        form_main.null_image.Visibility = Visibility.Hidden;
                                        form_main.DG1.Visibility = Visibility.Visible;
                                    }));
                                }
                            }
                        }
                    }
                });
                
            }
        }
        /// <summary>
        /// Can be called from any thread because it marshals onto this page's Dispatcher; it
        /// refreshes the platform label after the configuration changes.
        /// </summary>
        public void setcloud() {
            this.Dispatcher.Invoke(new Action(() => {
                if (server.cloud_name == "")
                {
                    set_cloud.Content = "未设置";
                }
                else
                {
                    set_cloud.Content = server.cloud_name;
                }
            }));

        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (User.islogin)
            {
                OpenFileDialog openFile = new OpenFileDialog();
                // Several files may be picked; each is checked on its own against the shared-file
                // set.
                openFile.Multiselect = true;
                openFile.Title = "请选择分享的文件";
                openFile.Filter = "所有文件(*.*)|*.*";
                if (openFile.ShowDialog() == true)
                {
                    MainWindow.form_main.Status_Text("正在处理...", Colors.Orange);
                    // Stays false when every picked path was already shared, in which case no
                    // upload thread starts and the status remains at the processing message.
                    bool issend = false;
                    // PushFileToCloud takes no arguments, so User.uploadfile is the hand-off: it
                    // must be cleared and refilled before the thread starts.
                    User.uploadfile.Clear();
                    foreach (var item in openFile.FileNames)
                    {
                       
                        // cloudsharefile holds every path already shared in this session and is
                        // matched by exact path string.
                        if (!User.cloudsharefile.Contains(item))
                        {
                            issend = true;
                            User.cloudsharefile.Add(item);
                            User.uploadfile.Add(item);
                        }
                    }
                    if (issend)
                    {
                        MainWindow.form_main.Status_Text("开始处理...", Colors.Orange);
                        // Each batch gets its own dedicated thread running the upload routine.
                        Thread th1 = new Thread(new ThreadStart(Function.PushFileToCloud));
                        th1.Start();
                    }

                    
                }
            }
            else
            {
                MainWindow.form_main.ShowBox("您需要先进行登录!", DefaultButton.Yes, MessageBoxIcon.Question);
            }
        }
        /// <summary>
        /// Accepts only file drops, and marks them with the Link effect.
        /// </summary>
        private void DG1_DragEnter(object sender, DragEventArgs e)
        {
            //获取拖进来的文件格式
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
            if (User.islogin)
            {
                // Only the first dropped item is used; any others in the same drop are ignored.
                Array array = (Array)(e.Data.GetData(DataFormats.FileDrop));
                string TempPath = array.GetValue(0).ToString(); //取得拖进来的文件名
                if (User.cloudsharefile.Contains(TempPath))
                {
                    MainWindow.form_main.ShowBox("这个资源已经分享过了", DefaultButton.Yes, MessageBoxIcon.Info);
                }
                else
                {
                    // Paths that are not existing files, such as folders, are dropped without any
                    // message.
                    if (File.Exists(TempPath))
                    {
                        User.uploadfile.Clear();
                        // This check repeats one that already failed above, so its body always
                        // runs here.
                        if (!User.cloudsharefile.Contains(TempPath))
                        {
                            User.cloudsharefile.Add(TempPath);
                            User.uploadfile.Add(TempPath);
                            MainWindow.form_main.Status_Text("开始处理...", Colors.Orange);
                            Thread th1 = new Thread(new ThreadStart(Function.PushFileToCloud));
                            th1.Start();
                        }

                        
                    }
                }
            }
            else
            {
                MainWindow.form_main.ShowBox("您需要先进行登录!", DefaultButton.Yes, MessageBoxIcon.Info);
            }
        }

        /// <summary>
        /// Asks the server for a short link to the uploaded copy and shows it in a share_link
        /// dialog.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            if (!User.islogin)
            {
                MainWindow.form_main.ShowBox("您需要先进行登录!", DefaultButton.Yes, MessageBoxIcon.Info);
                return;
            }
            Button button = (Button)sender;
            // The button's Tag must hold a cloud_file or this cast throws.
            cloud_file infos = (cloud_file)button.Tag;
            
            // The local source file must still exist even though the link points at the uploaded
            // copy.
            if (File.Exists(infos.full))
            {
                ThreadPool.QueueUserWorkItem(o => {
                    MainWindow.form_main.Status_Text("正在创建短链", Colors.Orange);
                    // Makes sure the shared base link ends with a separator, and changes it for
                    // later calls too; for example a base of "files" and a file "a.txt" give
                    // "files/a.txt".
                    if (!server.CLOUD_LINK.EndsWith("/"))
                    {
                        server.CLOUD_LINK += "/";
                    }
                    string mainurl = server.CLOUD_LINK + infos.file;
                    Dictionary<string, string> values = new Dictionary<string, string>();
                    // The full URL is URL-encoded before it is posted as a form value.
                    values.Add("url", WebUtility.UrlEncode(mainurl));
                    values.Add("token", server.token);
                    string HttpResult = Tool.Post(server.host + "index/createlink", values);
                    if (HttpResult != "")
                    {
                        string r = Lib.Tool.DesDecrypt(HttpResult, Lib.Tool.GetKeyMd5Hash(Lib.Function.keys));
                        Console.WriteLine("解密信息：" + r);
                        JObject infog = (JObject)JsonConvert.DeserializeObject(Lib.Tool.Base64Decode(r));
                        // A code of "0" marks a server refusal whose msg is shown; the
                        // null-conditional operators let a missing code key fall through to the
                        // url check.
                        if (infog?["code"]?.ToString() == "0")
                        {
                            MainWindow.form_main.Status_Text(infog["msg"].ToString(), Colors.Red);
                            MainWindow.form_main.Dispatcher.Invoke(new Action(() => {
                                MainWindow.form_main.ShowBox(infog["msg"].ToString(), DefaultButton.Yes, MessageBoxIcon.Error);
                            }));
                            return;
                        }
                        // A missing url key yields an empty string, which is reported as a
                        // failure.
                        String surl = infog?["url"]?.ToString() ?? "";
                        if (surl.Equals(""))
                        {
                            Console.WriteLine("获取url失败!");
                            MainWindow.form_main.Status_Text("创建短链失败", Colors.Red);
                            MainWindow.form_main.Dispatcher.Invoke(new Action(() => {
                                MainWindow.form_main.ShowBox("抱歉,短链创建失败!", DefaultButton.Yes, MessageBoxIcon.Error);
                            }));
                        }
                        else {
                            MainWindow.form_main.Status_Text("短链创建成功", Colors.Green);
                            // The dialog is created and shown modally on the UI thread, owned by
                            // the main window so it centers over it.
                            MainWindow.form_main.Dispatcher.Invoke(new Action(() => {
                                share_link window = new share_link();
                                window.set_url(surl);
                                window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                                window.Owner = MainWindow.form_main;
                                window.ShowDialog();
                            }));
                        }

                    }
                    else
                    {
                        // An empty HTTP reply is reported as a network error.
                        MainWindow.form_main.Status_Text("网络异常", Colors.Red);
                        MainWindow.form_main.Dispatcher.Invoke(new Action(() => {
                            MainWindow.form_main.ShowBox("网络异常!", DefaultButton.Yes, MessageBoxIcon.Error);
                        }));
                        return;
                    }
                });


            }
            else
            {
                MainWindow.form_main.Dispatcher.Invoke(new Action(() => {
                    MainWindow.form_main.ShowBox("突然找不到源文件了...可能已经被删除!", DefaultButton.Yes, MessageBoxIcon.Error);
                }));
                
            }
        }

        /// <summary>
        /// Drop handler for the placeholder image shown while the list is empty; it queues the file
        /// like DG1_Drop but sets no status text.
        /// </summary>
        private void Null_image_Drop(object sender, DragEventArgs e)
        {
            if (User.islogin)
            {
                Array array = (Array)(e.Data.GetData(DataFormats.FileDrop));
                string TempPath = array.GetValue(0).ToString(); //取得拖进来的文件名
                if (User.cloudsharefile.Contains(TempPath))
                {
                    MainWindow.form_main.ShowBox("这个资源已经分享过了", DefaultButton.Yes, MessageBoxIcon.Info);
                }
                else
                {
                    if (File.Exists(TempPath))
                    {
                        User.uploadfile.Clear();
                        // The duplicate check above already ruled this path out, so it is added
                        // without checking again.
                        User.cloudsharefile.Add(TempPath);
                        User.uploadfile.Add(TempPath);
                        Thread th1 = new Thread(new ThreadStart(Function.PushFileToCloud));
                        th1.Start();
                    }
                }
            }
            else
            {
                MainWindow.form_main.ShowBox("您需要先进行登录!", DefaultButton.Yes, MessageBoxIcon.Info);
            }
        }

        private void Null_image_DragEnter(object sender, DragEventArgs e)
        {//获取拖进来的文件格式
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
        /// Deletes a shared file remotely, removes its row and path, and tells the server.
        /// </summary>
        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            
            Button button = (Button)sender;
            cloud_file infos = (cloud_file)button.Tag;
            string path = infos.full;//获取路径
            // Deletion is refused unless the row's platform name equals the configured one.
            if (infos.types != server.cloud_name)
            {
                MainWindow.form_main.ShowBox("先切换到当前文件的储存平台配置在进行删除", DefaultButton.Yes, MessageBoxIcon.Error);
                return;
            }
            ThreadPool.QueueUserWorkItem(o => {
                try {
                    // Scans the rows for the first whose record Id equals the clicked file's Id.
                    for (int i = 0;i<custdata.Count;i++)
                    {
                        Console.WriteLine(custdata[i].info.has + "=======" + infos.has);
                        if (custdata[i].info.has == infos.has)
                        {
                            // Only three platform names have a remote delete; any other name skips
                            // that call, but the row is still removed and the server still
                            // notified.
                            switch (infos.types)
                            {
                                case "七牛云":
                                    Lib.Cloud.delQiniu(infos.file);
                                    break;
                                case "阿里云":
                                    Lib.Cloud.delAliyun(infos.file);
                                    break;
                                case "腾讯云":
                                    Lib.Cloud.delTencent(infos.file);
                                    break;
                            }
                            Console.WriteLine("移除");
                            // The removal runs synchronously on the UI thread, so i still indexes
                            // the matched row; dropping the path from cloudsharefile lets the same
                            // file be shared again later.
                            form_main.Dispatcher.Invoke(new Action(() => {
                                User.cloudsharefile.Remove(path);
                                custdata.Remove(custdata[i]);
                            }));
                            
                            // Sends the user id and the file's link (base link, slash, file name)
                            // to the server; the reply is not checked.
                            Dictionary<string, string> args = new Dictionary<string, string>();
                            args.Add("u", User.userid);
                            args.Add("f", server.CLOUD_LINK + "/" + infos.file);
                            Console.WriteLine("提交到服务器");
                            Tool.Post(server.host + "index/delCloud", args);
                            // Stops after the first match, so at most one row is removed per
                            // click.
                            break;
                        }

                        
                    }
                    // The success box appears even when no row matched the Id.
                    MainWindow.form_main.ShowBox("取消成功", DefaultButton.Yes, MessageBoxIcon.Success);
                } catch (Exception ex) {
                    MainWindow.form_main.ShowBox("出现了点意外。。", DefaultButton.Cancel, MessageBoxIcon.Error);
                    Console.WriteLine(ex.Message);
                }
                
            });
            
        }

        private void Button_Click_3(object sender, RoutedEventArgs e)
        {
            Button button = (Button)sender;
            cloud_file infos = (cloud_file)button.Tag;
            if (File.Exists(infos.full))
            {
                // Explorer's /select switch opens the containing folder with the file highlighted.
                Process.Start("Explorer", "/select," + infos.full);
            }
            else
            {
                MainWindow.form_main.ShowBox("文件不存在或已被删除!", DefaultButton.Yes, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Works like the share-link handler but passes the returned short URL to a qcode window to
        /// show as a QR code.
        /// </summary>
        private void Button_Click_5(object sender, RoutedEventArgs e)
        {
            if (!User.islogin)
            {
                MainWindow.form_main.ShowBox("您需要先进行登录!", DefaultButton.Yes, MessageBoxIcon.Info);
                return;
            }
            Button button = (Button)sender;
            cloud_file infos = (cloud_file)button.Tag;
            if (File.Exists(infos.full))
            {
                ThreadPool.QueueUserWorkItem(o => {
                    MainWindow.form_main.Status_Text("正在生成二维码", Colors.Orange);
                    // Same separator rule as in the share-link handler, again changing the shared
                    // base link in place.
                    if (!server.CLOUD_LINK.EndsWith("/"))
                    {
                        server.CLOUD_LINK += "/";
                    }
                    string mainurl = server.CLOUD_LINK + infos.file;
                    Dictionary<string, string> values = new Dictionary<string, string>();
                    values.Add("url", WebUtility.UrlEncode(mainurl));
                    values.Add("token", server.token);
                    string HttpResult = Tool.Post(server.host + "index/createlink", values);
                    if (HttpResult != "")
                    {
                        string r = Lib.Tool.DesDecrypt(HttpResult, Lib.Tool.GetKeyMd5Hash(Lib.Function.keys));
                        Console.WriteLine("解密信息：" + r);
                        JObject infog = (JObject)JsonConvert.DeserializeObject(Lib.Tool.Base64Decode(r));
                        // A code of "0" is a refusal whose msg is displayed; anything else goes on
                        // to the url check.
                        if (infog?["code"]?.ToString() == "0")
                        {
                            MainWindow.form_main.Status_Text(infog["msg"].ToString(), Colors.Red);
                            MainWindow.form_main.Dispatcher.Invoke(new Action(() => {
                                MainWindow.form_main.ShowBox(infog["msg"].ToString(), DefaultButton.Yes, MessageBoxIcon.Error);
                            }));
                            return;
                        }
                        String surl = infog?["url"]?.ToString() ?? "";
                        if (surl.Equals(""))
                        {
                            Console.WriteLine("获取url失败!");
                            MainWindow.form_main.Status_Text("二维码创建失败", Colors.Red);
                            MainWindow.form_main.Dispatcher.Invoke(new Action(() => {
                                MainWindow.form_main.ShowBox("抱歉,二维码创建失败!", DefaultButton.Yes, MessageBoxIcon.Error);
                            }));
                        }
                        else
                        {
                            MainWindow.form_main.Status_Text("二维码创建成功", Colors.Green);
                            MainWindow.form_main.Dispatcher.Invoke(new Action(() => {
                                // The window is built and shown modally on the UI thread from
                                // inside the pool-thread callback.
                                qcode window = new qcode(surl);
                                window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                                window.Owner = MainWindow.form_main;
                                window.ShowDialog();
                            }));
                        }


                    }
                    else
                    {
                        // An empty reply is reported as a network error.
                        MainWindow.form_main.Status_Text("网络异常", Colors.Red);
                        MainWindow.form_main.Dispatcher.Invoke(new Action(() => {
                            MainWindow.form_main.ShowBox("网络异常!", DefaultButton.Yes, MessageBoxIcon.Error);
                        }));
                        return;
                    }
                });


            }
            else
            {
                MainWindow.form_main.ShowBox("文件不存在或已被删除!", DefaultButton.Yes, MessageBoxIcon.Error);
            }
       }

        /// <summary>
        /// Opens the storage-platform selection dialog modally over the main window; a login is
        /// required first.
        /// </summary>
        private void Button_Click_6(object sender, RoutedEventArgs e)
        {
            if (!User.islogin)
            {
                MainWindow.form_main.ShowBox("您需要先进行登录!", DefaultButton.Yes, MessageBoxIcon.Question);
                return;
            }
            MainWindow.form_main.Dispatcher.Invoke(new Action(() => {
                Window window = new Welterel.select_cloud();
                window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                window.Owner = MainWindow.form_main;
                window.ShowDialog();
            }));
            
        }

        /// <summary>
        /// Opens the add_look_cloud window for the clicked file's cloud_file, only when its local
        /// file still exists; otherwise nothing is shown.
        /// </summary>
        private void Button_Click_7(object sender, RoutedEventArgs e)
        {
            if (!User.islogin)
            {
                MainWindow.form_main.ShowBox("您需要先进行登录!", DefaultButton.Yes, MessageBoxIcon.Info);
                return;
            }
            Button button = (Button)sender;
            cloud_file infos = (cloud_file)button.Tag;
            if (File.Exists(infos.full))
            {
                MainWindow.form_main.Dispatcher.Invoke(new Action(() => {
                    Window window = new Welterel.add_look_cloud(infos);
                    window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    window.Owner = MainWindow.form_main;
                    window.ShowDialog();
                }));
            }

        }
    }
    
}
