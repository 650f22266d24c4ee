namespace CalnoRix.ZalriVio.Client.Records
{
    using System;
    using log4net;

    using CalnoRix.ZalriVio.Schema.Properties;
    using CalnoRix.ZalriVio.Client.Records.DB;
    using CalnoRix.Collections;

    /// <summary>A paClient.Common hypervisor resource record.</summary>
    public abstract class paHypervisorResourceRecord : paRecord
    {
        private paHypervisorConnection _hypervisor;

        public paHypervisorResourceRecord(HypervisorResourceCreationParam p) : base(p)
        {
            Hypervisor = p.Connection;
            // This must follow the assignment above, because the owner captures Hypervisor. With a
            // null connection, the owner's Guid reads as empty while GetDataCollectorId below
            // throws.
            oOwnerMachine = new HypervisorOwner(Hypervisor);
        }
        
        public override Guid GetDataCollectorId() { return Hypervisor.GetDataCollectorId(); }

        /// <summary>Gets or sets the hypervisor.</summary>
        /// <value>Returns the hypervisor connection.</value>
        public paHypervisorConnection Hypervisor { get { return _hypervisor; } private set { _hypervisor = value; } }

        /// <summary>
        /// Security is checked against the connection, so every resource record shares its
        /// hypervisor's permissions.
        /// </summary>
        public override CalnoRix.ZalriVio.Client.SecurityPolicy.ISecurableRecord SecurableRecord { get { return Hypervisor; } }
        
        /// <summary>Gets the vm name (takes the vmName property).</summary>
        /// <value>Returns the name of the name (the value of the <code>vmName</code> property).</value>
        public override string NameColumn { get { return this.Properties["vmName"].Value.ToString(); } }
    }
}
