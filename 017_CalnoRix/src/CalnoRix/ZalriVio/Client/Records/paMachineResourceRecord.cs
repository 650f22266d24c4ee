namespace CalnoRix.ZalriVio.Client.Records
{
    using System;

    using CalnoRix.ZalriVio.Client.Records.DB;
    using CalnoRix.ZalriVio.Client.SecurityPolicy;
    using CalnoRix.ZalriVio.Schema;

    /// <summary>
    /// A record that lives on one machine (a process, a session, a disk, a service...). It is
    /// collected by that machine's agent and secured by the machine, and it keeps its typed data
    /// view in EP.
    /// </summary>
    public abstract class paMachineResourceRecord : paRecord
    {
        private paMachineRecord _machine;

        /// <summary>Creates the record from the DB creation parameters, on their machine.</summary>
        protected paMachineResourceRecord(MachineResourceCreationParam param)
            : base(param)
        {
            _machine = param.Machine;
        }

        /// <summary>Creates the record from code, on the given machine.</summary>
        protected paMachineResourceRecord(paMachineRecord machine, RecordCreationParams p = null)
            : base(p)
        {
            _machine = machine;
        }

        /// <summary>Gets the machine the resource lives on.</summary>
        public paMachineRecord oMachine
        {
            get { return _machine; }
        }

        /// <summary>Gets or sets the typed data view of the record.</summary>
        public object EP { get; set; }

        /// <summary>Gets the id of the resource on its machine.</summary>
        public abstract int GetResourceId();

        /// <summary>Gets the resource's own guid, the record's guid.</summary>
        public Guid ResourceGuid
        {
            get { return recordGuid; }
        }

        public override ISecurableRecord SecurableRecord
        {
            get { return oMachine; }
        }

        public override Guid GetDataCollectorId()
        {
            return oMachine != null ? oMachine.GetDataCollectorId() : base.GetDataCollectorId();
        }

        /// <summary>
        /// Sets one field before the record is added to the DB.
        /// </summary>
        public void SetPropertyData(string propertyName, object value)
        {
            var data = new ZalriVioRecordData(EntityName, ID);
            data.AddOrUpdateProperty(propertyName, value);
            UpdateRecordData(data);
        }
    }
}
