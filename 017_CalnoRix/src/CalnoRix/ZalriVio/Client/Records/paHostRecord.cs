namespace CalnoRix.ZalriVio.Client.Records
{
    using System.Collections.Concurrent;

    using CalnoRix.ZalriVio.Client.Records.DB;
    using CalnoRix.ZalriVio.Client.Records.Hypervisors;

    /// <summary>
    /// A hypervisor host. It sits in a host container of its hypervisor (a cluster, a data centre
    /// or the connection itself) and keeps the virtual machines that currently run on it.
    /// </summary>
    public class paHostRecord : paHypervisorResourceRecord
    {
        private readonly ConcurrentDictionary<string, paVirtualMachineRecord> _virtualMachines =
            new ConcurrentDictionary<string, paVirtualMachineRecord>();

        public paHostRecord(HostRecordCreationParams p) : base(p)
        {
            Parent = p.HierarchalAssociation as paHypervisorHostContainter;
            oData = new paHostRecordData(this);
        }

        public override eEntityType EntityType
        {
            get { return eEntityType.Hosts; }
        }

        public override string Identity
        {
            get { return "Host " + oData.Name; }
        }

        /// <summary>A host is named by its Name property.</summary>
        public override string NameColumn
        {
            get { return oData.Name; }
        }

        public paHostRecordData oData { get; private set; }

        /// <summary>Gets the container the host sits in.</summary>
        public paHypervisorHostContainter Parent { get; private set; }

        /// <summary>Gets the virtual machines running on the host, by record id.</summary>
        public ConcurrentDictionary<string, paVirtualMachineRecord> VirtualMachines
        {
            get { return _virtualMachines; }
        }

        /// <summary>Moves the host to another container.</summary>
        public void AssociateToParent(paHypervisorHostContainter parent)
        {
            Parent = parent;
        }

        public void AddGuestRecord(paVirtualMachineRecord vm)
        {
            _virtualMachines[vm.ID] = vm;
        }

        public void RemoveGuestRecord(paVirtualMachineRecord vm)
        {
            paVirtualMachineRecord removed;
            _virtualMachines.TryRemove(vm.ID, out removed);
        }
    }
}
