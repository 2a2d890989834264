using System;
using ESCPrint = Common.ESCPrint;
using Tickets = Common.PrintHelper;

namespace LL.Common
{
    public static class PrintHelper
    {
        /// <summary>
        /// 测试打印: a short test ticket on the printer of that name; "1" when printed, "-1" when
        /// the printer could not be opened.
        /// </summary>
        public static string ESCPrintTest(string printerName)
        {
            if (!ESCPrint.Open(printerName))
            {
                return "-1";
            }
            Tickets.Write(Tickets.Init + Tickets.Center + "打印测试\n" + printerName + "\n" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + Tickets.Cut);
            ESCPrint.Close();
            return "1";
        }
    }
}
