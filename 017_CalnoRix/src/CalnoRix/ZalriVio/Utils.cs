using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using CalnoRix.ZalriVio.CommonTypes;

namespace CalnoRix.ZalriVio
{
    /// <summary>
    /// Checks of this machine and account that the console's start makes.
    /// </summary>
    public static class Utils
    {
        private const string NdpV4FullKey = @"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full";
        private const string FipsPolicyKey = @"SYSTEM\CurrentControlSet\Control\Lsa\FipsAlgorithmPolicy";

        /// <summary>
        /// The lowest "Release" value that the framework's setup writes for each version.
        /// </summary>
        private const int Release4_8 = 528040;

        /// <summary>
        /// True unless Windows' FIPS policy ("Enabled" under the LSA FipsAlgorithmPolicy key) is on.
        /// </summary>
        public static bool ValidateFIBS()
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(FipsPolicyKey))
            {
                object enabled = key == null ? null : key.GetValue("Enabled");
                return enabled == null || Convert.ToInt32(enabled) == 0;
            }
        }

        /// <summary>
        /// True when the framework setup's "Release" value in the registry is at least the one of
        /// the version asked for.
        /// </summary>
        public static bool IsFrameWorkInstalledLocaly(eFrameworkVersionFlags version)
        {
            int required;
            switch (version)
            {
                case eFrameworkVersionFlags.v4_8:
                    required = Release4_8;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("version", version, "Unknown framework version");
            }

            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(NdpV4FullKey))
            {
                object release = key == null ? null : key.GetValue("Release");
                return release != null && Convert.ToInt32(release) >= required;
            }
        }

        private const int PT_TEMPORARY = 0x00000001;
        private const int PT_MANDATORY = 0x00000004;

        [DllImport("userenv.dll", SetLastError = true)]
        private static extern bool GetProfileType(out int dwFlags);

        /// <summary>
        /// True when Windows loaded the user's profile as a temporary or mandatory one. Where
        /// Windows profiles don't exist (no userenv.dll) there is no such profile.
        /// </summary>
        public static bool IsTemporaryOrMandatoryProfile()
        {
            int flags;
            try
            {
                if (!GetProfileType(out flags))
                    return false;
            }
            catch (DllNotFoundException)
            {
                return false;
            }
            catch (EntryPointNotFoundException)
            {
                return false;
            }
            return (flags & (PT_TEMPORARY | PT_MANDATORY)) != 0;
        }

        /// <summary>
        /// True when the signed-in account belongs to this machine rather than to a domain.
        /// </summary>
        public static bool IsLocalUser()
        {
            return string.Equals(Environment.UserDomainName, Environment.MachineName, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Loads an assembly that default probing did not find from the program's own folder, by
        /// its simple name, whatever version was asked for.
        /// </summary>
        public static void AttachAssemblyResolve()
        {
            AppDomain.CurrentDomain.AssemblyResolve -= ResolveFromProgramFolder;
            AppDomain.CurrentDomain.AssemblyResolve += ResolveFromProgramFolder;
        }

        private static Assembly ResolveFromProgramFolder(object sender, ResolveEventArgs args)
        {
            string name = new AssemblyName(args.Name).Name;
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            foreach (string extension in new[] { ".dll", ".exe" })
            {
                string path = Path.Combine(folder, name + extension);
                if (File.Exists(path))
                    return Assembly.LoadFrom(path);
            }
            return null;
        }
    }
}
