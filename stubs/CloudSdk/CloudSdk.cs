// 替身：七牛云、阿里云 OSS、腾讯云 COS 的 SDK（包源中没有）。
// 每个入口类只有 Welterel.Lib.Cloud 调用的成员；对象保存为 WELTEREL_CLOUD_DIR（未设置时为临时目录）/平台/Bucket/Key 下的文件，
// 空的 AccessKey/SecretKey 被拒绝。
using System;
using System.IO;

namespace CloudSdk
{
    public abstract class ObjectStore
    {
        private readonly string platform;

        protected ObjectStore(string platform, string accessKey, string secretKey)
        {
            if (string.IsNullOrEmpty(accessKey) || string.IsNullOrEmpty(secretKey))
            {
                throw new UnauthorizedAccessException(platform + "：AccessKey 或 SecretKey 为空");
            }
            this.platform = platform;
        }

        private string ObjectPath(string bucket, string key)
        {
            if (string.IsNullOrEmpty(bucket) || string.IsNullOrEmpty(key))
            {
                throw new ArgumentException(platform + "：Bucket 和 Key 不能为空");
            }
            string root = Environment.GetEnvironmentVariable("WELTEREL_CLOUD_DIR") ?? Path.GetTempPath();
            return Path.Combine(root, platform, bucket, key);
        }

        protected void Put(string bucket, string key, string localFile)
        {
            string target = ObjectPath(bucket, key);
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(localFile, target, true);
        }

        protected void Remove(string bucket, string key)
        {
            File.Delete(ObjectPath(bucket, key));
        }
    }
}

namespace Qiniu
{
    public class QiniuClient : CloudSdk.ObjectStore
    {
        public QiniuClient(string accessKey, string secretKey) : base("qiniu", accessKey, secretKey) { }
        public void Upload(string bucket, string key, string localFile) => Put(bucket, key, localFile);
        public void Delete(string bucket, string key) => Remove(bucket, key);
    }
}

namespace Aliyun.OSS
{
    public class OssClient : CloudSdk.ObjectStore
    {
        public OssClient(string accessKeyId, string accessKeySecret) : base("aliyun", accessKeyId, accessKeySecret) { }
        public void PutObject(string bucket, string key, string localFile) => Put(bucket, key, localFile);
        public void DeleteObject(string bucket, string key) => Remove(bucket, key);
    }
}

namespace COSXML
{
    public class CosClient : CloudSdk.ObjectStore
    {
        public CosClient(string secretId, string secretKey) : base("tencent", secretId, secretKey) { }
        public void PutObject(string bucket, string key, string localFile) => Put(bucket, key, localFile);
        public void DeleteObject(string bucket, string key) => Remove(bucket, key);
    }
}
