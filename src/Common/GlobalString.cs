using System;
using System.IO;

namespace Common
{
    public static class GlobalString
    {
        /// <summary>
        /// 本地数据库 (the local SQLite database), a file beside the exe.
        /// </summary>
        public static string DBString = "Data Source=" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WMWebHelper.db");
    }
}
