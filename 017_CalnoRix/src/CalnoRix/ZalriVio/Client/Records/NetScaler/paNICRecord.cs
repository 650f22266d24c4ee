/*
 * Describes one network interface under a NetScaler connection, keyed by its NICID property, and
 * shows it by NICNetScalerName and NICID.
 */
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Properties;
using System;

namespace CalnoRix.ZalriVio.Client.Records.NetScaler
{
    public class paNICRecord : paNetScalerResourceRecord
    {
        #region Constructor

        public paNICRecord(NetScalerCreationParams p) : base(p) { }

        #endregion Constructor

        public override eEntityType EntityType => eEntityType.NIC;

        /// <summary>
        /// A null NICID becomes an empty string through Convert.ToString rather than throwing.
        /// </summary>
        public override string Identity => string.Format("NIC ID: {0}", Convert.ToString(Properties["NICID"].Value));

        public override string ObjectName
        {
            get
            {
                // If the name or ID cannot be read, the catch returns an empty string instead of
                // failing the caller.
                try
                {
                    return string.Format("Netscaler Name {0} ID {1}", Properties["NICNetScalerName"].Value.ToString(), Convert.ToString(Properties["NICID"].Value));
                }
                catch
                {
                    return string.Empty;
                }
            }
        }
    }
}
