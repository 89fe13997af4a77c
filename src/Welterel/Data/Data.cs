using Welterel.Menu;
using System.Collections.Generic;
using System.Windows.Controls;

namespace Welterel.Data
{
    class Data
    {


        //定义一个统一的存放子窗口对象的数组
        public static Dictionary<string, UserControl> window = new Dictionary<string, UserControl>();

        //全局变量判断是否为重新注册的用户
        public static bool isreg = false;
    }
}
