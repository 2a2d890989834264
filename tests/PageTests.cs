/*
 * Checks the page functions that Form1 exposes by calling them through App as the page would, then
 * inspecting the returned strings, the form's private fields and the files left in the printer
 * folder. xUnit's class fixture shares one App, and so one form, database and printer folder,
 * across every test. Each test therefore installs printers under its own names, and the print
 * tests switch their printers off again at the end. A printer counts as installed when its folder
 * exists under App.Printers, and each document printed to it appears as a file in that folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using AxWMPLib;
using Xunit;

namespace WMWebHelper.Tests
{
    public class PageTests : IClassFixture<App>
    {
        readonly App app;

        public PageTests(App app) { this.app = app; }

        /// <summary>
        /// Reads a private instance field of the form by name through reflection; an unknown name
        /// makes GetField return null, and the call then throws.
        /// </summary>
        T Field<T>(string name) => (T)typeof(Form1).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(app.Form);

        /// <summary>Installs a printer and stores it through GetPrintnew; returns its printerId.</summary>
        string Install(string name)
        {
            // Creating the folder installs the printer, and GetPrintnew then stores it and lists
            // it with its id.
            Directory.CreateDirectory(Path.Combine(app.Printers, name));
            var list = app.Call("GetPrintnew");
            // The id is taken from the JSON text by pattern; the name goes into the pattern
            // unescaped, so it must hold no regex characters.
            var id = Regex.Match(list, "\"printerId\":\"(\\d+)\",\"printerName\":\"" + name + "\"").Groups[1].Value;
            // The list is passed as the failure message, so a failure shows what GetPrintnew
            // returned.
            Assert.True(id != "", list);
            return id;
        }

        static readonly Encoding GB18030 = Encoding.GetEncoding("GB18030");

        /// <summary>
        /// Files are sorted by name and decoded as GB18030, the encoding the tickets are written
        /// in.
        /// </summary>
        string[] Documents(string printer) =>
            Directory.GetFiles(Path.Combine(app.Printers, printer)).OrderBy(f => f).Select(f => GB18030.GetString(File.ReadAllBytes(f))).ToArray();

        /// <summary>
        /// Counts non-overlapping matches from the length removed; for "ab ab" and "ab" this is (5
        /// - 1) / 2 = 2.
        /// </summary>
        static int Count(string text, string part) => (text.Length - text.Replace(part, "").Length) / part.Length;

        [Fact]
        public void GetClientName()
        {
            Assert.Equal("wm_manager_system", app.Call("getClientName"));
        }

        [Fact]
        public void PlayAudioThenStopAudio()
        {
            var player = app.Form.Controls.OfType<AxWindowsMediaPlayer>().Single();
            // The argument is url|flag|kind. Flag 0 plays the sound, and the call returns "".
            Assert.Equal("", app.Call("playAudio new.mp3|0|new"));
            Assert.True(SpinWait.SpinUntil(() => player.URL == "new.mp3", 5000));
            app.Call("playAudio cancel.mp3|0|cancel");
            Assert.True(SpinWait.SpinUntil(() => player.URL == "cancel.mp3", 5000));
            // Each kind of alert keeps its playing thread in its own list, and each list holds
            // exactly one thread here.
            var newThread = Field<List<Thread>>("audioNewList").Single();
            var cancelThread = Field<List<Thread>>("audioCancelList").Single();
            Assert.True(newThread.IsBackground, "a looping alert must not keep the program alive after 退出");

            // Stopping one kind ends only that kind's thread, and the other keeps playing.
            app.Call("stopAudio new");
            Assert.True(newThread.Join(5000));
            Assert.True(cancelThread.IsAlive);
            app.Call("stopAudio cancel");
            Assert.True(cancelThread.Join(5000));

            // With flag 1 nothing plays. The short sleep leaves time for a wrong play to show
            // before the URL and the empty lists are checked.
            app.Call("playAudio other.mp3|1");
            Thread.Sleep(300);
            Assert.NotEqual("other.mp3", player.URL);
            Assert.Empty(Field<List<Thread>>("audioNewList").Concat(Field<List<Thread>>("audioCancelList")).Concat(Field<List<Thread>>("audioUrgeList")));
        }

        [Fact]
        public void AutoOpenThenCheckOpen()
        {
            // autoOpen returns "1" for both values, and checkOpen then reports "1" when it is on
            // and "-1" when it is off.
            Assert.Equal("1", app.Call("autoOpen 1"));
            Assert.Equal("1", app.Call("checkOpen"));
            Assert.Equal("1", app.Call("autoOpen 0"));
            Assert.Equal("-1", app.Call("checkOpen"));
        }

        [Fact]
        public void UpdateIsUsed()
        {
            var id = Install("switch");
            // The argument is id&value. "TRUE" also switches the printer on, so the value is
            // compared without regard to case.
            Assert.Equal("true", app.Call("UpdateIsUsed " + id + "&TRUE"));
            // A switched-on printer is listed with isOpen "checked", and its printerType is "端口:"
            // followed by its port, here the folder path.
            Assert.Contains("\"printerName\":\"switch\",\"printerType\":\"端口:" + Path.Combine(app.Printers, "switch") + "\",\"isOpen\":\"checked\"", app.Call("GetPrintnew"));
            Assert.Equal("true", app.Call("UpdateIsUsed " + id + "&false"));
            Assert.Contains("\"printerName\":\"switch\",\"printerType\":\"端口:" + Path.Combine(app.Printers, "switch") + "\",\"isOpen\":\"\"", app.Call("GetPrintnew"));
            // A missing value and an unknown id both give "false".
            Assert.Equal("false", app.Call("UpdateIsUsed " + id));
            Assert.Equal("false", app.Call("UpdateIsUsed 999999&true"));
        }

        [Fact]
        public void SavePrintSetThenGetPrintSets()
        {
            var id = Install("settings");
            // The argument is id&width&json. The JSON may carry its own id and printerID, which
            // the later GetPrintSets result shows are not kept.
            Assert.Equal("true", app.Call("SavePrintSet " + id + "&58&[{\"id\":1,\"printerID\":\"1\",\"ToType\":\"shop\",\"Times\":\"1\"}]"));
            // The second save replaces the first: only kitchen and customer remain, in the order
            // given, and the width becomes 80.
            Assert.Equal("true", app.Call("SavePrintSet " + id + "&80&[{\"ToType\":\"kitchen\",\"Times\":\"2\"},{\"ToType\":\"customer\",\"Times\":\"1\"}]"));
            var sets = app.Call("GetPrintSets " + id);
            Assert.Matches("^\\{\"width\":\"80\",\"data\":\\[\\{\"id\":\"\\d+\",\"printerID\":\"" + id + "\",\"ToType\":\"kitchen\",\"Times\":\"2\"\\},\\{\"id\":\"\\d+\",\"printerID\":\"" + id + "\",\"ToType\":\"customer\",\"Times\":\"1\"\\}\\]\\}$", sets);
            // Saving for an unknown printer gives "false" and leaves the stored settings as they
            // were.
            Assert.Equal("false", app.Call("SavePrintSet 999999&80&[{\"ToType\":\"shop\",\"Times\":\"1\"}]"));
            Assert.Equal(sets, app.Call("GetPrintSets " + id));
            // An unknown printer gives an empty width and no settings.
            Assert.Equal("{\"width\":\"\",\"data\":[]}", app.Call("GetPrintSets 999999"));
        }

        [Fact]
        public void GetPrintnewStoresInstalledPrintersAndLeavesOutRemovedOnes()
        {
            var id = Install("gone");
            Assert.Equal("true", app.Call("UpdateIsUsed " + id + "&true"));
            // Removing the folder uninstalls the printer, which is then left out of the list even
            // though it is switched on.
            Directory.Delete(Path.Combine(app.Printers, "gone"), true);
            Directory.CreateDirectory(Path.Combine(app.Printers, "fresh"));
            var list = app.Call("GetPrintnew");
            Assert.DoesNotContain("\"gone\"", list);
            Assert.Contains("\"printerName\":\"fresh\",\"printerType\":\"端口:" + Path.Combine(app.Printers, "fresh") + "\",\"isOpen\":\"\"}", list);
            // A second call returns the same list, so listing again adds no duplicate rows.
            Assert.Equal(list, app.Call("GetPrintnew"));
            Directory.CreateDirectory(Path.Combine(app.Printers, "gone"));
            // Reinstalling under the same name brings back the stored printer with its old id.
            Assert.Contains("{\"printerId\":\"" + id + "\",\"printerName\":\"gone\"", app.Call("GetPrintnew"));
            Directory.Delete(Path.Combine(app.Printers, "gone"), true);
        }

        [Fact]
        public void PrintOrderPrintsTheSavedTicketsOnEachSwitchedOnPrinter()
        {
            var narrow = Install("narrow");
            var wide = Install("wide");
            var unset = Install("unset");
            // All three printers must be switched on, and unset gets no settings, to show that
            // settings decide what prints.
            foreach (var id in new[] { narrow, wide, unset })
            {
                Assert.Equal("true", app.Call("UpdateIsUsed " + id + "&true"));
            }
            app.Call("SavePrintSet " + narrow + "&58&[{\"ToType\":\"shop\",\"Times\":\"2\"},{\"ToType\":\"delivery\",\"Times\":\"1\"}]");
            app.Call("SavePrintSet " + wide + "&80&[{\"ToType\":\"customer\",\"Times\":\"1\"},{\"ToType\":\"kitchen\",\"Times\":\"1\"}]");

            // day_number and create_time come as JSON numbers although Order's fields are strings.
            // The empty appointment_time must leave out the appointment line.
            app.Call("PrintOrder {\"order_from\":\"MT\",\"order_no\":\"2017122008\",\"day_number\":7,\"name\":\"张三\",\"mobile\":\"13800000000\",\"address\":\"测试路1号\",\"memo\":\"少辣\",\"pay_amt\":\"21.50\",\"appointment_time\":\"\",\"create_time\":1513730122,\"detail\":[{\"product_name\":\"宫保鸡丁\",\"price\":\"18.00\",\"num\":\"1\"}]}");

            // Each printer gets a single document holding all its tickets. For narrow this is two
            // shop tickets and one delivery ticket, and so three cuts.
            var narrowTickets = Documents("narrow").Single();
            Assert.Equal(2, Count(narrowTickets, "商家小票"));
            Assert.Equal(1, Count(narrowTickets, "配送小票"));
            Assert.Equal(3, Count(narrowTickets, "\u001DVB"));
            Assert.Contains("\n" + new string('-', 32) + "\n", narrowTickets);
            // 32 - 8 - 9 = 15 spaces: the dish name is 8 GB18030 bytes and "x1  18.00" is 9.
            Assert.Contains("宫保鸡丁" + new string(' ', 32 - 8 - 9) + "x1  18.00\n", narrowTickets);
            var wideTickets = Documents("wide").Single();
            Assert.Equal(1, Count(wideTickets, "客户联"));
            Assert.Equal(1, Count(wideTickets, "厨房小票"));
            Assert.Contains("\n" + new string('-', 48) + "\n", wideTickets);
            Assert.Contains("宫保鸡丁" + new string(' ', 48 - 8 - 9) + "x1  18.00\n", wideTickets);
            // The kitchen ticket comes after the customer one, as saved, so nothing after its
            // title may show the price.
            Assert.DoesNotContain("18.00", wideTickets.Substring(wideTickets.IndexOf("厨房小票")));
            foreach (var ticket in new[] { narrowTickets, wideTickets })
            {
                Assert.Contains("订单号:2017122008", ticket);
                Assert.Contains("测试路1号", ticket);
                Assert.DoesNotContain("预约时间", ticket);
            }
            // A printer that is switched on but has no settings gets no ticket: each of its files,
            // if any, is empty.
            Assert.All(Documents("unset"), d => Assert.Equal("", d));
            // Printers are switched off again so that later PrintOrder calls in this shared
            // fixture do not print on them.
            foreach (var id in new[] { narrow, wide, unset })
            {
                app.Call("UpdateIsUsed " + id + "&false");
            }

            var badCount = Install("bad-count");
            app.Call("UpdateIsUsed " + badCount + "&true");
            // Times "x" is not a number. The shop ticket must still print, in a single document.
            app.Call("SavePrintSet " + badCount + "&80&[{\"ToType\":\"shop\",\"Times\":\"1\"},{\"ToType\":\"kitchen\",\"Times\":\"x\"}]");
            app.Call("PrintOrder {\"order_no\":\"2017122009\",\"detail\":[]}");
            Assert.Contains("商家小票", Documents("bad-count").Single());
            app.Call("UpdateIsUsed " + badCount + "&false");
        }

        [Fact]
        public void PrintGivesTheFourSampleTicketsOnXP80C()
        {
            Directory.CreateDirectory(Path.Combine(app.Printers, "XP-80C"));
            // With a printer named XP-80C installed, print returns "" and prints the four sample
            // tickets.
            Assert.Equal("", app.Call("print"));
            var tickets = Documents("XP-80C").Single();
            foreach (var title in new[] { "商家小票", "客户联", "厨房小票", "配送小票" })
            {
                Assert.Equal(1, Count(tickets, title));
            }
            // Each of the four tickets carries the sample order number, and there are four cuts.
            Assert.Equal(4, Count(tickets, "订单号:20171220083512409266"));
            Assert.Equal(4, Count(tickets, "\u001DVB"));
            Assert.Contains("test测试地址0413", tickets);
        }

        [Fact]
        public void PirntTest()
        {
            Directory.CreateDirectory(Path.Combine(app.Printers, "tester"));
            // pirntTest returns "1" when the named printer opens and prints a ticket bearing its
            // name, and "-1" when no such printer is installed.
            Assert.Equal("1", app.Call("pirntTest tester"));
            Assert.Contains("tester", Documents("tester").Single());
            Assert.Equal("-1", app.Call("pirntTest not-installed"));
        }

        [Fact]
        public void MinimisingShowsTheTrayIconAndItsItemRestores()
        {
            var tray = Field<NotifyIcon>("notifyIcon1");
            // The window state changes on the UI thread through OnUI, and the tray icon then
            // appears on its own.
            app.OnUI(() => app.Form.WindowState = FormWindowState.Minimized);
            Assert.True(SpinWait.SpinUntil(() => tray.Visible, 5000));
            // Clicking 显示 hides the tray icon at once and brings the window back to Normal.
            app.OnUI(() => { Field<ToolStripMenuItem>("显示ToolStripMenuItem").PerformClick(); });
            Assert.False(tray.Visible);
            Assert.True(SpinWait.SpinUntil(() => app.OnUI(() => app.Form.WindowState) == FormWindowState.Normal, 5000));
        }

        [Fact]
        public void ClosingAsksFirstAndCancelHidesToTheTray()
        {
            var tray = Field<NotifyIcon>("notifyIcon1");
            string asked = null;
            app.OnUI(() =>
            {
                // Close blocks in the modal question box, so a timer on the same UI thread polls
                // every 100 ms for another open form. It then records that form's caption and
                // cancels it.
                var answer = new System.Windows.Forms.Timer { Interval = 100 };
                answer.Tick += (_, __) =>
                {
                    var box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != app.Form);
                    if (box != null)
                    {
                        answer.Stop();
                        asked = box.Text;
                        box.DialogResult = DialogResult.Cancel;
                    }
                };
                answer.Start();
                app.Form.Close();
            });
            // The box is titled 退出, and cancelling keeps the form alive and hides it to the tray.
            Assert.Equal("退出", asked);
            Assert.False(app.Form.IsDisposed);
            Assert.True(tray.Visible);
            // The window is restored through 显示 so the later tests in the shared fixture find it
            // shown.
            app.OnUI(() => { Field<ToolStripMenuItem>("显示ToolStripMenuItem").PerformClick(); });
        }
    }
}
