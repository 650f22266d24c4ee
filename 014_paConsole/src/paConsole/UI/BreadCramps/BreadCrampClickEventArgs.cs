using System;

namespace paConsole.UI.BreadCramps
{
    /// <summary>
    /// Raised when a bread crumb is clicked; carries the view that the crumb stands for.
    /// </summary>
    public class BreadCrampClickEventArgs : EventArgs
    {
        public readonly ViewCommand oRecord;

        public BreadCrampClickEventArgs(ViewCommand oRecord)
        {
            this.oRecord = oRecord;
        }
    }
}
