// Stands in for PSSnapInInfo of Windows PowerShell's System.Management.Automation: a snap-in as it
// is registered under HKLM\SOFTWARE\Microsoft\PowerShell\1\PowerShellSnapIns\<name>.
using System;
using System.IO;
using Microsoft.Win32;

namespace System.Management.Automation
{
    public class PSSnapInInfo
    {
        internal const string RegistryPath = @"SOFTWARE\Microsoft\PowerShell\1\PowerShellSnapIns";

        private PSSnapInInfo(string name, string assemblyName, string moduleName)
        {
            Name = name;
            AssemblyName = assemblyName;
            ModuleName = moduleName;
        }

        public string Name { get; }

        public string AssemblyName { get; }

        /// <summary>
        /// The path of the snap-in's assembly.
        /// </summary>
        public string ModuleName { get; }

        /// <summary>
        /// Reads a registered snap-in, as Windows PowerShell does: a name that is not registered,
        /// or a key without its assembly's path, throws PSArgumentException.
        /// </summary>
        internal static PSSnapInInfo Read(string name)
        {
            if (string.IsNullOrEmpty(name))
                throw new PSArgumentNullException(nameof(name));
            using (var key = Registry.LocalMachine.OpenSubKey(RegistryPath + @"\" + name))
            {
                if (key == null)
                    throw new PSArgumentException($"The Windows PowerShell snap-in '{name}' is not installed on this computer.", nameof(name));
                var moduleName = key.GetValue("ModuleName") as string;
                var applicationBase = key.GetValue("ApplicationBase") as string;
                if (string.IsNullOrEmpty(moduleName))
                    throw new PSArgumentException($"Mandatory property ModuleName not present for the snap-in registry key {key.Name}.", nameof(name));
                if (!Path.IsPathRooted(moduleName) && !string.IsNullOrEmpty(applicationBase))
                    moduleName = Path.Combine(applicationBase, moduleName);
                return new PSSnapInInfo(name, key.GetValue("AssemblyName") as string, moduleName);
            }
        }
    }
}
