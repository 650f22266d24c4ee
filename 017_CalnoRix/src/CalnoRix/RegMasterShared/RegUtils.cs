using System;
using System.Linq;
using Microsoft.Win32;

namespace CalnoRix.RegMasterShared
{
    /// <summary>
    /// Helpers for registry keys and for their paths written with backslashes.
    /// </summary>
    public static class RegUtils
    {
        /// <summary>
        /// The last part of a path: the key's own name, or the whole text when it has no backslash.
        /// </summary>
        public static string GetKeyNameFromPath(this string path)
        {
            return path.Substring(path.TrimEnd('\\').LastIndexOf('\\') + 1).TrimEnd('\\');
        }

        /// <summary>
        /// Whether the key holds a value of that name (names compare as the registry does,
        /// ignoring case).
        /// </summary>
        public static bool ValueExists(this RegistryKey key, string valueName)
        {
            return key.GetValueNames().Contains(valueName, StringComparer.OrdinalIgnoreCase);
        }
    }
}
