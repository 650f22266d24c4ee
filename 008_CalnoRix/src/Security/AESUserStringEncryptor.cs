/*
 * Makes the vector depend on the OS account name, so text decrypts only under a matching user
 * name.
 */
using System;
using System.Text;

namespace CalnoRix.Security
{
    public class AESUserStringEncryptor : AESStringEncryptor
    {
        public AESUserStringEncryptor()
        {

        }

        protected override byte[] GetVector()
        {
            return GetUserVector();
        }

        /// <summary>
        /// Uses the name's first 16 UTF-16 bytes (eight characters) and zero-fills the rest.
        /// </summary>
        public byte[] GetUserVector()
        {
            string user = Environment.UserName;
            byte[] arr = new byte[16];
            byte[] arrOrigin = Encoding.Unicode.GetBytes(user);
            for (int i = 0; i < arr.Length && i < arrOrigin.Length; i++)
                arr[i] = arrOrigin[i];
            return arr;
        }
    }
}
