using System;
using CalnoRix.ZalriVio.CoreComponents.Interfaces;
using CalnoRix.ZalriVio.Config.Interfaces;

namespace CalnoRix.ZalriVio.CoreComponents.Interfaces
{
    /// <summary>
    /// A configuration module that is shown in the configuration window. ChangesSubmitting is
    /// raised before the module submits its pending changes.
    /// </summary>
    public interface IConfigurationComponent : IBaseConfigurationComponent
    {
        /// <summary>
        /// The configuration module icon should shown in configuration window.
        /// </summary>
        ConfigurationItemIconType ModuleIconType { get; }

        /// <summary>
        /// Gets a value indicating whether this module has pending changes.
        /// </summary>
        /// <value>
        /// true if this module has pending changes; otherwise, false.
        /// </value>
        bool HasPendingChanges { get; }

        /// <summary>
        /// Occurs when [changes submitting].
        /// </summary>
        event EventHandler<EventArgs> ChangesSubmitting;
    }
}
