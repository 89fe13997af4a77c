using System;
using System.IO;
using Welterel.Lib;
using Xunit;

namespace Welterel.Tests
{
    public class CloudTests
    {
        [Fact]
        public void 各平台上传后删除()
        {
            string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Environment.SetEnvironmentVariable("WELTEREL_CLOUD_DIR", root);
            string path = Path.GetTempFileName();
            File.WriteAllText(path, "云储存");
            Data.server.CLOUD_BUCKET = "bucket";
            var platforms = new (string dir, Func<string, string, bool> up, Action<string> del)[]
            {
                ("qiniu", Cloud.upQiniu, Cloud.delQiniu),
                ("aliyun", Cloud.upAliyun, Cloud.delAliyun),
                ("tencent", Cloud.upTencent, Cloud.delTencent),
            };
            foreach (var p in platforms)
            {
                string stored = Path.Combine(root, p.dir, "bucket", "a.txt");
                Data.server.CLOUD_AK = Data.server.CLOUD_SK = "";
                Assert.False(p.up(path, "a.txt"));
                Assert.False(File.Exists(stored));
                Data.server.CLOUD_AK = "ak";
                Data.server.CLOUD_SK = "sk";
                Assert.True(p.up(path, "a.txt"));
                Assert.Equal("云储存", File.ReadAllText(stored));
                Data.server.CLOUD_SK = "";
                Assert.ThrowsAny<Exception>(() => p.del("a.txt"));
                Assert.True(File.Exists(stored));
                Data.server.CLOUD_SK = "sk";
                p.del("a.txt");
                Assert.False(File.Exists(stored));
            }
        }
    }
}
