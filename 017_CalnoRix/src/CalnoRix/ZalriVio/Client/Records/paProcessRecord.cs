namespace CalnoRix.ZalriVio.Client.Records
{
    using System;

    using CalnoRix.ZalriVio.Client.Records.DB;

    /// <summary>Represents a process, a machine sub-resource that runs in one of its sessions.</summary>
    public class paProcessRecord : paMachineResourceRecord
    {
        /// <summary>Initializes a new instance from the DB creation parameters.</summary>
        public paProcessRecord(ProcessRecordCreationParams param)
            : base(param)
        {
            SessionRecord = param.Session;
            AccountId = param.AccountId;
            ExecutionId = param.ExecutableId;
            oData = new paProcessRecordData(this);
        }

        public override eEntityType EntityType
        {
            get { return eEntityType.Process; }
        }

        /// <summary>Gets or sets the process data.</summary>
        public paProcessRecordData oData
        {
            get { return (paProcessRecordData)this.EP; }
            set { this.EP = value; }
        }

        /// <summary>Gets the session the process runs in; null for a process outside sessions.</summary>
        public paSessionRecord SessionRecord { get; internal set; }

        /// <summary>Gets the hash of the account the process runs as.</summary>
        public Guid AccountId { get; private set; }

        /// <summary>Gets the hash of the executable (name and product version).</summary>
        public Guid ExecutionId { get; private set; }

        /// <summary>Gets or sets whether the process's CPU is being throttled.</summary>
        public bool CPUThrottling { get; set; }

        /// <summary>Gets the process id; null while the record has no value for it.</summary>
        public int? iPID
        {
            get
            {
                if (Properties == null || !Properties.TryGetValue("iPID", out var property) || property.Value == null)
                    return null;
                return Convert.ToInt32(property.Value);
            }
        }

        public int PID
        {
            get { return oData.iPID; }
        }

        public string ProcessName
        {
            get { return oData.sName; }
        }

        public string ComputerName
        {
            get { return oData.sServerName; }
        }

        /// <summary>Gets the account the process runs as.</summary>
        public string UserName
        {
            get { return oData.sAccount; }
        }

        public override string Identity
        {
            get
            {
                return "Process: " + oData.sName + " (" + oData.iPID + ")" +
                       (oMachine != null ? " on Computer: " + oMachine.Identity + "." : string.Empty);
            }
        }

        /// <summary>The resource id of a process is its process id.</summary>
        public override int GetResourceId()
        {
            return oData.iPID;
        }

        public string TryGetPropertiesValue(string colName)
        {
            if (!Properties.TryGetValue(colName, out var prop))
            {
                return string.Empty;
            }

            return prop.Value?.ToString();
        }
    }
}
