// 替身：frp 的客户端 frpc（穿透到节点，本机无法获得）。
// 读取 -c 指定的配置，打印它将要开启的代理，然后一直运行到被结束。
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace frpc
{
    class Program
    {
        static int Main(string[] args)
        {
            int i = Array.IndexOf(args, "-c");
            if (i < 0 || i + 1 >= args.Length || !File.Exists(args[i + 1]))
            {
                Console.Error.WriteLine("用法：frpc -c 配置文件");
                return 1;
            }
            var sections = new Dictionary<string, Dictionary<string, string>>();
            Dictionary<string, string> section = null;
            foreach (var raw in File.ReadAllLines(args[i + 1]))
            {
                string line = raw.Trim();
                if (line.StartsWith("["))
                {
                    sections[line.Trim('[', ']')] = section = new Dictionary<string, string>();
                }
                else if (section != null && line.Contains("="))
                {
                    section[line.Substring(0, line.IndexOf('=')).Trim()] = line.Substring(line.IndexOf('=') + 1).Trim();
                }
            }
            var common = sections.GetValueOrDefault("common") ?? new Dictionary<string, string>();
            Console.WriteLine("连接节点 " + common.GetValueOrDefault("server_addr") + ":" + common.GetValueOrDefault("server_port"));
            foreach (var proxy in sections)
            {
                if (proxy.Key == "common") continue;
                Console.WriteLine("代理 [" + proxy.Key + "] " + proxy.Value.GetValueOrDefault("type") + " 127.0.0.1:" + proxy.Value.GetValueOrDefault("local_port")
                    + " -> " + proxy.Value.GetValueOrDefault("subdomain") + "." + common.GetValueOrDefault("server_addr"));
            }
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
