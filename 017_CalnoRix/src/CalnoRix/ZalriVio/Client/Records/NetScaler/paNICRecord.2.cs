/*
 * Exposes a NetScaler NIC record as display strings built from its NICID and NICNetScalerName
 * properties.
 */
using System;
using CalnoRix.Collections;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Schema.Properties;

namespace CalnoRix.ZalriVio.Client.Records.NetScaler
{
    public class paNICRecord : paNetScalerResourceRecord
    {
        public paNICRecord(NetScalerCreationParams p) : base(p)
        {            
        }

        public override eEntityType EntityType { get { return eEntityType.NetScaler_NIC; } }
        public override string Identity
        {
            // Convert.ToString keeps a null NICID from throwing, so it formats as an empty ID.
            get { return string.Format("NIC ID: {0}", Convert.ToString(((SynchronizedDictionary<string, RecordProperty>)Properties)["NICID"].Value)); }
        }

        public override string ObjectName
        {
            get
            {
                // Only the NetScaler name uses ToString and can throw on null; the catch turns
                // that, or any other failure, into an empty string.
                try
                {
                    return string.Format("Netscaler Name {0} ID {1}", ((SynchronizedDictionary<string, RecordProperty>)Properties)["NICNetScalerName"].Value.ToString(), Convert.ToString(((SynchronizedDictionary<string, RecordProperty>)Properties)["NICID"].Value));
                }
                catch (Exception)
                {
                    return string.Empty;
                }
            }
        }
    }
}
