namespace CalnoRix.RegMasterUI
{
    /// <summary>
    /// One row of the registry values comparison: a value as one machine (or user hive) has it.
    /// Kind is the index of the value type's icon; a hive without the value shows "N/A".
    /// </summary>
    public class ValueEntry
    {
        public ValueEntry(string registryKey, string registryValue, string sComputer, string sUser, string sDomain,
            string kind, string valueType, string data)
        {
            this.RegistryKey = registryKey;
            this.RegistryValue = registryValue;
            this.Computer = sComputer;
            this.User = sUser;
            this.Domain = sDomain;
            this.Kind = kind;
            this.ValueType = valueType;
            this.Data = data;
        }

        public string Kind { get; set; }

        public string Computer { get; set; }

        public string User { get; set; }

        public string Domain { get; set; }

        public string ValueType { get; set; }

        public string Data { get; set; }

        public string RegistryKey { get; set; }

        public string RegistryValue { get; set; }

        /// <summary>
        /// As KeyEntry.GetUniqueName: "PC1:CORP\bob" for a user hive, "PC1" for a machine.
        /// </summary>
        public string GetUniqueName()
        {
            if (!string.IsNullOrEmpty(User) || !string.IsNullOrEmpty(Domain))
            {
                return Computer + ":" + Domain + @"\" + User;
            }
            return Computer;
        }
    }
}
