using System;
using System.Windows.Forms;

namespace ZalriVio.TrayMessage
{
    /// <summary>
    /// A balloon message of the console's tray icon: its caption, text, icon and how long it shows,
    /// with the events of a click on it and of its closing.
    /// </summary>
    public class TrayMessage
    {
        public string Caption { get; set; }
        public string Text { get; set; }
        public ToolTipIcon Icon { get; set; }

        /// <summary>
        /// How long the balloon shows, in milliseconds.
        /// </summary>
        public int DisplayDuration { get; set; }

        public object Tag { get; set; }

        public event EventHandler MessageClick;
        public event EventHandler MessageClosed;
    }
}
