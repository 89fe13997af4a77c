using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Welterel.Lib
{
    /// <summary>
    /// 本地保存已分享的文件路径，登录后恢复分享
    /// </summary>
    public class model
    {
        private static readonly string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Welterel", "share.txt");

        /// <summary>
        /// 读取已分享的路径
        /// </summary>
        public static List<string> get_share()
        {
            return File.Exists(file) ? File.ReadAllLines(file).Where(l => l != "").ToList() : new List<string>();
        }

        /// <summary>
        /// 记录分享的路径
        /// </summary>
        public static void add_share(string path)
        {
            var list = get_share();
            if (!list.Contains(path))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.AppendAllLines(file, new[] { path });
            }
        }

        /// <summary>
        /// 移除分享的路径
        /// </summary>
        public static void remove_share(string path)
        {
            if (File.Exists(file)) File.WriteAllLines(file, get_share().Where(l => l != path));
        }
    }
}
