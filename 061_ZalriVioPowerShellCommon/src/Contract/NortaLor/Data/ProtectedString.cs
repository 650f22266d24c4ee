/*
 * Carries a secret as Base64 text of DPAPI-protected UTF-16 bytes. FromSecureString encrypts with
 * LocalMachine scope, and GetPlainText reverses it. Only Cypher is serialized, so the secret reads
 * back only where that machine's DPAPI key can unprotect it.
 */
using ProtoBuf;
using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Cryptography;
using System.Text;

namespace ZalriVio.PowerShell.Common.Contract.NortaLor.Data
{
    [DataContract, ProtoContract]
    public class ProtectedString
    {
        [DataMember]
        [ProtoMember(1)]
        public string Cypher { get; set; }
        
        /// <summary>
        /// For example, a 3-character secret becomes 6 UTF-16 bytes, is protected with no extra
        /// entropy, and is stored as Base64.
        /// </summary>
        public static ProtectedString FromSecureString(SecureString str)
        {
            return new ProtectedString()
            {
                Cypher = Convert.ToBase64String(ProtectedData.Protect(Encoding.Unicode.GetBytes(SecureStringToString(str)), 
                    null, 
                    DataProtectionScope.LocalMachine))
            };            
        }

        public string GetPlainText()
        {
            // A null or empty Cypher returns an empty string instead of failing in Base64
            // decoding.
            if(string.IsNullOrEmpty(Cypher))
            {
                return string.Empty;
            }
            return Encoding.Unicode.GetString(ProtectedData.Unprotect(Convert.FromBase64String(Cypher), null, DataProtectionScope.LocalMachine));
        }

        static string SecureStringToString(SecureString passwd)
        {
            IntPtr valuePtr = IntPtr.Zero;
            try
            {
                valuePtr = Marshal.SecureStringToBSTR(passwd);
                return Marshal.PtrToStringBSTR(valuePtr);
            }
            finally
            {
                // If SecureStringToBSTR throws, valuePtr is still zero, so nothing is freed.
                if (valuePtr != IntPtr.Zero)
                {
                    Marshal.FreeBSTR(valuePtr);
                }
            }
        }
    }
}
