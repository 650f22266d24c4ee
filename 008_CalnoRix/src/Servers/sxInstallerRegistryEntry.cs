using Microsoft.Win32;

namespace CalnoRix.Servers
{
    // Summary:
    //      A registry value that sxInstallerCommand sets on the remote server at installation.
    //      The installer rewrites a CurrentUser entry to the user's branch of Users, so the
    //      hive and the subkey can be changed after creation.
    public class sxInstallerRegistryEntry
    {
        private RegistryHive _eRegHive;
        private string _sSubKey;
        private string _sKeyName;
        private object _oValue;
        private RegistryValueKind _oValKind = RegistryValueKind.Unknown;    // Unknown: the kind follows the value's type, as in RegistryKey.SetValue(name, value)

        public sxInstallerRegistryEntry(RegistryHive RegHive, string SubKey, string KeyName, object Value)
        {
            _eRegHive = RegHive;
            _sSubKey = SubKey;
            _sKeyName = KeyName;
            _oValue = Value;
        }

        public RegistryHive RegHive
        {
            get { return _eRegHive; }
            set { _eRegHive = value; }
        }

        public string sSubKey
        {
            get { return _sSubKey; }
            set { _sSubKey = value; }
        }

        public string sKeyName
        {
            get { return _sKeyName; }
        }

        public object Value
        {
            get { return _oValue; }
        }

        public RegistryValueKind oValKind
        {
            get { return _oValKind; }
        }
    }
}
