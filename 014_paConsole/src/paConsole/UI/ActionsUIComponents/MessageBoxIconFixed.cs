/*
 * Lists message box icon choices with explicit values, so None stays 0 and Information stays 4
 * whatever the member order.
 */
using DevComponents.DotNetBar;
using paCommon.Dialogs;
using paConsole.UI.Common;
using System.Windows.Forms;

namespace paConsole.UI.ActionsUIComponents
{
    public enum MessageBoxIconFixed
    {
        None = 0,
        Error = 1,
        Question = 2,
        Warning = 3,
        Information = 4
    }
}
