// Stand-in for AxWMPLib.AxWindowsMediaPlayer (the Windows Media Player ActiveX control), which Mono
// cannot host. Setting URL stands for the player starting that sound: it keeps the value and
// prints "playing <url>".
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace AxWMPLib
{
    public class AxWindowsMediaPlayer : Control, ISupportInitialize
    {
        string url;

        public AxHost.State OcxState { get; set; }

        public string URL
        {
            get { return url; }
            set
            {
                url = value;
                Console.WriteLine("playing " + value);
            }
        }

        public void BeginInit() { }

        public void EndInit() { }
    }
}
