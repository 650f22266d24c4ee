/*
 * Represents an event-log entry as a record, reading its values from the base record's properties
 * through a RecordData helper. Construction stamps the local receive time and takes the machine
 * path and machine from EventRecordCreationParams when they are given. After each property update,
 * OnAfterPropertiesChanged fills in UserName, rebuilds EntryType and the record GUID, stores the
 * record itself under "object", and rebuilds Message from the insertion strings and raw message,
 * cut to 2000 characters. Security checks use the associated machine record.
 */
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.SchemaFields;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Common;
using CalnoRix.General;
using System;

namespace CalnoRix.ZalriVio.Client {
    public class paEventRecord : paRecord {
        private RecordData _data;
        private paELEntryType entryType;

        /// <summary>
        /// If param is not EventRecordCreationParams, the machine path and machine stay null.
        /// </summary>
        public paEventRecord(RecordCreationParams param)
            : base(param) {
            TimeRecieved = DateTime.Now;
            _data = new RecordData(this);
            var creationParams = param as EventRecordCreationParams;
            this._machinePath = creationParams?.Path;
            this._machine = creationParams?.Machine;
        }

        public string Category { get { return _data.GetStringProperty("Category"); } }
        public paELEntryType EntryType {
            get { return entryType; }
            private set { entryType = value; }
        }
        public int EventID { get { return _data.GetPropertyValue<int>("EventID"); } }
        public long InstanceId { get { return _data.GetPropertyValue<long>("InstanceId"); } }
        public string MachineName { get { return _data.GetStringProperty("MachineName"); } }
        public string Message { get { return _data.GetStringProperty("Message"); } }
        public string RawMessage { get { return _data.GetStringProperty("RawMessage"); } }
        public string InsertionStrings { get { return _data.GetStringProperty("InsertionStrings"); } }
        public string Source { get { return _data.GetStringProperty("Source"); } }
        public DateTime TimeWritten { get { return _data.GetPropertyValue<DateTime>("TimeWritten"); } }
        public string UserName { get { return _data.GetStringProperty("UserName"); } }

        // Special property for the event log
        public string sLogName { get { return _data.GetStringProperty("Log"); } }
        /// <summary>
        /// A stored value of 0 reads back as null, so 0 means no rule.
        /// </summary>
        public long? RuleId
        {
            get
            {
                var val = _data.GetPropertyValue<long>("RuleId");
                if (val == 0)
                    return null;
                return val;
            }
        }
        public long? MachineId
        {
            get
            {
                var val = _data.GetPropertyValue<long>("MachineId");
                if (val == 0)
                    return null;
                return val;
            }
        }

        private string _machinePath;

        public DateTime TimeRecieved { get; private set; }
        private paMachineRecord _machine;

        /// <summary>
        /// Null when the record was created without a machine.
        /// </summary>
        public override ISecurableRecord SecurableRecord {
            get {
                return _machine;
            }
        }

        protected override void OnAfterPropertiesChanged(RecordPropertyUpdateContext context, RecordUpdateResult result) {
            base.OnAfterPropertiesChanged(context, result);

            // UserName becomes "N/A" whenever this update has no non-empty string for it.
            if (!context.HasStringUpdate("UserName", out string userName) || string.IsNullOrEmpty(userName))
                Properties["UserName"].Value = "N/A";

            if (context.HasUpdateOn("EntryType")) {
                EntryType = Properties["EntryType"].GetDBObject() as paELEntryType;
                // The cast to object makes this a reference check that skips any overloaded == on
                // paELEntryType; a null conversion falls back to Information.
                if ((object)EntryType == null)
                    EntryType = new paELEntryType(paEventLogEntryType.Information);
            }

            if (context.HasUpdateOn("ObjectGuid")) {
                string guidString = Convert.ToString(context.HashTable["ObjectGuid"]);
                // A value that is not a GUID string makes the Guid constructor throw.
                recordGuid = new Guid(guidString);
            }

            // The "object" property points back to this record and is reported as updated on every
            // change.
            Properties["object"].Value = this;
            result.AddUpdatedProperty("object");

            if (Properties.TryGetValue("Message", out var pMessage)) {
                var s = sxEventLogStripper.BuildEvnetLogMessageEx(this.InsertionStrings, this.RawMessage);
                // A 2500-character message keeps its first 2000 characters; a null result stays
                // null.
                pMessage.Value = s != null ? s.Length <= 2000 ? s : s.Substring(0, 2000) : s;
            }
        }

        public override string Identity {
            get {
                // For example, "Event 4624, Security".
                return string.Format("Event {0}, {1}", EventID, Source);
            }
        }

        public override eEntityType EntityType {
            get {
                return eEntityType.ENTITY_EVENT;
            }
        }

        public override string sFolderPath {
            get {
                return _machinePath;
            }
        }

    }
}
