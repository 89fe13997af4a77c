using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Welterel.Lib;
using Xunit;

namespace Welterel.Tests
{
    public class ShareTests
    {
        [Fact]
        public async Task 穿透文件服务按MD5提供分享的文件()
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, "分享的内容");
            Data.User.sharefile.Add(path);
            frps.serve();
            using (var client = new HttpClient())
            {
                var found = await client.GetAsync("http://127.0.0.1:8089/?qs=" + Tool.GetKeyMd5Hash(path));
                Assert.Equal(HttpStatusCode.OK, found.StatusCode);
                Assert.Equal("分享的内容", await found.Content.ReadAsStringAsync());
                Assert.Equal("attachment", found.Content.Headers.ContentDisposition.DispositionType);
                var missing = await client.GetAsync("http://127.0.0.1:8089/?qs=" + Tool.GetKeyMd5Hash(path + ".other"));
                Assert.Equal(HttpStatusCode.NotFound, missing.StatusCode);
            }
        }

        [Fact]
        public void 分享路径在重新读取后保留与移除()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
            model.add_share(path);
            model.add_share(path);
            Assert.Single(model.get_share().FindAll(p => p == path));
            model.remove_share(path);
            Assert.DoesNotContain(path, model.get_share());
        }
    }
}
