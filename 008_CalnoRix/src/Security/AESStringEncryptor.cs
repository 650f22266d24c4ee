/*
 * Encrypts and decrypts strings with AESEncryptor, using a shared static key and a vector chosen
 * by the overridable GetVector. Text is converted to UTF-16 bytes (Encoding.Unicode). Encrypt
 * renders the ciphertext as uppercase hex, and Decrypt parses that hex back, so a round trip needs
 * the same key and vector on both sides. Null or empty input returns empty output without using
 * the cipher.
 */
using System;
using System.Linq;
using System.Text;

namespace CalnoRix.Security
{
    public class AESStringEncryptor
    {
        public AESStringEncryptor()
        {

        }

        // placeholder values: supply the real 32-byte key and 16-byte vector
        private static byte[] Staticinitkey = new byte[32];
        /// <summary>
        /// The 32-byte key selects a 256-bit key, and the 16-byte vector matches Rijndael's 128-bit
        /// block.
        /// </summary>
        private static byte[] Staticinitvector = new byte[16];

        /// <summary>
        /// Decryption must use the same vector that encryption used.
        /// </summary>
        protected virtual byte[] GetVector()
        {
            return Staticinitvector;
        }

        /// <summary>
        /// Returns raw ciphertext, whereas Decrypt expects hex, so pass these bytes through
        /// BytesToHexString before decrypting them.
        /// </summary>
        public byte[] EncryptToBytes(string str)
        {
            if (String.IsNullOrEmpty(str)) return new byte[0];
            byte[] arr = Encoding.Unicode.GetBytes(str);
            AESEncryptor AESE = new AESEncryptor(Staticinitkey, GetVector());
            arr = AESE.Encrypt(arr);
            return arr;
        }

        public string Encrypt(string str)
        {
            if (String.IsNullOrEmpty(str)) return string.Empty;
            byte[] arr = Encoding.Unicode.GetBytes(str);
            AESEncryptor AESE = new AESEncryptor(Staticinitkey, GetVector());
            arr = AESE.Encrypt(arr);
            return BytesToHexString(arr);
        }

        public string Decrypt(string str)
        {
            if (String.IsNullOrEmpty(str)) return string.Empty;
            byte[] arr = HexStringToBytes(str);
            AESEncryptor AESE = new AESEncryptor(Staticinitkey, GetVector());
            arr = AESE.Decrypt(arr);

            return Encoding.Unicode.GetString(arr);
        }

        public static byte[] HexStringToBytes(string str)
        {
            // Odd lengths are rejected, and non-hex characters make Convert.ToByte throw. Both
            // cases are parsed, e.g. "0aFF" gives {0x0A, 0xFF}.
            if (str.Length % 2 != 0) throw new ArgumentException();
            byte[] res = new byte[str.Length / 2];
            for (int i = 0; i < str.Length; i += 2)
            {
                string sub = (str[i].ToString() + str[i + 1].ToString());
                res[i / 2] = Convert.ToByte(sub, 16); //конвертируем два знака 16-го числа в байт
            }
            return res;
        }

        public static string BytesToHexString(byte[] encBytes)
        {
            StringBuilder encString = new StringBuilder();
            foreach (byte b in encBytes)
            {
                // Each byte becomes two uppercase digits, so 16 bytes give 32 characters, e.g. 10
                // becomes "0A".
                encString.Append(String.Format("{0:X2}", b));
            }
            return encString.ToString();
        }
    }
}
