using System;

namespace paConsole.UI.Dialogs
{
    /// <summary>
    /// Raised when a settings page's unsaved-changes state changes; NewValue is true while there
    /// are unsaved changes.
    /// </summary>
    public class IsDirtyEventArgs : EventArgs
    {
        public IsDirtyEventArgs(bool newValue)
        {
            NewValue = newValue;
        }

        public bool NewValue { get; private set; }
    }
}
