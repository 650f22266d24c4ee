using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Schema.Properties;
using CalnoRix.Common;
using CalnoRix.ZalriVio.Miscellaneous;
using CalnoRix.ZalriVio.Client.SchemaFields;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// Extends paRecord to represent a system event log entry
    /// </summary>
    public class paEventRecord : paRecord
    {
        #region Constructor

        public paEventRecord(RecordCreationParams param)
            : base(param)
        {
            // The time this client created the record, set locally and not taken from the event
            // data.
            TimeRecieved = DateTime.Now;
            this.__recordData = new RecordData(this);

            var realParam = (param as EventRecordCreationParams);
            // Path and machine stay null when the parameters are not EventRecordCreationParams.
            _machinePath = realParam?.Path;
            _machine = realParam?.Machine;
        }

        #endregion Constructor

        #region Properties

        #region DB fields

        /// <summary>
        /// Represents the category for this event log entry.
        /// </summary>
        public string Category
        {
            get
            {
                return this.__recordData.GetStringProperty("Category");
            }
        }

        private RecordData __recordData;

        private paELEntryType _entryType;
        /// <summary>
        /// Represents the type of this event log entry.
        /// </summary>
        public paELEntryType EntryType
        {
            get
            { return this._entryType; }
            private set
            { this._entryType = value; }
        }

        /// <summary>
        /// Represents the application-specific identifier for the event
        /// </summary>
        public int EventID
        {
            get
            {
                return this.__recordData.GetPropertyValue<int>("EventID");
            }
        }

        /// <summary>
        /// Gets an instance identifier that is used to assist in determining the source for the event log entry.
        /// </summary>
        public long InstanceId
        {
            get
            {
                return this.__recordData.GetPropertyValue<long>("InstanceId");
            }
        }

        /// <summary>
        /// Represents the name of the computer on which this event log entry was generated.
        /// </summary>
        public string MachineName
        {
            get
            {
                return this.__recordData.GetStringProperty("MachineName");
            }
        }

        /// <summary>
        /// Represents the localized message for the event.
        /// </summary>
        public string Message
        {
            get
            {
                return this.__recordData.GetStringProperty("Message");
            }
        }

        public string RawMessage
        {
            get
            {
                return this.__recordData.GetStringProperty("RawMessage");
            }
        }

        public string InsertionStrings
        {
            get
            {
                return this.__recordData.GetStringProperty("InsertionStrings");
            }
        }

        /// <summary>
        /// Represents the name of the registered application that wrote this event.
        /// </summary>
        public string Source
        {
            get
            {
                return this.__recordData.GetStringProperty("Source");
            }
        }

        /// <summary>
        /// Represents the time at which this event was generated.
        /// </summary>
        public DateTime TimeWritten
        {
            get
            {
                return this.__recordData.GetPropertyValue<DateTime>("TimeWritten");
            }
        }

        /// <summary>
        /// Represents the user name on which this event was generated.
        /// </summary>
        public string UserName
        {
            get
            {
                return this.__recordData.GetStringProperty("UserName");
            }
        }

        /// <summary>
        /// Represents the log name of the event log entry.
        /// </summary>
        public string sLogName
        {
            get
            {
                return this.__recordData.GetStringProperty("Log");
            }
        }

        #endregion DB fields

        /// <summary>
        /// Represents the optional if from rule
        /// </summary>
        public long? RuleId
        {
            get
            {
                // A stored 0 means no rule and is exposed as null.
                var result = __recordData.GetPropertyValue<long>("RuleId");
                if (result == 0)
                    return null;

                return result;
            }
        }

        /// <summary>
        /// Optional if from rule
        /// </summary>
        public long? MachineId
        {
            get
            {
                // A stored 0 means no machine and is exposed as null.
                var result = __recordData.GetPropertyValue<long>("MachineId");
                if (result == 0)
                    return null;

                return result;
            }
        }

        /// <summary>
        /// Stored in the base field _sNodeName, which sFolderPath also returns.
        /// </summary>
        private string _machinePath
        {
            get { return _sNodeName; }
            set { _sNodeName = value; }
        }

        private DateTime _timeRecieved;
        public DateTime TimeRecieved
        {
            get { return _timeRecieved; }
            private set { _timeRecieved = value; }
        }

        /// <summary>
        /// Stored in the base field _paHost. It is also the record used for security checks.
        /// </summary>
        private paMachineRecord _machine
        {
            get { return _paHost; }
            set { _paHost = value; }
        }

        public override ISecurableRecord SecurableRecord
        {
            get
            {
                return _machine;
            }
        }

        protected override void OnAfterPropertiesChanged(RecordPropertyUpdateContext context, RecordUpdateResult result)
        {
            base.OnAfterPropertiesChanged(context, result);

            string newValue;
            // A missing or empty user name in this update becomes "N/A". A name set earlier is
            // also overwritten when this update carries none.
            if (!context.HasStringUpdate("UserName", out newValue) || string.IsNullOrEmpty(newValue))
            {
                Properties["UserName"].Value = "N/A";
            }
            if (context.HasUpdateOn("EntryType"))
            {
                // An entry type that cannot be read falls back to Information, so EntryType is
                // never null after an EntryType update.
                this.EntryType = Properties["EntryType"].GetDBObject() as paELEntryType;
                if (this.EntryType == null)
                {
                    //we will set the default value
                    this.EntryType = new paELEntryType(paEventLogEntryType.Information);
                }
            }

            RecordProperty oProperty;
            if (context.HasUpdateOn("ObjectGuid"))
            {
                var guid = Convert.ToString(context.HashTable["ObjectGuid"]);
                // Throws FormatException if the incoming ObjectGuid is not a valid GUID string.
                recordGuid = new Guid(guid);
            }

            // Runs on every update so "object" always refers to this record.
            Properties["object"].Value = this;
            result.AddUpdatedProperty("object");

            if (Properties.TryGetValue("Message", out oProperty))
            {
                // The message is rebuilt from the insertion strings and raw message on every
                // update. It is capped at 2000 characters, so a 2500-character result keeps its
                // first 2000.
                var message = sxEventLogStripper.BuildEvnetLogMessageEx(InsertionStrings,
                    RawMessage); 
                oProperty.Value = message?.Length > 2000 ? message.Substring(0,2000) : message;
            }
        }

        #region paRecord Implementation

        public override string Identity
        {
            get { return string.Format("Event {0}, {1}", EventID, Source); }
        }

        public override eEntityType EntityType
        {
            get { return eEntityType.EventRecord; }
        }

        public override string sFolderPath
        {
            get
            {
                return _machinePath;
            }
        }

        #endregion paRecord Implementation

        #endregion Properties
    }

    /// <summary>
    /// A plain list of event records with no extra behaviour.
    /// </summary>
    public class paEventRecordSet : List<paEventRecord>
    {
        public paEventRecordSet()
        {
        }
    }
}
