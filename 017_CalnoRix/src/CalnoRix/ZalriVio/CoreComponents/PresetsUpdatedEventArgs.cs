/*
 * Event arguments that add no members beyond those of EventArgs.
 */
using System;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public class PresetsUpdatedEventArgs : EventArgs
    {
    }
}
