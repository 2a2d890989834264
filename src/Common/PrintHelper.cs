/*
 * Lists the installed printers through winspool and builds ESC/POS tickets for an order, writing
 * them to whatever printer ESCPrint has open. The eight public methods each pick a ticket kind and
 * a column count (32 for 58 mm paper, 48 for 80 mm) and pass them to PrintTicket. PrintTicket
 * builds the whole ticket in a StringBuilder and sends it in one Write that ends with the cut
 * sequence. Widths are measured in GB18030 bytes, so a Chinese character takes two columns. The
 * caller opens the printer before printing and closes it afterwards.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using LL.Model;

namespace Common
{
    /// <summary>
    /// 打印机列表与 ESC/POS 小票: the tickets go to the printer that ESCPrint has open.
    /// </summary>
    public static class PrintHelper
    {
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct PRINTER_INFO_2
        {
            public string pServerName;
            public string pPrinterName;
            public string pShareName;
            public string pPortName;
            public string pDriverName;
            public string pComment;
            public string pLocation;
            public IntPtr pDevMode;
            public string pSepFile;
            public string pPrintProcessor;
            public string pDatatype;
            public string pParameters;
            public IntPtr pSecurityDescriptor;
            public uint Attributes;
            public uint Priority;
            public uint DefaultPriority;
            public uint StartTime;
            public uint UntilTime;
            public uint Status;
            public uint cJobs;
            public uint AveragePPM;
        }

        [DllImport("winspool.drv", EntryPoint = "EnumPrintersA", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
        static extern bool EnumPrinters(int flags, string name, int level, IntPtr pPrinterEnum, int cbBuf, out int pcbNeeded, out int pcReturned);

        const int PRINTER_ENUM_LOCAL = 2;
        const int PRINTER_ENUM_CONNECTIONS = 4;

        /// <summary>
        /// 本机已安装的打印机 (EnumPrinters, level 2).
        /// </summary>
        public static List<PRINTER_INFO_2> GetEnumPrinters2()
        {
            var list = new List<PRINTER_INFO_2>();
            var flags = PRINTER_ENUM_LOCAL | PRINTER_ENUM_CONNECTIONS;
            // The first call passes no buffer and only reports the size needed; its failure result
            // is expected, so it is ignored.
            EnumPrinters(flags, null, 2, IntPtr.Zero, 0, out int needed, out int returned);
            // A size of zero means there are no printers, and the empty list is returned.
            if (needed <= 0)
            {
                return list;
            }
            var buffer = Marshal.AllocHGlobal(needed);
            try
            {
                // The second call fills the buffer; if it fails, the list stays empty and the
                // buffer is still freed.
                if (EnumPrinters(flags, null, 2, buffer, needed, out needed, out returned))
                {
                    for (int i = 0; i < returned; i++)
                    {
                        // The structs lie one after another at the start of the buffer, so entry i
                        // is at offset i times the struct size. Each one is read before the
                        // finally block frees the buffer.
                        list.Add((PRINTER_INFO_2)Marshal.PtrToStructure(buffer + i * Marshal.SizeOf(typeof(PRINTER_INFO_2)), typeof(PRINTER_INFO_2)));
                    }
                }
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
            return list;
        }

        /// <summary>
        /// One encoding both encodes the text and measures it in Row, so the padding matches the
        /// bytes the printer receives.
        /// </summary>
        static readonly Encoding GB18030 = Encoding.GetEncoding("GB18030");

        // ESC/POS: 初始化, 居中, 左对齐, 倍宽倍高, 正常字号, 走纸后切纸
        internal const string Init = "\u001B@", Center = "\u001Ba\u0001", Left = "\u001Ba\u0000";
        internal const string Large = "\u001D!\u0011", Normal = "\u001D!\u0000", Cut = "\n\n\n\u001DVB\u0003";

        /// <summary>
        /// Maps each ticket kind to its printed title. PrintTicket is called only with these four
        /// keys.
        /// </summary>
        static readonly Dictionary<string, string> Titles = new Dictionary<string, string>
        {
            { "shop", "商家小票" }, { "customer", "客户联" }, { "delivery", "配送小票" }, { "kitchen", "厨房小票" },
        };

        /// <summary>
        /// 58 mm paper gets 32 columns and 80 mm paper gets 48.
        /// </summary>
        public static void ESCPrintFront58ToShop(Order order) { PrintTicket(order, "shop", 32); }
        public static void ESCPrintFront58ToCustomer(Order order) { PrintTicket(order, "customer", 32); }
        public static void ESCPrintFront58ToDelivery(Order order) { PrintTicket(order, "delivery", 32); }
        public static void ESCPrintFront58ToKitchen(Order order) { PrintTicket(order, "kitchen", 32); }
        public static void ESCPrintFront80ToShop(Order order) { PrintTicket(order, "shop", 48); }
        public static void ESCPrintFront80ToCustomer(Order order) { PrintTicket(order, "customer", 48); }
        public static void ESCPrintFront80ToDelivery(Order order) { PrintTicket(order, "delivery", 48); }
        public static void ESCPrintFront80ToKitchen(Order order) { PrintTicket(order, "kitchen", 48); }

        /// <summary>
        /// One ticket of that kind, laid out for that many columns (a Chinese character takes two).
        /// </summary>
        static void PrintTicket(Order order, string toType, int columns)
        {
            var text = new StringBuilder();
            var line = new string('-', columns) + "\n";
            // Init resets the printer before anything else. The day number and source print
            // centred and large, and then the size returns to normal.
            text.Append(Init + Center + Large + "#" + order.day_number + " " + order.order_from + "\n" + Normal);
            text.Append(Titles[toType] + "\n" + Left);
            text.Append("订单号:" + order.order_no + "\n");
            text.Append("下单时间:" + Time(order.create_time) + "\n");
            // Both an empty value and "0" mean the order has no appointment, and the line is left
            // out.
            if (!string.IsNullOrEmpty(order.appointment_time) && order.appointment_time != "0")
            {
                text.Append("预约时间:" + Time(order.appointment_time) + "\n");
            }
            text.Append(line);
            var customer = "姓名:" + order.name + "\n电话:" + order.mobile + "\n地址:" + order.address + "\n";
            // Shop and customer tickets show prices, fees and the customer block at the end.
            // Delivery shows the customer block at the top, and kitchen shows neither prices nor
            // amounts.
            var priced = toType == "shop" || toType == "customer";
            var kitchen = toType == "kitchen";
            if (toType == "delivery")
            {
                text.Append(customer + line);
            }
            // Kitchen items print in Large, so their rows get half the columns: 24 on 80 mm paper.
            text.Append(kitchen ? Large : "");
            foreach (var item in order.detail ?? new List<OrderDetail>())
            {
                // Example at 32 columns: "宫保鸡丁" is 8 bytes and "x1  18.00" is 9, so the row gets
                // 32 - 8 - 9 = 15 spaces between them.
                text.Append(Row(item.product_name, "x" + item.num + (priced ? "  " + item.price : ""), kitchen ? columns / 2 : columns));
            }
            text.Append(Normal + line);
            if (priced)
            {
                text.Append(Row("包装费", order.pack_amt, columns) + Row("配送费", order.sendout_amt, columns) + Row("订单金额", order.order_amt, columns));
            }
            // Every ticket except the kitchen one shows the amount paid.
            if (!kitchen)
            {
                text.Append(Row("实付", order.pay_amt, columns));
            }
            // The memo prints on every ticket and is enlarged on the kitchen one. Normal restores
            // the size before the cut.
            text.Append((kitchen ? Large : "") + "备注:" + order.memo + "\n" + Normal);
            if (priced)
            {
                text.Append(line + customer);
            }
            Write(text + Cut);
        }

        internal static void Write(string text)
        {
            ESCPrint.Write(GB18030.GetBytes(text));
        }

        /// <summary>
        /// left and right on one line of that many columns, or on two when they do not fit.
        /// </summary>
        static string Row(string left, string right, int columns)
        {
            var width = GB18030.GetByteCount(right ?? "");
            var space = columns - GB18030.GetByteCount(left ?? "") - width;
            // When the two parts don't fit, left stands alone on its line and right is padded to
            // end at the right edge. For example, a 9-byte right at 32 columns gets 23 spaces.
            // Math.Max stops the padding from going negative when right is wider than the line.
            return (space > 0 ? left + new string(' ', space) : left + "\n" + new string(' ', Math.Max(0, columns - width))) + right + "\n";
        }

        /// <summary>
        /// A time the page sends as Unix seconds, in local time.
        /// </summary>
        static string Time(string seconds)
        {
            // For example, "1513730122" is read as Unix seconds and printed in local time as
            // yyyy-MM-dd HH:mm. Text that is not a number comes back unchanged.
            return long.TryParse(seconds, out var value) ? DateTimeOffset.FromUnixTimeSeconds(value).LocalDateTime.ToString("yyyy-MM-dd HH:mm") : seconds;
        }
    }
}
