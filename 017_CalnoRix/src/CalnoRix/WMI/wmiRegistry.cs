using System;
using System.ComponentModel;
using System.Management;
using Microsoft.Win32;
using CalnoRix.Security;

namespace CalnoRix.WMI
{
    /// <summary>
    /// The registry of a machine, read and written through WMI (the StdRegProv class of
    /// root\default) under the given credentials. A call that StdRegProv answers with an error
    /// throws a Win32Exception carrying that error code (2 when the key or value is missing).
    /// </summary>
    public class wmiRegistry
    {
        private readonly string _machine;
        private readonly ManagementClass _registry;

        /// <summary>
        /// The machine is reached by the name given; the domain its user context names is not
        /// needed for that.
        /// </summary>
        public wmiRegistry(string machine, string domain, IsxCredential credential)
        {
            _machine = machine;

            ConnectionOptions options = new ConnectionOptions();
            options.Authentication = AuthenticationLevel.PacketPrivacy;
            options.Impersonation = ImpersonationLevel.Impersonate;
            // With no credentials the connection runs as the calling process identity.
            if (credential != null)
            {
                credential.ApplyDomainCredentials(options);
            }

            ManagementScope scope = new ManagementScope(string.Format(@"\\{0}\root\default", machine), options);
            _registry = new ManagementClass(scope, new ManagementPath("StdRegProv"), null);
        }

        /// <summary>
        /// Creates the key and any missing parent keys; an existing key is left as it is.
        /// </summary>
        public void CreateSubKey(RegistryHive hive, string subKey)
        {
            Invoke("CreateKey", hive, subKey, null, null, null);
        }

        /// <summary>
        /// Writes the value as the given kind: DWord and QWord values are converted to numbers (true
        /// gives 1), MultiString takes a string array and Binary a byte array.
        /// </summary>
        public void SetRegValue(RegistryHive hive, string subKey, string valueName, object value, RegistryValueKind kind)
        {
            switch (kind)
            {
                case RegistryValueKind.String:
                    Invoke("SetStringValue", hive, subKey, valueName, "sValue", Convert.ToString(value));
                    break;
                case RegistryValueKind.ExpandString:
                    Invoke("SetExpandedStringValue", hive, subKey, valueName, "sValue", Convert.ToString(value));
                    break;
                case RegistryValueKind.DWord:
                    Invoke("SetDWORDValue", hive, subKey, valueName, "uValue", Convert.ToUInt32(value));
                    break;
                case RegistryValueKind.QWord:
                    Invoke("SetQWORDValue", hive, subKey, valueName, "uValue", Convert.ToUInt64(value));
                    break;
                case RegistryValueKind.MultiString:
                    Invoke("SetMultiStringValue", hive, subKey, valueName, "sValue", (string[])value);
                    break;
                case RegistryValueKind.Binary:
                    Invoke("SetBinaryValue", hive, subKey, valueName, "uValue", (byte[])value);
                    break;
                default:
                    throw new NotSupportedException("Registry values of kind " + kind + " cannot be written through WMI.");
            }
        }

        /// <summary>
        /// Reads the value, which is expected to be of the given kind.
        /// </summary>
        public object GetRegValue(RegistryHive hive, string subKey, string valueName, RegistryValueKind kind)
        {
            switch (kind)
            {
                case RegistryValueKind.String:
                    return Invoke("GetStringValue", hive, subKey, valueName, null, null)["sValue"];
                case RegistryValueKind.ExpandString:
                    return Invoke("GetExpandedStringValue", hive, subKey, valueName, null, null)["sValue"];
                case RegistryValueKind.DWord:
                    return Invoke("GetDWORDValue", hive, subKey, valueName, null, null)["uValue"];
                case RegistryValueKind.QWord:
                    return Invoke("GetQWORDValue", hive, subKey, valueName, null, null)["uValue"];
                case RegistryValueKind.MultiString:
                    return Invoke("GetMultiStringValue", hive, subKey, valueName, null, null)["sValue"];
                case RegistryValueKind.Binary:
                    return Invoke("GetBinaryValue", hive, subKey, valueName, null, null)["uValue"];
                default:
                    throw new NotSupportedException("Registry values of kind " + kind + " cannot be read through WMI.");
            }
        }

        /// <summary>
        /// Deletes the key with all its subkeys; StdRegProv deletes only keys without subkeys, so
        /// the subkeys are deleted first, deepest first.
        /// </summary>
        public void DeleteRegistryKeyTree(RegistryHive hive, string subKey)
        {
            string[] subKeyNames = (string[])Invoke("EnumKey", hive, subKey, null, null, null)["sNames"];
            if (subKeyNames != null)
            {
                foreach (string subKeyName in subKeyNames)
                {
                    DeleteRegistryKeyTree(hive, subKey + "\\" + subKeyName);
                }
            }

            Invoke("DeleteKey", hive, subKey, null, null, null);
        }

        private ManagementBaseObject Invoke(string method, RegistryHive hive, string subKey, string valueName, string dataParameter, object data)
        {
            ManagementBaseObject inParams = _registry.GetMethodParameters(method);
            inParams["hDefKey"] = unchecked((uint)hive);
            inParams["sSubKeyName"] = subKey;
            if (valueName != null)
            {
                inParams["sValueName"] = valueName;
            }
            if (dataParameter != null)
            {
                inParams[dataParameter] = data;
            }

            ManagementBaseObject outParams = _registry.InvokeMethod(method, inParams, null);
            uint returnValue = Convert.ToUInt32(outParams["ReturnValue"]);
            if (returnValue != 0)
            {
                throw new Win32Exception((int)returnValue, string.Format("{0} of '{1}' on machine {2} failed with error {3}.", method, subKey, _machine, returnValue));
            }
            return outParams;
        }
    }
}
