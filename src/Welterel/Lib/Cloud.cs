using System;
using Aliyun.OSS;
using COSXML;
using Qiniu;
using static Welterel.Data;

namespace Welterel.Lib
{
    /// <summary>
    /// 云储存平台的上传与删除，使用当前配置的 AK/SK/Bucket；上传失败返回 false，删除失败抛出异常
    /// </summary>
    public class Cloud
    {
        public static bool upQiniu(string path, string key)
        {
            return run("七牛云上传", () => new QiniuClient(server.CLOUD_AK, server.CLOUD_SK).Upload(server.CLOUD_BUCKET, key, path));
        }

        public static bool upAliyun(string path, string key)
        {
            return run("阿里云上传", () => new OssClient(server.CLOUD_AK, server.CLOUD_SK).PutObject(server.CLOUD_BUCKET, key, path));
        }

        public static bool upTencent(string path, string key)
        {
            return run("腾讯云上传", () => new CosClient(server.CLOUD_AK, server.CLOUD_SK).PutObject(server.CLOUD_BUCKET, key, path));
        }

        public static void delQiniu(string key)
        {
            new QiniuClient(server.CLOUD_AK, server.CLOUD_SK).Delete(server.CLOUD_BUCKET, key);
        }

        public static void delAliyun(string key)
        {
            new OssClient(server.CLOUD_AK, server.CLOUD_SK).DeleteObject(server.CLOUD_BUCKET, key);
        }

        public static void delTencent(string key)
        {
            new CosClient(server.CLOUD_AK, server.CLOUD_SK).DeleteObject(server.CLOUD_BUCKET, key);
        }

        private static bool run(string name, Action action)
        {
            try
            {
                action();
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(name + "异常：" + ex.Message);
                return false;
            }
        }
    }
}
