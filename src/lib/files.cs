using System.IO;
using System.Windows;
using Welterel;
using Newtonsoft.Json;

namespace lib
{
    /// <summary>
    /// 文件处理类
    /// </summary>
    class Files
    {

        /// <summary>
        /// 获取信息
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public FileInfo getInfo(string path)
        {
            return new FileInfo(path);
        }

        /// <summary>
        /// 生成文件的JSON
        /// </summary>
        public static string create_file_json()
        {
            data.files_array files = new data.files_array();
            int tmp_len = 0;
            foreach (var f in Data.User.sharefile)
            {
                if (File.Exists(f))
                {
                    var info = new System.IO.FileInfo(f);
                    if (info.Length > 0)    //计算长度大于0
                    {
                        if(tmp_len>99)
                        {
                            MainWindow.form_main.ShowBox("您只能分享最多100个文件!", Panuon.UI.Silver.DefaultButton.YesOK, Panuon.UI.Silver.MessageBoxIcon.Info, MessageBoxButton.OK, "提示");
                            break;
                        }
                        data.file_item fit = new data.file_item();
                        fit.ext = info.Extension;
                        fit.fullpath = info.FullName;
                        fit.filename = info.Name;
                        fit.update_time = info.LastWriteTime.ToString();
                        fit.size = info.Length.ToString();
                        fit.pc_id = Data.server.pc_id;
                        files.list.Add(fit);
                        tmp_len++;
                    }
                }
            }
            return JsonConvert.SerializeObject(files.list);
        }
    }
}
