/*
 * Helpers for a named pipe binding and for turning passwords into storable strings. ProtectString
 * and UnProtectString are inverses: UTF-16 text is encrypted with Windows DPAPI in LocalMachine
 * scope and Base64-encoded. Any process on the same machine can therefore decrypt it, but another
 * machine cannot. ProtectPassword chains SecureStringToString into ProtectString.
 */
using System;
using System.Security;
using System.ServiceModel;
using System.Text;

namespace ZalriVio.PowerShell.Common
{
    public class PowerShellUtils
    {
        public static NetNamedPipeBinding PipeBinding
        {
            get
            {
                // Each get builds a new binding. 2147483647 is int.MaxValue, which lifts the
                // message, buffer and reader quota limits, and connections are capped at 20.
                return new NetNamedPipeBinding
                {
                    MaxReceivedMessageSize = 2147483647,
                    MaxBufferSize = 2147483647,
                    MaxBufferPoolSize = 2147483647,
                    ReaderQuotas =
                    {
                        MaxArrayLength = 2147483647,
                        MaxStringContentLength = 2147483647,
                        MaxBytesPerRead = 2147483647,
                    },
                    MaxConnections = 20
                };
            }
        }

        /// <summary>
        /// UnProtect string
        ///  - protect as LocalMachine, win 7 compatibility
        /// </summary>
        public static string UnProtectString(string str)
        {
            if (str == null) return null;
            // Throws if str is not valid Base64, or if it was protected on a different machine.
            return Encoding.Unicode.GetString(System.Security.Cryptography.ProtectedData.Unprotect(Convert.FromBase64String(str), null,
                System.Security.Cryptography.DataProtectionScope.LocalMachine));
        }

        /// <summary>
        /// Protect string
        ///  - protect as LocalMachine, win 7 compatibility
        /// </summary>
        public static string ProtectString(string str)
        {
            if (str == null) return null;
            return Convert.ToBase64String(System.Security.Cryptography.ProtectedData.Protect(Encoding.Unicode.GetBytes(str), null,
                System.Security.Cryptography.DataProtectionScope.LocalMachine));
        }

        public static string ProtectPassword(SecureString str)
        {
            if (str == null) return null;
            return PowerShellUtils.ProtectString(SecureStringToString(str));
        }

        public static string SecureStringToString(SecureString passwd)
        {
            // A null SecureString gives an empty string here, but ProtectPassword returns null for
            // null before reaching this.
            if (passwd == null) return String.Empty;
            IntPtr bstr = IntPtr.Zero;
            try
            {
                bstr = System.Runtime.InteropServices.Marshal.SecureStringToBSTR(passwd);
                return System.Runtime.InteropServices.Marshal.PtrToStringBSTR(bstr);
            }
            finally
            {
                // The unmanaged plain-text copy is freed even when the conversion throws.
                if (bstr != IntPtr.Zero)
                    System.Runtime.InteropServices.Marshal.FreeBSTR(bstr);
            }
        }

    }
}
