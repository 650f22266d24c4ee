/*
 * Base for records that sit under a NetScaler connection, such as HDX sessions, NICs and STAs. It
 * keeps the connection given in the creation parameters and takes its data collector, folder path,
 * security record and connection record from that connection.
 */
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Properties;
using System;

namespace CalnoRix.ZalriVio.Client.Records.NetScaler
{
    public class paNetScalerResourceRecord : paRecord
    {
        #region Constructor

        public paNetScalerResourceRecord(NetScalerCreationParams p) : base(p)
        {
            // The connection is fixed at construction because its setter is private.
            this.Connection = p.Connection;
        }

        #endregion Constructor

        #region Overrides

        public override Guid GetDataCollectorId() => Connection.GetDataCollectorId();

        #endregion Overrides
        private paNetScalerConnection _connection;
        public paNetScalerConnection Connection
        {
            get { return _connection; }
            private set { _connection = value; }
        }

        /// <summary>
        /// A missing connection gives a null folder path, and a value written here is not returned
        /// by the getter.
        /// </summary>
        public override string sFolderPath { get => Connection?.Path; set => base.sFolderPath = value; }

        public override paRecord GetConnectionRecord()
        {
            return Connection;
        }
        public override eEntityType EntityType => eEntityType.NetScaler;
        public override string Identity => string.Empty;
        /// <summary>
        /// Security checks are made against the owning connection, not against this record.
        /// </summary>
        public override ISecurableRecord SecurableRecord => Connection;

        public override string NameColumn => Properties["NetScalerName"].Value.ToString();
    }
}
