/*
 * Describes a Secure Ticket Authority entry under a NetScaler connection, named and identified by
 * its STAName property.
 */
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Properties;
using System;

namespace CalnoRix.ZalriVio.Client.Records.NetScaler
{
    public class paSTARecord : paNetScalerResourceRecord
    {
        #region Constructor

        public paSTARecord(NetScalerCreationParams p) : base(p) { }

        #endregion Constructor
        public override eEntityType EntityType => eEntityType.eEntityNetScalerSta;
        /// <summary>
        /// A null STAName becomes an empty string here, giving "STA: ".
        /// </summary>
        public override string Identity => string.Format("STA: {0}", Convert.ToString(Properties["STAName"].Value));

        public override string NameColumn => Properties["STAName"].Value.ToString();

        public override string ObjectName
        {
            get
            {
                // If STAName cannot be read, the catch returns an empty string instead of
                // throwing.
                try
                {
                    return Properties["STAName"].Value.ToString();
                }
                catch
                {
                    return string.Empty;
                }
            }
        }
    }
}
