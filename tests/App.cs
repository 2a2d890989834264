/*
 * Runs Form1 for the tests on its own STA background thread, with its database and printer folder
 * under a temporary folder. The constructor points both there before the form exists and waits for
 * the form to be shown. Call passes a line to CallFromPage from the test thread. OnUI marshals
 * work onto the form's thread, and Dispose deletes the folder.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace WMWebHelper.Tests
{
    /// <summary>
    /// The program as Program.Main starts it, with the database and the printers in a folder of its own.
    /// </summary>
    public sealed class App : IDisposable
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "wmwebhelper-" + Guid.NewGuid().ToString("N"));
        public readonly Form1 Form;
        public string Printers => Path.Combine(Folder, "printers");

        public App()
        {
            Directory.CreateDirectory(Path.Combine(Folder, "printers"));
            // Both the printer folder and the database path are set before the UI thread starts.
            Environment.SetEnvironmentVariable("WINSPOOL_DIR", Path.Combine(Folder, "printers"));
            Common.GlobalString.DBString = "Data Source=" + Path.Combine(Folder, "test.db");
            var shown = new ManualResetEventSlim();
            Form1 form = null;
            var ui = new Thread(() =>
            {
                form = new Form1();
                // Shown signals the waiting constructor, so tests begin only after the form's
                // startup has run or 30 seconds have passed.
                form.Shown += (_, __) => shown.Set();
                Application.Run(form);
            });
            // Windows Forms needs a single-threaded apartment, and the background flag lets the
            // test run end while the message loop still runs.
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
            shown.Wait(TimeSpan.FromSeconds(30));
            Form = form;
        }

        public string Call(string line) => Form.CallFromPage(line);

        /// <summary>
        /// Control.Invoke runs f on the form's thread and returns its value, which is needed to
        /// read or change the form from a test.
        /// </summary>
        public T OnUI<T>(Func<T> f) => (T)Form.Invoke(f);

        public void OnUI(Action action) => Form.Invoke(action);

        public void Dispose()
        {
            Directory.Delete(Folder, true);
        }
    }
}
