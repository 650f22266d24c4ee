/*
 * Carries a single Validated flag, set by the constructor and writable afterwards.
 */
using System;

namespace paConsole.UI.ExportConfigUI
{
    public class PropertiesValidatedEventArgs : EventArgs
    {
        public PropertiesValidatedEventArgs(bool validated)
        {
            Validated = validated;
        }

        public bool Validated { get; set; }
    }
}
