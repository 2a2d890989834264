// Stand-in for NanUI and ChromiumFX (the embedded Chromium browser), which cannot run here.
// It shows a plain window and plays the page's part: once the window is up it raises OnLoadStart
// for its URL, then reads standard input a line a call, "NAME" or "NAME ARGUMENT", runs that
// function's Execute and prints the value it returned on a line of its own.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using Chromium.Event;
using Chromium.Remote;
using Chromium.Remote.Event;

namespace Chromium.Event
{
    public class CfxOnLoadStartEventArgs : EventArgs
    {
        public string Url { get; set; }
    }
}

namespace Chromium.Remote
{
    public class CfrV8Value
    {
        public bool IsString => StringValue != null;
        public string StringValue { get; set; }
    }
}

namespace Chromium.Remote.Event
{
    public class CfrV8HandlerExecuteEventArgs : EventArgs
    {
        public CfrV8Value[] Arguments { get; set; } = new CfrV8Value[0];
        public object ReturnValue { get; private set; }

        public void SetReturnValue(string value) { ReturnValue = value; }

        public void SetReturnValue(bool value) { ReturnValue = value ? "true" : "false"; }
    }
}

namespace NetDimension.NanUI
{
    public class LoadHandler
    {
        public event EventHandler<CfxOnLoadStartEventArgs> OnLoadStart;

        internal void RaiseLoadStart(object sender, string url)
        {
            OnLoadStart?.Invoke(sender, new CfxOnLoadStartEventArgs { Url = url });
        }
    }

    public class PageFunction
    {
        public event EventHandler<CfrV8HandlerExecuteEventArgs> Execute;

        internal void Run(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            Execute?.Invoke(sender, e);
        }
    }

    public class PageObject
    {
        internal readonly Dictionary<string, PageFunction> Functions = new Dictionary<string, PageFunction>();

        public PageFunction AddFunction(string name)
        {
            var function = new PageFunction();
            Functions[name] = function;
            return function;
        }
    }

    public class Formium : Form
    {
        readonly string url;

        public LoadHandler LoadHandler { get; } = new LoadHandler();
        public PageObject GlobalObject { get; } = new PageObject();

        public Formium(string url, bool hideTitleBar)
        {
            this.url = url;
        }

        public void RequireUIThread(Action action)
        {
            if (InvokeRequired)
            {
                Invoke(action);
            }
            else
            {
                action();
            }
        }

        /// <summary>
        /// What the page does when it calls a function: "NAME" or "NAME ARGUMENT", the rest of the
        /// line being one string argument. Call it from a thread other than the UI thread, as the
        /// browser does. Returns the value the function set, or "" when it set none.
        /// </summary>
        public string CallFromPage(string line)
        {
            var space = line.IndexOf(' ');
            var name = space < 0 ? line : line.Substring(0, space);
            if (!GlobalObject.Functions.TryGetValue(name, out var function))
            {
                return "no function " + name;
            }
            var e = new CfrV8HandlerExecuteEventArgs();
            if (space >= 0)
            {
                e.Arguments = new[] { new CfrV8Value { StringValue = line.Substring(space + 1) } };
            }
            try
            {
                function.Run(this, e);
            }
            catch (Exception ex)
            {
                return "error: " + ex.Message;
            }
            return e.ReturnValue?.ToString() ?? "";
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            LoadHandler.RaiseLoadStart(this, url);
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    if (line.Trim().Length > 0)
                    {
                        Console.WriteLine(CallFromPage(line.Trim()));
                    }
                }
            }) { IsBackground = true }.Start();
        }
    }
}
