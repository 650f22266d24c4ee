/*
 * An aggregation record over processes at account level, keyed by its Account property and
 * identified by the account SID given at creation. The constructor builds the record's own data
 * object and copies the SID into it. The key, display name and name column all come from the same
 * Account value. The record set type specialises the generic aggregation set for these records.
 */
using Google.Protobuf.Collections;
using CalnoRix.ZalriVio.Client.DataModel.Win32;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Schema.Properties;
using TblIdxInfo;
using TBLREDUCED;
using PRAccount = TblIdxInfo.PRACCOUNT;

namespace CalnoRix.ZalriVio.Client.Records
{
    public class paAccountRecord : paProcessAggregationRecord<paAccountRecordData>
    {
        public paAccountRecord(AccountRecordCreationParams p) : base(p)
        {
            oData = new paAccountRecordData(this);
            oData.sAccountSid = p.sAccountSid;
        }

        public override string GetKeyValue()
        {
            return this.oData.GetStringProperty("Account");
        }

        public override CalnoRix.ZalriVio.eEntityType EntityType
        {
            get
            {
                return CalnoRix.ZalriVio.eEntityType.AccountAggregatedProcessObject;
            }
        }

        /// <summary>
        /// Returns an empty string when there is no data object, whereas GetKeyValue and
        /// GetRecordDisplayName use oData without a check.
        /// </summary>
        public override string GetUniqueIdentifierElement()
        {
            if(oData == null) { return string.Empty; }
            return oData.sAccountSid;
        }

        public override string Identity
        {
            get
            {
                // E.g. an Account value of X gives the Identity "Account X".
                return $"Account {GetKeyValue()}";
            }
        }

        public override string GetRecordDisplayName()
        {
            return this.oData.sName;
        }

        /// <summary>
        /// Reads Account through the Properties collection, not through oData, and turns its value
        /// into text with ToString.
        /// </summary>
        public override string NameColumn
        {
            get
            {
                var acctName = Properties["Account"].Value;
                return acctName.ToString();
            }
        }
    }

    public class paAccountRecordData : paProcessAggregationRecordData
    {
        string _sAccountSid;
        public paAccountRecordData(paRecord record) : base(record)
        {
        }

        public string sAccountSid { get { return _sAccountSid; } set { _sAccountSid = value; } }
        public string sName { get { return GetStringProperty("Account"); } }
    }
    public class paAccountRecordSet : paProcessAggregationRecordSet<paAccountRecord>
    {
        public paAccountRecordSet() { }
    }
}
