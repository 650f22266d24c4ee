/*
 * Carries an integer count and an added-or-not flag, both set by the constructor and writable
 * afterwards.
 */
using System;

namespace paConsole.UI.ExportConfigUI
{
    public class ExportListChangedEventArgs : EventArgs
    {
        public ExportListChangedEventArgs(int count, bool isAdded)
        {
            Count = count;
            IsAdded = isAdded;
        }

        public int Count { get; set; }

        public bool IsAdded { get; set; }
    }
}
