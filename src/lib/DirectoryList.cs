using System.Collections;
using System.IO;

namespace lib
{
    class DirectoryList
    {
        private static ArrayList directorysList = new ArrayList();

        public static ArrayList DirectorysList
        {
            get { return directorysList; }
            set { directorysList = value; }
        }

        private static ArrayList fileList = new ArrayList();
        public static ArrayList FileList
        {
            get { return fileList; }
            set { fileList = value; }
        }

        /// <summary>
        /// 获取文件目录列表
        /// </summary>
        /// <param name="sourcePath"></param>
        public static void GetDirectory(string sourcePath)
        {
            if (Directory.Exists(sourcePath))
            {
                string[] fileList = Directory.GetFileSystemEntries(sourcePath);
                for (int i = 0; i < fileList.Length; i++)
                {
                    if (File.Exists(fileList[i]))
                    {
                        FileList.Add(fileList[i]);
                    }
                    else
                    {
                        if (Directory.GetDirectories(fileList[i]).Length == 0)
                        {
                            DirectorysList.Add(fileList[i]);

                        }
                    }
                    GetDirectory(fileList[i]);
                }
            }
        }
    }
}
