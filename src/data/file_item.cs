using Newtonsoft.Json.Linq;
using System.Management;
namespace data
{
    /// <summary>
    /// 文件对象
    /// </summary>
    public class file_item
    {
        /// <summary>
        /// 文件名 带后缀
        /// </summary>
        public string filename;

        /// <summary>
        /// 文件大小，单位字节
        /// </summary>
        public string size;

        /// <summary>
        /// 扩展名带.如 .txt
        /// </summary>
        public string ext;


        /// <summary>
        /// 带磁盘信息的路径 如，D:\\medis\\files\\test.jpg
        /// </summary>
        public string fullpath;

        /// <summary>
        /// 更新日期
        /// </summary>
        public string update_time;

        /// <summary>
        /// 物理机编码 PCode
        /// </summary>
        public string pc_id;

        /// <summary>
        /// 加密资源ID srcid
        /// </summary>
        public string id = "";

        /// <summary>
        /// 构造方法
        /// </summary>
        public file_item()
        {
        }
    }
}
