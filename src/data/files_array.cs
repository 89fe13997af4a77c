using System.Collections.Generic;

namespace data
{
    /// <summary>
    /// 文件对象集合
    /// </summary>
    public class files_array
    {
        public List<file_item> list = new List<file_item>();
    }
}
