using System.Collections.Generic;
using Welterel.Lib;
using Xunit;

namespace Welterel.Tests
{
    public class ToolTests
    {
        [Fact]
        public void 协议编码往返()
        {
            string key = Tool.GetKeyMd5Hash(Function.keys);
            string sent = Tool.DesEncrypt(Tool.Base64Encode("{\"code\":\"1\",\"msg\":\"成功\"}"), key);
            Assert.Equal("{\"code\":\"1\",\"msg\":\"成功\"}", Tool.Base64Decode(Tool.DesDecrypt(sent, key)));
            Assert.Equal(32, key.Length);
        }

        [Fact]
        public void 错误时返回空字符串()
        {
            string key = Tool.GetKeyMd5Hash(Function.keys);
            Assert.Equal("", Tool.DesDecrypt("error", key));
            Assert.Equal("", Tool.DesDecrypt(Tool.DesEncrypt("abc", "otherkey"), key));
            Assert.Equal("", Tool.Base64Decode("不是Base64"));
            Assert.Equal("", Tool.Post("http://127.0.0.1:1/user/login", new Dictionary<string, string>() { { "username", "a" } }));
            Assert.Equal("", Tool.Get("http://127.0.0.1:1/index/create_download"));
        }
    }
}
