using System;
using System.Drawing;
using System.Windows.Forms;

namespace CalnoRix.Controls
{
    /// <summary>
    /// Where a dragged item was dropped: the screen point, the window under it and, when that window
    /// belongs to this process, its control and form.
    /// </summary>
    public class ItemDropEventArgs : EventArgs
    {
        public object Data { get; set; }
        public Point DropPoint { get; set; }
        public IntPtr DropedControlHandle { get; set; }
        public int ProcessId { get; set; }
        public Control DropedControl { get; set; }
        public string TargetControlTypeName { get; set; }
        public Form TagetForm { get; set; }
    }
}
