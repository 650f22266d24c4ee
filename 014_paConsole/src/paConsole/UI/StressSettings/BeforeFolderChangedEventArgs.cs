using System;

namespace paConsole.UI.StressSettings
{
    /// <summary>
    /// Raised before the stress settings move to another folder or view; each panel with unsaved
    /// edits sets IsDirty, and none clears it.
    /// </summary>
    public class BeforeFolderChangedEventArgs : EventArgs
    {
        public bool IsDirty { get; set; }
    }
}
