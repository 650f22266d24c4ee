/*
 * Holds the settings for a VM creation request. Its snake_case property names are what a
 * serializer would output without attributes. Each property reads and writes its private field
 * directly with no checks, so zero counts, empty names and null lists are all accepted as given.
 */
using System.Collections.Generic;

namespace NutanixDomain
{
    public class VmCreateSpec
    {
        private string _description;
        private int _memoryMb;

        private string _name;

        private int _numCoresPerVcpu;
        private int _numVcpus;
        /// <summary>
        /// The disk and NIC lists stay null until a caller assigns them, because no constructor
        /// creates them.
        /// </summary>
        private List<VmDisk> _vmDisks;

        private int _vmLogicalTimestamp;

        private List<VmNic> _vmNics;

        public string description
        {
            get => _description;
            set => _description = value;
        }

        public int memory_mb
        {
            get => _memoryMb;
            set => _memoryMb = value;
        }
        public string name
        {
            get => _name;
            set => _name = value;
        }
        public int num_cores_per_vcpu
        {
            get => _numCoresPerVcpu;
            set => _numCoresPerVcpu = value;
        }
        public int num_vcpus
        {
            get => _numVcpus;
            set => _numVcpus = value;
        }
        public List<VmDisk> vm_disks
        {
            get => _vmDisks;
            set => _vmDisks = value;
        }
        public int vm_logical_timestamp
        {
            get => _vmLogicalTimestamp;
            set => _vmLogicalTimestamp = value;
        }
        public List<VmNic> vm_nics
        {
            get => _vmNics;
            set => _vmNics = value;
        }
    }
}
