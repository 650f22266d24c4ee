/*
 * Exposes an HDX session record from a NetScaler as display strings, reading the session username
 * and NetScaler name from its property dictionary by key.
 */
using System;
using CalnoRix.Collections;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Schema.Properties;

namespace CalnoRix.ZalriVio.Client.Records.NetScaler
{
    public class paHDXSessionRecord : paNetScalerResourceRecord
    {
        public paHDXSessionRecord(NetScalerCreationParams p) : base(p)
        {            
        }

        public override eEntityType EntityType { get { return eEntityType.NetScaler_HDXSession; } }
        public override string Identity
        {
            // Convert.ToString turns a null Value into an empty string, so Identity reads
            // "HDXSession Username: " rather than throwing.
            get { return string.Format("HDXSession Username: {0}", Convert.ToString(((SynchronizedDictionary<string, RecordProperty>)Properties)["HDXSessionUsername"].Value)); }
        }

        public override string NameColumn
        {
            // Unlike Identity, this ToString call throws if the stored Value is null.
            get { return ((SynchronizedDictionary<string, RecordProperty>)Properties)["HDXSessionNetScalerName"].Value.ToString(); }
        }

        public override string ObjectName
        {
            get
            {
                // Any exception while reading either property, such as a null Value, yields an
                // empty string instead of a partial name.
                try
                {
                    return string.Format("NetScaler Name: {0}, Username: {1}", ((SynchronizedDictionary<string, RecordProperty>)Properties)["HDXSessionNetScalerName"].Value.ToString(), ((SynchronizedDictionary<string, RecordProperty>)Properties)["HDXSessionUsername"].Value.ToString());
                }
                catch (Exception)
                {
                    return string.Empty;
                }
            }
        }
    }
}
