using System;

namespace CalnoRix.ZalriVio.Hypervisors
{
    /// <summary>
    /// One library file that an agent's hypervisor extension needs: the file name it is saved
    /// under, its full assembly name and the file's bytes.
    /// </summary>
    [Serializable]
    public class ExtensionAssemblyData
    {
        public string FileName { get; set; }

        public string AssemblyName { get; set; }

        public byte[] Content { get; set; }
    }
}
