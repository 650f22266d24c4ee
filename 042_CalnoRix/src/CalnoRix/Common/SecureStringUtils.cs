/*
 * Converts between UTF-16LE byte arrays and SecureString, clearing each plain-text copy it makes
 * along the way. The two methods are inverses, so bytes from GetByteArrFromSecureString can be fed
 * back to GetSecureStringFromByteArr.
 */
namespace CalnoRix.Common
{
    using System;
    using System.Runtime.InteropServices;
    using System.Security;
    using System.Text;

    public class SecureStringUtils
    {
        public static SecureString GetSecureStringFromByteArr(byte[] arr)
        {
            SecureString strSecure = new SecureString();
            char[] chars = Encoding.Unicode.GetChars(arr);
            for (int i = 0; i < chars.Length; i++)
            {
                strSecure.AppendChar(chars[i]);
                chars[i] = '\0';
            }
            // The caller's array is zeroed as well, so its contents cannot be read again after
            // this call.
            for (int j = 0; j < arr.Length; j++)
            {
                arr[j] = 0;
            }
            return strSecure;
        }

        public static byte[] GetByteArrFromSecureString(SecureString data)
        {
            byte[] buffer = new byte[data.Length * 2];
            IntPtr bstr = Marshal.SecureStringToCoTaskMemUnicode(data);
            try
            {
                Marshal.Copy(bstr, buffer, 0, buffer.Length);
            }
            finally
            {
                // Being in finally, this zeroes the unmanaged copy even when Marshal.Copy throws.
                Marshal.ZeroFreeCoTaskMemUnicode(bstr);
            }
            return buffer;
        }
    }
}
