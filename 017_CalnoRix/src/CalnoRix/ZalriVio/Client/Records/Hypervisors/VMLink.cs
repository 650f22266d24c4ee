/*
 * Holds one link found by VirtualMachineLinker: the shared MAC address and the machine and virtual
 * machine records it joins. The linker fills the properties after construction, and either record
 * stays null when the matching member is not of the expected record type.
 */
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Records;

namespace CalnoRix.ZalriVio.Client.Records.Hypervisors
{
    public class VMLink
    {
        MacAddress m_macAddress;
        paMachineRecord m_machine;
        paVirtualMachineRecord m_vm;

        static readonly log4net.ILog              Logger = log4net.LogManager.GetLogger("CalnoRix.ZalriVio.Client.Records.Hypervisors.VMLink");

        public MacAddress MacAddress
        {
            get { return m_macAddress; }
            set { m_macAddress = value; }
        }

        public paMachineRecord Machine
        {
            get { return m_machine; }
            set { m_machine = value; }
        }

        public paVirtualMachineRecord VM
        {
            get { return m_vm; }
            set { m_vm = value; }
        }

        public void Attach(CacheChanges delta)
        {
           
        }

        public void Detach(CacheChanges delta)
        {
          
        }

    }
}
