using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;

namespace Welterel.Lib
{
    /// <summary>
    /// 常用工具：网络请求、加解密
    /// </summary>
    public class Tool
    {
        private static readonly HttpClient client = new HttpClient() { Timeout = TimeSpan.FromSeconds(15) };

        /// <summary>
        /// 表单POST，失败返回空字符串
        /// </summary>
        public static string Post(string url, Dictionary<string, string> values)
        {
            try
            {
                return client.PostAsync(url, new FormUrlEncodedContent(values)).Result.Content.ReadAsStringAsync().Result;
            }
            catch (Exception ex)
            {
                Console.WriteLine("请求异常：" + ex.Message);
                return "";
            }
        }

        /// <summary>
        /// GET请求，失败返回空字符串
        /// </summary>
        public static string Get(string url)
        {
            try
            {
                return client.GetStringAsync(url).Result;
            }
            catch (Exception ex)
            {
                Console.WriteLine("请求异常：" + ex.Message);
                return "";
            }
        }

        /// <summary>
        /// 32位小写MD5
        /// </summary>
        public static string GetKeyMd5Hash(string s)
        {
            return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(s))).ToLower();
        }

        private static DES CreateDes(string key)
        {
            DES des = DES.Create();
            des.Key = des.IV = Encoding.ASCII.GetBytes(key.Substring(0, 8));
            return des;
        }

        /// <summary>
        /// DES加密，返回Base64
        /// </summary>
        public static string DesEncrypt(string text, string key)
        {
            using (DES des = CreateDes(key))
            {
                byte[] data = Encoding.UTF8.GetBytes(text);
                return Convert.ToBase64String(des.CreateEncryptor().TransformFinalBlock(data, 0, data.Length));
            }
        }

        /// <summary>
        /// DES解密，无法解密返回空字符串
        /// </summary>
        public static string DesDecrypt(string text, string key)
        {
            try
            {
                using (DES des = CreateDes(key))
                {
                    byte[] data = Convert.FromBase64String(text);
                    return Encoding.UTF8.GetString(des.CreateDecryptor().TransformFinalBlock(data, 0, data.Length));
                }
            }
            catch (Exception)
            {
                return "";
            }
        }

        public static string Base64Encode(string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }

        /// <summary>
        /// Base64解码，错误返回空字符串
        /// </summary>
        public static string Base64Decode(string text)
        {
            try
            {
                return Encoding.UTF8.GetString(Convert.FromBase64String(text));
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// 当前时间戳（毫秒）
        /// </summary>
        public static string GetTimeStamp()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString();
        }

        /// <summary>
        /// 系统版本
        /// </summary>
        public static string get_OSVersion()
        {
            return Environment.OSVersion.VersionString;
        }
    }
}
