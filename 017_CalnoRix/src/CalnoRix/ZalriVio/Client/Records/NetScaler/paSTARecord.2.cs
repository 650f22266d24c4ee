/*
 * Exposes an STA record's display strings, all taken from its single STAName property.
 */
using System;
using CalnoRix.Collections;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Schema.Properties;

namespace CalnoRix.ZalriVio.Client.Records.NetScaler
{
    public class paSTARecord : paNetScalerResourceRecord
    {
        public paSTARecord(NetScalerCreationParams p) : base(p)
        {            
        }

        public override eEntityType EntityType { get { return eEntityType.STA; } }
        public override string Identity
        {
            // Convert.ToString makes a null STAName format as "STA: " instead of throwing.
            get { return string.Format("STA: {0}", Convert.ToString(Properties["STAName"].Value)); }
        }

        public override string NameColumn
        {
            // There is no guard here: a null STAName throws, whereas ObjectName below catches the
            // same failure.
            get { return Properties["STAName"].Value.ToString(); }
        }

        public override string ObjectName
        {
            get
            {
                // Returns an empty string on any exception, so the name shown is either the full
                // STAName or nothing.
                try
                {
                    return Properties["STAName"].Value.ToString();
                }
                catch (Exception)
                {
                    return string.Empty;
                }
            }
        }
    }
}
