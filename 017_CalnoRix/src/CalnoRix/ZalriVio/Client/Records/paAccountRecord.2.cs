/*
 * Represents an account record. The constructor creates the account data object and copies the
 * account SID from the creation parameters. The entity type is always Account. The key, display
 * name, identity text and name column are all read from the "Account" property, while the unique
 * identifier comes from the stored SID.
 */
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Properties;

namespace CalnoRix.ZalriVio.Client.Records
{
    public class paAccountRecord : paProcessAggregationRecord<paAccountRecordData>
    {
        public paAccountRecord(AccountRecordCreationParams p)
            : base(p)
        {
            oData = new paAccountRecordData(this);
            oData.sAccountSid = p.sAccountSid;
        }


        public override string GetKeyValue()
        {
            return oData.GetStringProperty("Account");
        }

        public override eEntityType EntityType
        {
            get { return eEntityType.Account; }
        }

        public override string GetUniqueIdentifierElement()
        {
            // A record with no data object returns an empty identifier instead of throwing.
            if (oData == null)
                return string.Empty;
            return oData.sAccountSid;
        }

        public override string Identity
        {
            get
            {
                // Wraps the key value, so a key of X gives the text "Account X".
                return string.Format("Account {0}", GetKeyValue());
            }
        }

        public override string GetRecordDisplayName()
        {
            return oData.sName;
        }

        public override string NameColumn
        {
            get
            {
                // Reads from the Properties collection rather than oData, and a null value there
                // makes ToString throw.
                return Properties["Account"].Value.ToString();
            }
        }

    }
}
