using System;
using System.Globalization;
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

        /// <summary>
        /// The path with its last part (the key's own name) replaced by another name:
        /// "Software\X\Old" and "New" give "Software\X\New"; a path of one part gives the name.
        /// </summary>
        public static string ReplaceKeyNameInPath(string path, string newName)
        {
            int slash = path.TrimEnd('\\').LastIndexOf('\\');
            return slash < 0 ? newName : path.Substring(0, slash + 1) + newName;
        }

        /// <summary>
        /// The value kind of a registry type name as the value editors list it (REG_BINARY,
        /// REG_DWORD, REG_EXPAND_SZ, REG_MULTI_SZ, REG_QWORD, REG_SZ, REG_NONE); Unknown for any other.
        /// </summary>
        public static RegistryValueKind ValueKindFromString(string kind)
        {
            switch (kind)
            {
                case "REG_BINARY": return RegistryValueKind.Binary;
                case "REG_DWORD": return RegistryValueKind.DWord;
                case "REG_EXPAND_SZ": return RegistryValueKind.ExpandString;
                case "REG_MULTI_SZ": return RegistryValueKind.MultiString;
                case "REG_QWORD": return RegistryValueKind.QWord;
                case "REG_SZ": return RegistryValueKind.String;
                case "REG_NONE": return RegistryValueKind.None;
                default: return RegistryValueKind.Unknown;
            }
        }

        /// <summary>
        /// The name of a kind in the type lists ("REG_SZ", ...); empty for a kind they do not hold.
        /// </summary>
        public static string RegistryValueKindToString(RegistryValueKind kind)
        {
            switch (kind)
            {
                case RegistryValueKind.String: return "REG_SZ";
                case RegistryValueKind.ExpandString: return "REG_EXPAND_SZ";
                case RegistryValueKind.Binary: return "REG_BINARY";
                case RegistryValueKind.DWord: return "REG_DWORD";
                case RegistryValueKind.MultiString: return "REG_MULTI_SZ";
                case RegistryValueKind.QWord: return "REG_QWORD";
                default: return string.Empty;
            }
        }

        /// <summary>
        /// The value kind of a registry type name; the same as ValueKindFromString.
        /// </summary>
        public static RegistryValueKind StringToRegistryValueKind(string kind)
        {
            return ValueKindFromString(kind);
        }

        /// <summary>
        /// A value's data read back from the text ObjectToString writes, for the named registry type:
        /// a DWORD or QWORD unsigned, in hex digits when asked (without "0x"), kept as the int or
        /// long the registry hands back; a multi-string one line to a string; binary data as hex
        /// bytes ("01 ff"); a string as it is. Throws when the text is not data of that type.
        /// </summary>
        public static object StringToObject(string text, string kind, bool isHex)
        {
            NumberStyles styles = isHex ? NumberStyles.HexNumber : NumberStyles.Integer;
            switch (ValueKindFromString(kind))
            {
                case RegistryValueKind.DWord:
                    return unchecked((int)uint.Parse(text, styles, CultureInfo.CurrentCulture));
                case RegistryValueKind.QWord:
                    return unchecked((long)ulong.Parse(text, styles, CultureInfo.CurrentCulture));
                case RegistryValueKind.MultiString:
                    return text.Split(new[] { "\r\n" }, StringSplitOptions.None);
                case RegistryValueKind.Binary:
                    return text.Split(new[] { ' ', '-' }, StringSplitOptions.RemoveEmptyEntries)
                        .Select(b => byte.Parse(b, NumberStyles.HexNumber, CultureInfo.InvariantCulture)).ToArray();
                case RegistryValueKind.String:
                case RegistryValueKind.ExpandString:
                    return text;
                default:
                    throw new ArgumentException("Not a registry value type: " + kind);
            }
        }
    }
}
