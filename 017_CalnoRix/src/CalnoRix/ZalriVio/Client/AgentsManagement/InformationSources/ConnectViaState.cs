/*
 * A connection state that keeps no error data of its own. It reads and writes the connection
 * exception and the last error text on the ExtensionSourceChannelState passed in. It takes the
 * extension connection guid from that state's current ExtensionConnection record. ApplyVersion and
 * UpdateState have empty bodies, so version and client-state changes made through this object
 * leave nothing behind.
 */
namespace CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources
{
    using System;

    using CalnoRix.ZalriVio.Client.InformationSources;
    using CalnoRix.ZalriVio.Client.Records.DB;
    using CalnoRix.ZalriVio.Common;
    using CalnoRix.ZalriVio.GUI;

    public class ConnectViaState : IConnectionState
    {
        public ConnectViaState(cuComputerTreeItem treeItem, ExtensionSourceChannelState state)
        {
            this.TreeItem = treeItem;
            this.SourceChannelState = state;
        }

        private ExtensionSourceChannelState SourceChannelState { get; }

        #region IConnectionState Properties

        public Exception ConnectionException
        {
            get => this.SourceChannelState.LastException;
            set => this.SourceChannelState.LastException = value;
        }

        /// <summary>
        /// Parsed again on every read, so a tree item whose ObjectGuid is null or not a guid string
        /// throws here rather than at construction.
        /// </summary>
        public Guid oGuid => Guid.Parse(this.TreeItem.ObjectGuid);

        public Guid? ExtensionConnectionGuid
        {
            get
            {
                var extensionConnectionRecord = this.SourceChannelState.ExtensionConnection;
                // Null whenever the channel state has no extension connection record yet.
                return extensionConnectionRecord?.oGuid;
            }
        }

        public cuComputerTreeItem TreeItem { get; private set; }

        #endregion IConnectionState Properties

        #region IConnectionState Methods

        public void ApplyVersion(Version version)
        {
        }

        public void SetLastError(string error)
        {
            this.SourceChannelState.LastAlternativeError = error;
        }

        public void SetLastError(Exception e)
        {
            // Only the message text is stored, so the stack trace and any inner exceptions are
            // lost.
            this.SetLastError(e.Message);
        }

        public void UpdateState(eClientState state, ConnectionType? connectionType, IRecordsDB recordsDB = null)
        {
        }

        #endregion IConnectionState Methods
    }
}
