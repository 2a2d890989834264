/*
 * Hosts a browser page in a Formium window and registers named functions on GlobalObject that the
 * page's script can call. Those functions cover four jobs: alert audio played on background
 * threads, printer records read and written through BLL.PrintESCBLL with
 * Common.GlobalString.DBString, order receipts printed by PrintESC, and a startup entry in the
 * registry Run key. Audio threads are kept in three category lists, so a new alert or a stopAudio
 * call can abort the earlier ones in the same category. The UI handlers keep the process alive in
 * the tray: closing asks for confirmation, and declining minimizes the window and shows
 * notifyIcon1.
 */
using Chromium;
using Chromium.Remote;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using AxWMPLib;
using LL;
using LL.Model;
using Microsoft.Win32;
using Chromium.Remote.Event;
using NetDimension.NanUI;

namespace WMWebHelper
{
    public partial class Form1 : Formium
    {

        #region 变量
        /// <summary>
        /// Threads playing the "new" alert. After a PlayAudio call it holds only the thread just
        /// started. stopAudio("new") aborts and empties it.
        /// </summary>
        List<Thread> audioNewList = new List<Thread>();
        /// <summary>
        /// Threads for the "cancel" alert, handled the same way as audioNewList.
        /// </summary>
        List<Thread> audioCancelList = new List<Thread>();
        /// <summary>
        /// Threads for every other alert tag, including tags other than "new" and "cancel".
        /// stopAudio falls back to this list for any argument it does not match.
        /// </summary>
        List<Thread> audioUrgeList = new List<Thread>();
        #endregion



        /// <summary>
        /// Gives Formium its start address and a flag, then builds the designer controls and wires
        /// every script-callable function before the constructor returns.
        /// </summary>
        public Form1() : base("http://manager.example",false)
        {
            // Must run before any handler below can fire, because those handlers use notifyIcon1
            // and axWindowsMediaPlayer1, which are created here.
            this.InitializeComponent();

            LoadHandler.OnLoadStart += LoadHandler_OnLoadStart;

            #region 调用window方法
            this.GlobalObject.AddFunction("say3times").Execute += (_, args) =>
            {
                this.RequireUIThread(() =>
                {
                    var t = new Thread(new ThreadStart(() =>
                    {
                        while (true)
                        {
                            Thread.CurrentThread.Abort();
                        }
                    }));
                    t.Start();
                });
            };

            this.GlobalObject.AddFunction("sayloop").Execute += (_, args) =>
            {
                this.RequireUIThread(() =>
                {
                    var t = new Thread(new ThreadStart(() =>
                    {
                        while (true)
                        {

                            Thread.Sleep(5000);
                        }
                    }));
                    t.IsBackground = true;
                    t.Start();
                });
            };



            // Moves to the UI thread and runs the fixed test print in PrintOrder. Nothing is
            // returned to the page.
            this.GlobalObject.AddFunction("print").Execute += (_, args) =>
            {
                this.RequireUIThread(() =>
                {
                    PrintOrder();
                });
            };



            // 自定义函数

            this.GlobalObject.AddFunction("playAudio").Execute += playAudio_function;

            // Gives the page the same fixed client name on every call, whatever the arguments.
            this.GlobalObject.AddFunction("getClientName").Execute += (sender, e) =>
            {
                e.SetReturnValue("wm_manager_system");
            };

            this.GlobalObject.AddFunction("stopAudio").Execute += (sender, e) =>
            {
                // Takes the first string argument. If there is none, pms is null, which matches
                // neither "new" nor "cancel", so the urge list is stopped.
                var pms = e.Arguments.FirstOrDefault(p => p.IsString)?.StringValue;
                if (pms == "new")
                {
                    foreach (var item in audioNewList)
                    {
                        item.Abort();
                    }
                    // Clearing after the aborts means a later PlayAudio or stopAudio call does not
                    // touch these finished threads again.
                    audioNewList.Clear();
                }
                else if (pms == "cancel")
                {
                    foreach (var item in audioCancelList)
                    {
                        item.Abort();
                    }
                    audioCancelList.Clear();
                }
                else
                {
                    foreach (var item in audioUrgeList)
                    {
                        item.Abort();
                    }
                    audioUrgeList.Clear();
                }

            };


            // 测试打印
            this.GlobalObject.AddFunction("pirntTest").Execute += (sender, e) =>
            {
                // Passes the first string argument to ESCPrintTest and hands its string result
                // back to the page unchanged.
                var value = e.Arguments.FirstOrDefault(p => p.IsString)?.StringValue;
                var returnStr = LL.Common.PrintHelper.ESCPrintTest(value);
                e.SetReturnValue(returnStr);
            };


            //获取打印配置
            this.GlobalObject.AddFunction("GetPrintSets").Execute += (sender, e) =>
            {

                // The one string argument is the printer id. It is used both to read the printer's
                // width and to list its per-receipt settings.
                var value = e.Arguments.FirstOrDefault(p => p.IsString)?.StringValue;
                var printer = BLL.PrintESCBLL.Instance.GetConfig(Common.GlobalString.DBString, value);

                StringBuilder strbuilder = new StringBuilder();
                // Builds the outer object with a literal {0} placeholder for the array. A printer
                // with width 58 and two setting rows gives {"width":"58","data":[{...},{...}]}.
                // With no printer record the width is the empty string.
                strbuilder.Append("{");
                if (printer != null)
                {
                    strbuilder.Append(string.Format("\"width\":\"{0}\",", printer.width));
                }
                else
                {
                    strbuilder.Append(string.Format("\"width\":\"{0}\",", ""));
                }

                strbuilder.Append("\"data\":{0}");
                strbuilder.Append("}");

                var list = BLL.PrintESCBLL.Instance.GetPrinterToSetList(Common.GlobalString.DBString, value);
                var jsonbuilder = new StringBuilder("[");
                // Writes one object per setting row, adding a comma after every object except the
                // last. An empty list leaves "[]".
                for (int i = 0; i < list.Count; i++)
                {
                    jsonbuilder.Append("{");
                    var printerToSet = list[i];
                    jsonbuilder.Append(string.Format("\"id\":\"{0}\",", printerToSet.id));
                    jsonbuilder.Append(string.Format("\"printerID\":\"{0}\",", printerToSet.printerID));
                    jsonbuilder.Append(string.Format("\"ToType\":\"{0}\",", printerToSet.ToType));
                    jsonbuilder.Append(string.Format("\"Times\":\"{0}\"", printerToSet.Times));
                    if (i == (list.Count - 1))
                    {
                        jsonbuilder.Append("}");
                    }
                    else
                    {
                        jsonbuilder.Append("},");
                    }
                }
                jsonbuilder.Append("]");
                var jsonstr = strbuilder.ToString();
                // Uses Replace instead of string.Format because the outer text holds literal
                // braces, which Format would read as malformed format items.
                jsonstr = jsonstr.Replace("{0}", jsonbuilder.ToString());
                e.SetReturnValue(jsonstr);
            };


            this.GlobalObject.AddFunction("SavePrintSets").Execute += (sender, e) =>
            {
                var arg = e.Arguments;
            };


            //获取打印机列表
            this.GlobalObject.AddFunction("GetPrintnew").Execute += (sender, e) =>
            {
                //先根据当前打印机进行更新，如果有缺失的，需要进行插入
                List<string> allprintnamelist = new List<string>();
                // Syncs the database with the printers installed on this machine. Each installed
                // name not yet stored is inserted with its port in Property and IsUsed "0", so new
                // printers start switched off.
                var printerinfolist = Common.PrintHelper.GetEnumPrinters2();
                foreach (var item in printerinfolist)
                {
                    allprintnamelist.Add(item.pPrinterName);
                    // Checks by printer name, so an installed printer is inserted only once across
                    // calls.
                    if (!BLL.PrintESCBLL.Instance.CheckPrintIsExists(Common.GlobalString.DBString, item.pPrinterName))
                    {
                        t_service_PrintMT mt = new t_service_PrintMT();
                        mt.PrintName = item.pPrinterName;
                        mt.Property = item.pPortName;
                        mt.IsUsed = "0";
                        BLL.PrintESCBLL.Instance.InsertTemplate(Common.GlobalString.DBString, mt);
                    }
                }
                //从数组中索引出正确的打印机列表
                var list = BLL.PrintESCBLL.Instance.GetPrintList(Common.GlobalString.DBString);
                // Lists only stored printers whose name is in the installed list. A printer that
                // is no longer installed is left out of the reply, but its database row stays.
                var strbuilder = new StringBuilder("[");
                for (int i = 0; i < list.Count; i++)
                {
                    var printer = list[i];
                    if (allprintnamelist.Contains(printer.PrintName))
                    {
                        // The builder length is greater than 1 once any object follows "[", so a
                        // comma goes before every object except the first.
                        if (strbuilder.Length > 1)
                        {
                            strbuilder.Append(",");
                        }
                        strbuilder.Append("{");
                        strbuilder.Append(string.Format("\"printerId\":\"{0}\",", printer.id));
                        strbuilder.Append(string.Format("\"printerName\":\"{0}\",", printer.PrintName));
                        strbuilder.Append(string.Format("\"printerType\":\"端口:{0}\",", printer.Property));
                        // Only IsUsed "1" is sent as "checked". Any other stored value is sent as
                        // an empty string.
                        if (printer.IsUsed == "1")
                        {
                            strbuilder.Append("\"isOpen\":\"checked\"");
                        }
                        else
                        {
                            strbuilder.Append("\"isOpen\":\"\"");
                        }

                        strbuilder.Append("}");
                    }
                }
                strbuilder.Append("]");
                var jsonstr = strbuilder.ToString();
                e.SetReturnValue(jsonstr);
            };



            //执行开关
            this.GlobalObject.AddFunction("UpdateIsUsed").Execute += (sender, e) =>
            {
                // Expects "printerId&flag". For example "3&true" stores "1" for printer 3, and
                // "3&False" is lowercased to "false" and stores "0". Any flag other than "true"
                // stores "0".
                var value = e.Arguments.FirstOrDefault(p => p.IsString)?.StringValue;
                var tempStr = value.Split(new char[] { '&' });
                if (tempStr.Length == 2)
                {
                    var printid = tempStr[0];
                    var isUsed = "";
                    if (tempStr[1].ToLower() == "true")
                    {
                        isUsed = "1";
                    }
                    else
                    {
                        isUsed = "0";
                    }

                    var isresult = BLL.PrintESCBLL.Instance.UpdateIsUsed(Common.GlobalString.DBString, printid, isUsed);
                    // Reports true only when the update reports exactly one affected row. Zero
                    // rows or several rows both give false.
                    if (isresult == 1)
                    {
                        e.SetReturnValue(true);
                    }
                    else
                    {
                        e.SetReturnValue(false);
                    }
                }
                else
                {
                    // An argument that does not split into exactly two parts is rejected without
                    // touching the database.
                    e.SetReturnValue(false);
                }
            };


            //打印订单
            this.GlobalObject.AddFunction("PrintOrder").Execute += (sender, e) =>
            {
                // Deserializes the order JSON sent by the page and prints it on all enabled
                // printers. The bool from PrintESC is not passed back, so the page gets no return
                // value.
                var value = e.Arguments.FirstOrDefault(p => p.IsString)?.StringValue;
                var order = Common.JsonUtility.Instance.JsonToObject<Order>(value);
                PrintESC(order);
            };




            //设置开机自动启动
            this.GlobalObject.AddFunction("autoOpen").Execute += (sender, e) =>
            {
                //增加
                //删除
                var value = e.Arguments.FirstOrDefault(p => p.IsString)?.StringValue;
                try
                {
                    // "1" writes the executable path under the WMWebHelper name in the
                    // machine-wide Run key, creating the key if it is missing. Any other value,
                    // including null, removes that entry.
                    if (value == "1")
                    {
                        var baseDir = Application.ExecutablePath;
                        RegistryKey R_local = Microsoft.Win32.Registry.LocalMachine;
                        RegistryKey R_run = R_local.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run");
                        R_run.SetValue("WMWebHelper", baseDir);
                        R_run.Close();
                        R_local.Close();
                    }
                    else
                    {
                        RegistryKey R_local = Microsoft.Win32.Registry.LocalMachine;
                        RegistryKey R_run = R_local.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run");
                        // Passing false to DeleteValue means a missing entry does not throw, so
                        // turning startup off twice still reports "1".
                        R_run.DeleteValue("WMWebHelper", false);
                        R_run.Close();
                        R_local.Close();
                    }
                    // "1" means the registry change went through. Any exception, for example when
                    // the process cannot write to the machine-wide key, is reported as "-1".
                    e.SetReturnValue("1");
                }
                catch
                {
                    e.SetReturnValue("-1");
                }

            };


            //检查开机自动启动状态
            this.GlobalObject.AddFunction("checkOpen").Execute += (sender, e) =>
            {
                try
                {
                    RegistryKey R_local = Microsoft.Win32.Registry.LocalMachine;
                    RegistryKey R_run = R_local.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run");
                    // When the key or the entry is absent GetValue or the ToString call throws,
                    // and the catch reports "-1" as not enabled.
                    var runValue = R_run.GetValue("WMWebHelper");
                    R_run.Close();
                    var runValueText = runValue.ToString().ToLower();
                    // The entry counts as enabled unless its stored text, in lower case, is
                    // exactly "false". A normal executable path therefore reports "1".
                    if (runValueText != "false")
                    {
                        e.SetReturnValue("1");
                    }
                    else
                    {
                        e.SetReturnValue("-1");
                    }
                }
                catch
                {
                    e.SetReturnValue("-1");
                }
            };


            //保存打印配置
            //{"model":"menu","status":1,"msg":"success","data":{"printid":1,"width":"58|80","printList":[{"id":1,"printerID":"1","ToType":"shop|kitchen|customer|delivery","Times":"1"},{"id":2,"printerID":"1","ToType":"shop|kitchen|customer|delivery","Times":"1"}]}}
            this.GlobalObject.AddFunction("SavePrintSet").Execute += (sender, e) =>
            {
                // Expects "printerId&width&settingsJson", for example "1&58&[{...}]". Because the
                // split is on '&', a settings JSON that contains '&' makes more than three parts
                // and nothing is saved.
                var value = e.Arguments.FirstOrDefault(p => p.IsString)?.StringValue;
                var tempStr = value.Split(new char[] { '&' });
                if (tempStr.Length == 3)
                {
                    var printid = tempStr[0];
                    var width = tempStr[1];
                    var printsetjson = tempStr[2];
                    //先要修改打印机的打印宽度
                    var jsonlist = Common.JsonUtility.Instance.JsonToObject<List<t_service_PrinterToSet>>(printsetjson);
                    // The width is written first. The setting rows are inserted only when that
                    // update affected at least one row, and true is returned only when both steps
                    // report a positive count.
                    var updateresult = BLL.PrintESCBLL.Instance.UpdateWidth(Common.GlobalString.DBString, printid, width);
                    if (updateresult > 0)
                    {
                        //然后插入一些子表
                        var isresult = BLL.PrintESCBLL.Instance.InsertPrinterToSet(Common.GlobalString.DBString, printid, jsonlist);
                        if (isresult > 0)
                        {
                            e.SetReturnValue(true);
                        }
                        else
                        {
                            e.SetReturnValue(false);
                        }
                    }
                    else
                    {
                        e.SetReturnValue(false);
                    }
                }
            };
            #endregion
        }

        private void LoadHandler_OnLoadStart(object sender, Chromium.Event.CfxOnLoadStartEventArgs e)
        {

        }


        #region UI

        /// <summary>
        /// Tray menu "show": restores the window to normal size with its taskbar button and hides
        /// the tray icon again.
        /// </summary>
        private void 显示ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.WindowState = FormWindowState.Normal;

            this.ShowInTaskbar = true;

            notifyIcon1.Visible = false;
        }

        /// <summary>
        /// Tray menu "exit": asks for confirmation and shuts down only on OK. Cancel leaves the
        /// window and tray icon as they are.
        /// </summary>
        private void 退出ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (System.Windows.Forms.MessageBox.Show("是否确认退出程序？", "退出", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
            {
                base.Dispose();
                this.Close();
                Application.Exit();
            }
        }

        /// <summary>
        /// Every close request goes through the same confirmation. Declining cancels the close and
        /// minimizes the window with the tray icon shown, so the page and its alerts keep running.
        /// </summary>
        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (System.Windows.Forms.MessageBox.Show("是否确认退出程序？", "退出", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
            {
                base.Dispose();
                this.Close();
                Application.Exit();
            }
            else
            {
                e.Cancel = true;
                this.WindowState = FormWindowState.Minimized;
                notifyIcon1.Visible = true;
            }
        }

        /// <summary>
        /// Acts only when the window is minimized. A double-click while the window is shown does
        /// nothing.
        /// </summary>
        private void notifyIcon1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (this.WindowState == FormWindowState.Minimized)
            {
                this.WindowState = FormWindowState.Normal;
                this.Activate();
                this.ShowInTaskbar = true;
                notifyIcon1.Visible = false;
            }
        }

        /// <summary>
        /// Shows the tray icon whenever the window is minimized, by any route, and keeps the
        /// taskbar button. The restore handlers hide the icon again.
        /// </summary>
        private void Form1_SizeChanged(object sender, EventArgs e)
        {
            if (this.WindowState == FormWindowState.Minimized)
            {
                this.ShowInTaskbar = true;
                notifyIcon1.Visible = true;
            }
        }
        #endregion

        #region 播报内容
        /// <summary>
        /// Entry point for the page's playAudio call. It passes the first string argument, or null,
        /// to PlayAudio.
        /// </summary>
        private void playAudio_function(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            var value = e.Arguments.FirstOrDefault(p => p.IsString)?.StringValue;
            PlayAudio(value);
        }


        /// <summary>
        /// Expects "url|times|tag", for example "alert.mp3|3|new". Any other number of parts is
        /// ignored. The tag picks the list: "new", "cancel", or the urge list for anything else.
        /// </summary>
        private void PlayAudio(string url)
        {
            var tempStr = url.Split(new char[] { '|' });
            if (tempStr.Length == 3)
            {
                // The thread is background so a looping alert cannot keep the process alive after
                // exit. It is started before the older threads in its list are aborted, so only
                // threads from earlier calls are stopped.
                var thread = new Thread(PlayAudioNew);
                thread.IsBackground = true;
                // Passes the whole unsplit string. PlayAudioNew splits it again to get the url and
                // the repeat count.
                thread.Start(url);
                if (tempStr[2] == "new")
                {
                    foreach (var item in audioNewList)
                    {
                        item.Abort();
                    }
                    audioNewList.Clear();
                    audioNewList.Add(thread);
                }
                else if (tempStr[2] == "cancel")
                {
                    foreach (var item in audioCancelList)
                    {
                        item.Abort();
                    }
                    audioCancelList.Clear();
                    audioCancelList.Add(thread);
                }
                else
                {
                    foreach (var item in audioUrgeList)
                    {
                        item.Abort();
                    }
                    audioUrgeList.Clear();
                    audioUrgeList.Add(thread);
                }
            }
        }

        /// <summary>
        /// Plays an alert by assigning the url to the shared media player control. A count of 0
        /// repeats every 8 seconds until the thread is aborted. A positive count repeats that many
        /// times, and a negative count plays nothing.
        /// </summary>
        private void PlayAudioNew(object param)
        {
            var tempStr = param.ToString().Split(new char[] { '|' });
            if (tempStr.Length == 3)
            {
                // int.Parse throws on a count that is not numeric. This happens on the worker
                // thread, outside the try blocks below.
                var times = int.Parse(tempStr[1]);
                if (times >= 0)
                {
                    if (times == 0)
                    {
                        while (true)
                        {
                            try
                            {
                                // Errors from the assignment are swallowed, so one failed play
                                // does not end the repeat loop.
                                axWindowsMediaPlayer1.URL = tempStr[0];
                            }
                            catch
                            {

                            }
                            Thread.Sleep(8000);
                        }
                    }
                    else
                    {
                        // Count 3 assigns the url at 0, 8 and 16 seconds. Because the sleep also
                        // follows the last play, the thread ends at about 24 seconds.
                        for (int i = 0; i < times; i++)
                        {
                            try
                            {
                                axWindowsMediaPlayer1.URL = tempStr[0];
                            }
                            catch
                            {

                            }
                            Thread.Sleep(8000);
                        }
                    }
                }
            }
        }

        #endregion

        #region 小票打印 

        /// <summary>
        /// 调用POS打印机打印小票
        /// </summary>
        /// <param name="order"></param>
        /// <returns></returns>
        internal static bool PrintESC(Order order)
        {
            // Looks up the printers marked as used and opens each by name. For each one, it prints
            // every stored receipt type the stored number of times. Width "58" uses the 58 mm
            // layouts and any other non-empty width uses the 80 mm layouts. A printer with an
            // empty width is opened and closed without printing.
            bool isSuccess = false;
            //进行POS打印 支持双USB打印
            var printlist = BLL.PrintESCBLL.Instance.GetUsedPrintList(Common.GlobalString.DBString);
            foreach (var item in printlist)
            {
                string width = item.width;
                // A printer that fails to open is skipped. If no printer opens, or none is marked
                // as used, the method returns false.
                if (Common.ESCPrint.Open(item.PrintName))
                {
                    if (!string.IsNullOrEmpty(width))
                    {
                        try
                        {
                            var printerToSetList = BLL.PrintESCBLL.Instance.GetPrinterToSetList(Common.GlobalString.DBString, item.id);
                            foreach (var item2 in printerToSetList)
                            {
                                // Times "2" prints that receipt twice and "0" prints none. A value
                                // that is not numeric throws into the catch below.
                                int times = int.Parse(item2.Times);
                                // The four type checks are independent. A row whose ToType matches
                                // none of "shop", "customer", "delivery" or "kitchen" prints
                                // nothing.
                                if (item2.ToType == "shop")//小票类型：商家小票
                                {
                                    if (width == "58")
                                    {
                                        for (int i = 0; i < times; i++)
                                        {
                                            Common.PrintHelper.ESCPrintFront58ToShop(order);//小票类型：商家小票;纸张宽度:58mm热敏打印纸
                                        }

                                    }
                                    else
                                    {
                                        for (int i = 0; i < times; i++)
                                        {
                                            Common.PrintHelper.ESCPrintFront80ToShop(order);//小票类型：商家小票;纸张宽度:80mm热敏打印纸
                                        }
                                    }
                                }
                                if (item2.ToType == "customer")//小票类型：客户联
                                {
                                    if (width == "58")
                                    {
                                        for (int i = 0; i < times; i++)
                                        {
                                            Common.PrintHelper.ESCPrintFront58ToCustomer(order);//小票类型：客户联;纸张宽度:58mm热敏打印纸
                                        }

                                    }
                                    else
                                    {
                                        for (int i = 0; i < times; i++)
                                        {
                                            Common.PrintHelper.ESCPrintFront80ToCustomer(order);//小票类型：客户联;纸张宽度:80mm热敏打印纸
                                        }
                                    }
                                }
                                if (item2.ToType == "delivery")//小票类型：配送小票
                                {
                                    if (width == "58")
                                    {
                                        for (int i = 0; i < times; i++)
                                        {
                                            Common.PrintHelper.ESCPrintFront58ToDelivery(order);//小票类型：配送小票;纸张宽度:58mm热敏打印纸
                                        }

                                    }
                                    else
                                    {
                                        for (int i = 0; i < times; i++)
                                        {
                                            Common.PrintHelper.ESCPrintFront80ToDelivery(order);//小票类型：配送小票;纸张宽度:80mm热敏打印纸
                                        }
                                    }
                                }
                                if (item2.ToType == "kitchen")//小票类型：厨房小票
                                {
                                    if (width == "58")
                                    {
                                        for (int i = 0; i < times; i++)
                                        {
                                            Common.PrintHelper.ESCPrintFront58ToKitchen(order);//小票类型：厨房小票;纸张宽度:58mm热敏打印纸
                                        }
                                    }
                                    else
                                    {
                                        for (int i = 0; i < times; i++)
                                        {
                                            Common.PrintHelper.ESCPrintFront80ToKitchen(order);//小票类型：厨房小票;纸张宽度:80mm热敏打印纸
                                        }
                                    }
                                }
                            }
                            // Set once a printer has worked through all its setting rows, even
                            // when it has none. The method therefore returns true if at least one
                            // opened printer with a width got this far.
                            isSuccess = true;
                        }
                        catch
                        {
                            // The first exception closes this printer and returns false at once,
                            // so printers after this one in the list are not tried.
                            Common.ESCPrint.Close();
                            return false;
                        }
                    }
                    // Closes each printer before the loop opens the next one, including printers
                    // that were skipped for an empty width.
                    Common.ESCPrint.Close();
                }
            }
            return isSuccess;
        }


        /// <summary>
        /// 测试打印
        /// </summary>
        internal static void PrintOrder()
        {
            var orderString = "{\"code\":\"1\",\"takeout_num\":\"0\",\"data\":[{\"id\":30352,\"order_type\":3,\"order_from\":\"MT\",\"out_order_no\":\"7756363808\",\"order_no\":\"20171220083512409266\",\"shop_id\":76,\"mem_id\":\"\",\"third_day_number\":\"1\",\"day_number\":1,\"name\":\"张三(先生)\",\"mobile\":\"13800000000\",\"address\":\"test测试地址0413\",\"lon\":\"100.000000\",\"lat\":\"30.000000\",\"memo\":\"\",\"status\":-4,\"pay_status\":1,\"order_amt\":\"0.12\",\"sendout_amt\":\"0.00\",\"pack_amt\":\"0.00\",\"pay_type\":\"MeiTuan\",\"pay_amt\":\"0.12\",\"appointment_time\":0,\"create_time\":1513730122,\"order_score\":0,\"table_name\":\"\",\"people_number\":\"\",\"order_way\":\"MT\",\"cancel_type\":2,\"print_state\":\"0\",\"print_status\":{\"confirm_status\":1,\"confirm_time\":1513730415,\"refund_status\":\"0\",\"refund_time\":\"\"},\"order_nature\":0,\"table_number\":\"\",\"is_invoice\":0,\"invoice_title\":\"\",\"invoice_taypayer_id\":\"\",\"detail\":[{\"detail_id\":69558,\"bag_name\":\"0\",\"product_id\":0,\"specification_id\":\"\",\"product_name\":\"小食1\",\"specification\":\"\",\"natures_name\":\"\",\"price\":\"0.12\",\"vip_price\":\"0.12\",\"original_price\":\"0.12\",\"img\":\"\",\"num\":\"1.00\",\"remark\":\"\",\"discount\":\"100.00\",\"box_num\":1,\"box_price\":\"0\",\"product_type\":1,\"combos_json\":\"[]\",\"type_id\":\"\",\"type_name\":\"\",\"is_done\":0,\"done_time\":\"\"}],\"express\":[],\"third\":{\"from\":\"MT\",\"activities\":\"[{ }]\"}},{\"id\":30358,\"order_type\":3,\"order_from\":\"MT\",\"out_order_no\":\"7756397863\",\"order_no\":\"20171220084141250263\",\"shop_id\":76,\"mem_id\":\"\",\"third_day_number\":\"2\",\"day_number\":2,\"name\":\"张三(先生)\",\"mobile\":\"13800000000\",\"address\":\"test测试地址0413\",\"lon\":\"100.000000\",\"lat\":\"30.000000\",\"memo\":\"\",\"status\":-4,\"pay_status\":1,\"order_amt\":\"0.12\",\"sendout_amt\":\"0.00\",\"pack_amt\":\"0.00\",\"pay_type\":\"MeiTuan\",\"pay_amt\":\"0.12\",\"appointment_time\":1513972800,\"create_time\":1513730511,\"order_score\":0,\"table_name\":\"\",\"people_number\":\"\",\"order_way\":\"MT\",\"cancel_type\":2,\"print_state\":\"0\",\"print_status\":{\"confirm_status\":1,\"confirm_time\":1513731042,\"refund_status\":\"0\",\"refund_time\":\"\"},\"order_nature\":0,\"table_number\":\"\",\"is_invoice\":0,\"invoice_title\":\"\",\"invoice_taypayer_id\":\"\",\"detail\":[{\"detail_id\":69575,\"bag_name\":\"0\",\"product_id\":0,\"specification_id\":\"\",\"product_name\":\"小食1\",\"specification\":\"\",\"natures_name\":\"\",\"price\":\"0.12\",\"vip_price\":\"0.12\",\"original_price\":\"0.12\",\"img\":\"\",\"num\":\"1.00\",\"remark\":\"\",\"discount\":\"100.00\",\"box_num\":1,\"box_price\":\"0\",\"product_type\":1,\"combos_json\":\"[]\",\"type_id\":\"\",\"type_name\":\"\",\"is_done\":0,\"done_time\":\"\"}],\"express\":[],\"third\":{\"from\":\"MT\",\"activities\":\"[{ }]\"}},{\"id\":30376,\"order_type\":3,\"order_from\":\"MT\",\"out_order_no\":\"7757001896\",\"order_no\":\"20171220101140250093\",\"shop_id\":76,\"mem_id\":\"\",\"third_day_number\":\"3\",\"day_number\":3,\"name\":\"张三(先生)\",\"mobile\":\"13800000000\",\"address\":\"test测试地址0413\",\"lon\":\"100.000000\",\"lat\":\"30.000000\",\"memo\":\"\",\"status\":-4,\"pay_status\":1,\"order_amt\":\"0.12\",\"sendout_amt\":\"0.00\",\"pack_amt\":\"0.00\",\"pay_type\":\"MeiTuan\",\"pay_amt\":\"0.12\",\"appointment_time\":1513965600,\"create_time\":1513735909,\"order_score\":0,\"table_name\":\"\",\"people_number\":\"\",\"order_way\":\"MT\",\"cancel_type\":2,\"print_state\":\"0\",\"print_status\":{\"confirm_status\":\"0\",\"confirm_time\":\"\",\"refund_status\":\"0\",\"refund_time\":\"\"},\"order_nature\":0,\"table_number\":\"\",\"is_invoice\":0,\"invoice_title\":\"\",\"invoice_taypayer_id\":\"\",\"detail\":[{\"detail_id\":69610,\"bag_name\":\"0\",\"product_id\":0,\"specification_id\":\"\",\"product_name\":\"小食1\",\"specification\":\"\",\"natures_name\":\"\",\"price\":\"0.12\",\"vip_price\":\"0.12\",\"original_price\":\"0.12\",\"img\":\"\",\"num\":\"1.00\",\"remark\":\"\",\"discount\":\"100.00\",\"box_num\":1,\"box_price\":\"0\",\"product_type\":1,\"combos_json\":\"[]\",\"type_id\":\"\",\"type_name\":\"\",\"is_done\":0,\"done_time\":\"\"}],\"express\":[],\"third\":{\"from\":\"MT\",\"activities\":\"[{ }]\"}},{\"id\":30385,\"order_type\":3,\"order_from\":\"MT\",\"out_order_no\":\"7758087971\",\"order_no\":\"20171220110043437119\",\"shop_id\":76,\"mem_id\":\"\",\"third_day_number\":\"4\",\"day_number\":4,\"name\":\"张三(先生)\",\"mobile\":\"13800000000\",\"address\":\"test测试地址0413\",\"lon\":\"100.000000\",\"lat\":\"30.000000\",\"memo\":\"\",\"status\":2,\"pay_status\":1,\"order_amt\":\"0.12\",\"sendout_amt\":\"0.00\",\"pack_amt\":\"0.00\",\"pay_type\":\"MeiTuan\",\"pay_amt\":\"0.12\",\"appointment_time\":0,\"create_time\":1513738853,\"order_score\":0,\"table_name\":\"\",\"people_number\":\"\",\"order_way\":\"MT\",\"cancel_type\":\"\",\"print_state\":\"0\",\"print_status\":{\"confirm_status\":1,\"confirm_time\":1513738848,\"refund_status\":\"0\",\"refund_time\":\"\"},\"order_nature\":0,\"table_number\":\"\",\"is_invoice\":0,\"invoice_title\":\"\",\"invoice_taypayer_id\":\"\",\"detail\":[{\"detail_id\":69630,\"bag_name\":\"0\",\"product_id\":0,\"specification_id\":\"\",\"product_name\":\"小食1\",\"specification\":\"\",\"natures_name\":\"\",\"price\":\"0.12\",\"vip_price\":\"0.12\",\"original_price\":\"0.12\",\"img\":\"\",\"num\":\"1.00\",\"remark\":\"\",\"discount\":\"100.00\",\"box_num\":1,\"box_price\":\"0\",\"product_type\":1,\"combos_json\":\"[]\",\"type_id\":\"\",\"type_name\":\"\",\"is_done\":0,\"done_time\":\"\"}],\"express\":[],\"third\":{\"from\":\"MT\",\"activities\":\"[{ }]\"}}]}";
            // The embedded sample holds a list of orders. Only the first entry of its data list is
            // printed.
            var order = Common.JsonUtility.Instance.JsonToObject<t_service_Order>(orderString).data[0];

            // Opens one printer by a fixed name and prints all four 80 mm receipt types once each.
            // If that printer cannot be opened, nothing is printed and nothing is reported.
            if (Common.ESCPrint.Open("XP-80C"))
            {
                Common.PrintHelper.ESCPrintFront80ToShop(order);//小票类型：商家小票;纸张宽度:80mm热敏打印纸
                Common.PrintHelper.ESCPrintFront80ToCustomer(order);//小票类型：客户联;纸张宽度:80mm热敏打印纸
                Common.PrintHelper.ESCPrintFront80ToKitchen(order);//小票类型：厨房小票;纸张宽度:80mm热敏打印纸
                Common.PrintHelper.ESCPrintFront80ToDelivery(order);//小票类型：配送小票;纸张宽度:80mm热敏打印纸
                Common.ESCPrint.Close();
            }
        }

        /// <summary>
        /// Returns a fixed JSON array with the same fields that GetPrintnew builds: printerId,
        /// printerName, printerType and isOpen.
        /// </summary>
        internal static string PrintMode()
        {
            return "[{\"printerId\":\"1\",\"printerName\":\"Foxit Reader PDF Printer\",\"printerType\":\"端口: IP_192.168.105.211\",\"isOpen\":\"\"},{\"printerId\":\"2\",\"printerName\":\"Foxit Reader PDF Printer\",\"printerType\":\"端口: IP_192.168.105.211\",\"isOpen\":\"\"},{\"printerId\":\"3\",\"printerName\":\"Foxit Reader PDF Printer\",\"printerType\":\"端口: IP_192.168.105.211\",\"isOpen\":\"checked\"},{\"printerId\":\"4\",\"printerName\":\"Foxit Reader PDF Printer\",\"printerType\":\"端口: IP_192.168.105.211\",\"isOpen\":\"\"},{\"printerId\":\"5\",\"printerName\":\"Foxit Reader PDF Printer\",\"printerType\":\"端口: IP_192.168.105.211\",\"isOpen\":\"checked\"}]";
        }





        #endregion
    }

}
