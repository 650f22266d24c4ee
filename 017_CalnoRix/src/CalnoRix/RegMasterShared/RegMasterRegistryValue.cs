using Microsoft.Win32;

namespace CalnoRix.RegMasterShared
{
    /// <summary>
    /// One registry value as the registry dashboard reads and writes it: its name, data and kind.
    /// </summary>
    public class RegMasterRegistryValue
    {
        public string Name { get; set; }

        public object Value { get; set; }

        public RegistryValueKind Kind { get; set; }
    }
}
