// 替身：Welterel 客户端所连接的服务端（不可获得）。
// 数据都在内存中，每个回答都由请求的内容计算得出；协议见 README。
// 启动：dotnet run --project stubs/server [监听前缀，默认 http://127.0.0.1:8090/]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Welterel.Lib;

namespace server
{
    class Program
    {
        class share_item
        {
            public int id;
            public string userid, fullpath, pc_id;
        }

        class cloud_item
        {
            public int Id;
            public string userid, filename, path, from, size;
        }

        static string keys;
        static JToken hosts;
        static readonly object locker = new object();
        static readonly Dictionary<string, string> users = new Dictionary<string, string>();   // 用户名 -> userid
        static readonly Dictionary<string, string> tokens = new Dictionary<string, string>();  // token -> userid
        static readonly Dictionary<string, string> links = new Dictionary<string, string>();   // 短链码 -> 长链接
        static readonly List<share_item> shares = new List<share_item>();
        static readonly List<cloud_item> clouds = new List<cloud_item>();
        static int next_id = 1;

        static void Main(string[] args)
        {
            var settings = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "settings.json")));
            keys = settings["keys"].ToString();
            hosts = settings["hosts"];
            var listener = new HttpListener();
            listener.Prefixes.Add(args.Length > 0 ? args[0] : "http://127.0.0.1:8090/");
            listener.Start();
            Console.WriteLine("服务端替身已启动：" + string.Join(" ", listener.Prefixes));
            while (true)
            {
                var context = listener.GetContext();
                ThreadPool.QueueUserWorkItem(o => handle(context));
            }
        }

        static void handle(HttpListenerContext context)
        {
            var request = context.Request;
            var response = context.Response;
            string route = request.Url.AbsolutePath.Trim('/');
            Dictionary<string, string> form;
            if (request.HttpMethod == "POST")
            {
                using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                {
                    form = parse(reader.ReadToEnd(), WebUtility.UrlDecode);
                }
            }
            else
            {
                form = parse(request.Url.Query.TrimStart('?'), Uri.UnescapeDataString);
            }
            Console.WriteLine(request.HttpMethod + " " + route);
            string answer;
            lock (locker)
            {
                if (route.StartsWith("s/") && links.TryGetValue(route.Substring(2), out string url))
                {
                    response.Redirect(url);
                    response.Close();
                    return;
                }
                try
                {
                    answer = reply(route, form, request.Url.GetLeftPart(UriPartial.Authority) + "/");
                }
                catch (Exception ex)
                {
                    Console.WriteLine("请求异常：" + ex.Message);
                    answer = "error";
                }
            }
            if (answer == null)
            {
                response.StatusCode = 404;
                answer = "";
            }
            byte[] body = Encoding.UTF8.GetBytes(answer);
            response.ContentType = "text/plain; charset=utf-8";
            response.OutputStream.Write(body, 0, body.Length);
            response.Close();
        }

        static Dictionary<string, string> parse(string text, Func<string, string> decode)
        {
            var values = new Dictionary<string, string>();
            foreach (var pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int i = pair.IndexOf('=');
                values[decode(i < 0 ? pair : pair.Substring(0, i))] = i < 0 ? "" : decode(pair.Substring(i + 1));
            }
            return values;
        }

        /// <summary>
        /// 加密回答：DesEncrypt(Base64Encode(json), md5(keys))
        /// </summary>
        static string env(object value)
        {
            return Tool.DesEncrypt(Tool.Base64Encode(JsonConvert.SerializeObject(value)), Tool.GetKeyMd5Hash(keys));
        }

        /// <summary>
        /// 客户端传来的数字：两次Base64，再减去偏移
        /// </summary>
        static string number(string value, int offset)
        {
            return int.TryParse(Tool.Base64Decode(Tool.Base64Decode(value ?? "")), out int n) ? (n - offset).ToString() : "";
        }

        static string reply(string route, Dictionary<string, string> form, string host)
        {
            string get(string name) => form.TryGetValue(name, out string v) ? v : "";
            string user = tokens.TryGetValue(get("token"), out string id) ? id : null;
            switch (route)
            {
                case "user/login":
                    if (get("username") == "" || get("password") == "")
                    {
                        return env(new { code = "0", msg = "用户名和密码不能为空" });
                    }
                    if (!users.ContainsKey(get("username")))
                    {
                        users[get("username")] = (users.Count + 1).ToString();
                    }
                    string token = Guid.NewGuid().ToString("N");
                    tokens[token] = users[get("username")];
                    return env(new { code = "1", userid = tokens[token], token });
                case "index/getPort":
                    var info = JObject.Parse(Tool.DesDecrypt(get("info"), Tool.GetKeyMd5Hash(keys)));
                    return tokens.ContainsValue(info["uid"]?.ToString() ?? "") ? "ok" : "error";
                case "user/getshare":
                    return env(clouds.Where(c => c.userid == user).Select(c => new { c.Id, c.filename, c.path, c.from, c.size }));
                case "index/addCloud":
                    if (user == null) return "error";
                    var cloud = new cloud_item() { Id = next_id++, userid = user, filename = get("filename"), path = get("path"), from = get("from"), size = get("size") };
                    clouds.Add(cloud);
                    return env(new { cloud.Id });
                case "index/delCloud":
                    string filename = get("f").Split('/').Last();
                    return clouds.RemoveAll(c => c.userid == get("u") && c.filename == filename) > 0 ? "ok" : "error";
                case "index/createlink":
                    if (user == null) return env(new { code = "0", msg = "登录已失效，请重新登录" });
                    string url = WebUtility.UrlDecode(get("url"));
                    string code = Tool.GetKeyMd5Hash(url).Substring(0, 8);
                    links[code] = url;
                    return env(new { code = "1", url = host + "s/" + code });
                case "index/addshare":
                    if (user == null) return "error";
                    var answer = new List<object>();
                    foreach (var file in JArray.Parse(get("files")))
                    {
                        string fullpath = file["fullpath"].ToString();
                        var item = shares.Find(s => s.userid == user && s.fullpath == fullpath);
                        if (item == null)
                        {
                            item = new share_item() { id = next_id++, userid = user, fullpath = fullpath };
                            shares.Add(item);
                        }
                        item.pc_id = file["pc_id"].ToString();
                        answer.Add(new { item.id, item.fullpath });
                    }
                    return env(answer);
                case "index/create_download":
                    string qs = number(get("qs"), 1024), u = number(get("u"), 1024);
                    var found = shares.Find(s => s.id.ToString() == qs && s.userid == u);
                    return env(new { url = found?.pc_id ?? "", md5 = found == null ? "" : Tool.GetKeyMd5Hash(found.fullpath) });
                case "index/removeshare":
                    string owner = number(get("u"), 2000);
                    return shares.RemoveAll(s => s.userid == owner && s.id.ToString() == get("fid")) > 0 ? "ok" : "error";
                case "index/gethost":
                    return env(hosts);
            }
            return null;
        }
    }
}
