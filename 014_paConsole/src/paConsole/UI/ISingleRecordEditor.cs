/*
 * Editor for one record that checks its input before writing it back.
 */
using System;
using DevComponents.DotNetBar;

namespace paConsole.UI
{
    internal interface ISingleRecordEditor
    {
        bool ValidateInput();
        void WriteInput();
        int Index { get; set; }
        object Tag { get; set; }
    }
}
