/*
 * Describes one HDX session under a NetScaler connection. Its entity type, identity and display
 * names come from the HDXSessionUsername and HDXSessionNetScalerName properties, and the rest
 * comes from paNetScalerResourceRecord.
 */
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Properties;
using System;

namespace CalnoRix.ZalriVio.Client.Records.NetScaler
{
    public class paHDXSessionRecord : paNetScalerResourceRecord
    {
        #region Constructor

        public paHDXSessionRecord(NetScalerCreationParams p) : base(p) { }

        #endregion Constructor

        public override eEntityType EntityType => eEntityType.eEntityNetScalerHDXSession;

        /// <summary>
        /// Convert.ToString turns a null username into an empty string, so the identity then reads
        /// "HDXSession Username: ".
        /// </summary>
        public override string Identity => string.Format("HDXSession Username: {0}", Convert.ToString(Properties["HDXSessionUsername"].Value));

        public override string NameColumn => Properties["HDXSessionNetScalerName"].Value.ToString();

        public override string ObjectName
        {
            get
            {
                // Any exception while reading either property, including a null value calling
                // ToString, is caught and gives an empty object name.
                try
                {
                    return string.Format("NetScaler Name: {0}, Username: {1}", Properties["HDXSessionNetScalerName"].Value.ToString(), Properties["HDXSessionUsername"].Value.ToString());
                }
                catch
                {
                    return String.Empty;
                }
            }
        }
    }
}
