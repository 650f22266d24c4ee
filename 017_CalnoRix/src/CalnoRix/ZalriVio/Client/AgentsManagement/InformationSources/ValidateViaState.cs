/*
 * A connection state that carries only a computer tree item and a settable ConnectionException.
 * ExtensionConnectionGuid is always null. The error, version and state-update methods have empty
 * bodies. oGuid parses the tree item's ObjectGuid on each read.
 */
namespace CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources
{
    using System;

    using CalnoRix.ZalriVio.Client.Records.DB;
    using CalnoRix.ZalriVio.Common;
    using CalnoRix.ZalriVio.GUI;

    public class ValidateViaState : IConnectionState
    {
        public ValidateViaState(cuComputerTreeItem treeItem)
        {
            this.TreeItem = treeItem;
        }

        #region IConnectionState Properties

        public Exception ConnectionException { get; set; }

        /// <summary>
        /// Throws on every read if the tree item's ObjectGuid is null or not a guid string.
        /// </summary>
        public Guid oGuid => Guid.Parse(this.TreeItem.ObjectGuid);

        public Guid? ExtensionConnectionGuid => null;

        public cuComputerTreeItem TreeItem { get; set; }

        #endregion IConnectionState Properties

        #region IConnectionState Methods

        public void ApplyVersion(Version version)
        {
        }

        public void SetLastError(string error)
        {
        }

        public void SetLastError(Exception e)
        {
        }

        public void UpdateState(eClientState state, ConnectionType? connectionType, IRecordsDB recordsDB = null)
        {
        }
        #endregion IConnectionState Methods
    }
}
