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

        /// <summary>
        /// The kind a value type is named by in the type lists ("REG_SZ", "REG_DWORD", ...);
        /// Unknown for any other text.
        /// </summary>
        public static RegistryValueKind StringToRegistryValueKind(string kindText)
        {
            switch (kindText)
            {
                case "REG_SZ": return RegistryValueKind.String;
                case "REG_EXPAND_SZ": return RegistryValueKind.ExpandString;
                case "REG_BINARY": return RegistryValueKind.Binary;
                case "REG_DWORD": return RegistryValueKind.DWord;
                case "REG_MULTI_SZ": return RegistryValueKind.MultiString;
                case "REG_QWORD": return RegistryValueKind.QWord;
                default: return RegistryValueKind.Unknown;
            }
        }

        /// <summary>
        /// The same reading of a type name as StringToRegistryValueKind.
        /// </summary>
        public static RegistryValueKind ValueKindFromString(string kindText)
        {
            return StringToRegistryValueKind(kindText);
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
        /// The reverse of ObjectToString for a value typed as text: a DWORD or QWORD read unsigned,
        /// in hex when asked (empty text reads as 0, as the value editors take it), stored as int
        /// or long; a multi-string split into its lines; binary data read from hex bytes ("01 ff");
        /// any other kind the text itself. Text that is no number of the kind throws.
        /// </summary>
        public static object StringToObject(string text, string kindText, bool hex)
        {
            System.Globalization.NumberStyles styles = hex ? System.Globalization.NumberStyles.HexNumber : System.Globalization.NumberStyles.Integer;
            switch (StringToRegistryValueKind(kindText))
            {
                case RegistryValueKind.DWord:
                    return string.IsNullOrEmpty(text) ? 0 : unchecked((int)uint.Parse(text, styles, System.Globalization.CultureInfo.CurrentCulture));
                case RegistryValueKind.QWord:
                    return string.IsNullOrEmpty(text) ? 0L : unchecked((long)ulong.Parse(text, styles, System.Globalization.CultureInfo.CurrentCulture));
                case RegistryValueKind.MultiString:
                    return (text ?? string.Empty).Split(new[] { "\r\n" }, StringSplitOptions.None);
                case RegistryValueKind.Binary:
                    return (text ?? string.Empty).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(b => Convert.ToByte(b, 16)).ToArray();
                default:
                    return text;
            }
        }
    }
}
