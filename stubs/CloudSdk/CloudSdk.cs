// Stand-in for the Qiniu, Aliyun OSS and Tencent COS SDKs, which are not served here.
// Each entry class keeps only the members Welterel.Lib.Cloud calls; objects are files under
// WELTEREL_CLOUD_DIR (else the temp folder) / platform / bucket / key, and empty credentials are refused.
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
                throw new UnauthorizedAccessException(platform + ": AccessKey or SecretKey is empty");
            }
            this.platform = platform;
        }

        private string ObjectPath(string bucket, string key)
        {
            if (string.IsNullOrEmpty(bucket) || string.IsNullOrEmpty(key))
            {
                throw new ArgumentException(platform + ": bucket and key are required");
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
