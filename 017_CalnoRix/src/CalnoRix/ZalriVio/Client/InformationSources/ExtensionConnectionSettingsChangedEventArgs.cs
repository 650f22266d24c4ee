/*
 * Carries one extension connection record with independent boolean flags that say which aspects of
 * its settings changed.
 */
namespace CalnoRix.ZalriVio.Client.InformationSources {

    public class ExtensionConnectionSettingsChangedEventArgs
    {
        /// <summary>
        /// Has no initializer, so it stays null unless a caller assigns it.
        /// </summary>
        public IExtensionConnectionRecord ExtensionConnection { get => _extensionConnection; set => _extensionConnection = value; }
        public bool ConnectionDetailsChanged { get => _connectionDetailsChanged; set => _connectionDetailsChanged = value; }
        public bool ViaSettinsChanged { get => _viaSettinsChanged; set => _viaSettinsChanged = value; }
        /// <summary>
        /// Each flag has its own field, so any combination may be true at once.
        /// </summary>
        public bool InvalidateSettingsRequired { get => _invalidateSettingsRequired; set => _invalidateSettingsRequired = value; }
        public bool IsResponse { get => _IsResponse; set => _IsResponse = value; }
        public bool IsIntervalChanged { get => _IsIntervalChanged; set => _IsIntervalChanged = value; }
        public bool IsGpuConnectionChanged { get => _IsGpuConnectionChanged; set => _IsGpuConnectionChanged = value; }

        private IExtensionConnectionRecord _extensionConnection;
        /// <summary>
        /// Every flag starts false, so a reader sees only the changes a sender explicitly sets.
        /// </summary>
        private bool _connectionDetailsChanged = false;
        private bool _viaSettinsChanged = false;
        private bool _invalidateSettingsRequired = false;
        private bool _IsResponse = false;
        private bool _IsIntervalChanged = false;
        private bool _IsGpuConnectionChanged = false;
    }
}
