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

        /// <summary>
        /// The root of a key path: "HKEY_LOCAL_MACHINE" for "HKEY_LOCAL_MACHINE\Software\X".
        /// </summary>
        public static string GetRoot(string path)
        {
            int slash = path.IndexOf('\\');
            return slash < 0 ? path : path.Substring(0, slash);
        }

        /// <summary>
        /// A key path without its root: "Software\X" for "HKEY_LOCAL_MACHINE\Software\X"; empty for a root.
        /// </summary>
        public static string RemoveRoot(string path)
        {
            int slash = path.IndexOf('\\');
            return slash < 0 ? string.Empty : path.Substring(slash + 1);
        }

        /// <summary>
        /// A value's data as text: a DWORD or QWORD unsigned, in hex as "0x" and 8 or 16 digits when
        /// asked; the lines of a multi-string one to a line; binary data as hex bytes ("01 ff"), or
        /// read as a registry (UTF-16) string when asked; any other value as it prints.
        /// </summary>
        public static string ObjectToString(object value, bool dwordAsHex, bool binaryAsString)
        {
            if (value is int)
                return dwordAsHex ? "0x" + ((uint)(int)value).ToString("x8") : ((uint)(int)value).ToString();
            if (value is long)
                return dwordAsHex ? "0x" + ((ulong)(long)value).ToString("x16") : ((ulong)(long)value).ToString();
            string[] lines = value as string[];
            if (lines != null)
                return string.Join("\r\n", lines);
            byte[] bytes = value as byte[];
            if (bytes != null)
                return binaryAsString ? System.Text.Encoding.Unicode.GetString(bytes).TrimEnd('\0') : BitConverter.ToString(bytes).Replace('-', ' ');
            return value == null ? string.Empty : value.ToString();
        }
    }
}
