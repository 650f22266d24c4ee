/*
 * Event data that carries the extension connection record whose collecting rules settings were
 * updated, as given to the constructor.
 */
using System;
using CalnoRix.ZalriVio.Client.InformationSources;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public class CollectingRulesSettingsUpdatedEventArgs : EventArgs
    {
        public IExtensionConnectionRecord ExtensionConnectionRecord { get; }

        public CollectingRulesSettingsUpdatedEventArgs(IExtensionConnectionRecord extensionConnectionRecord)
        {
            ExtensionConnectionRecord = extensionConnectionRecord;
        }
    }
}
