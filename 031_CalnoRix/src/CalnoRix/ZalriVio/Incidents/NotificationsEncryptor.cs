/*
 * Static pass-through that encrypts and decrypts strings through the shared SmartEncryptor
 * routines. It adds no logic of its own and holds no state.
 */
using System.Security.Cryptography;

namespace CalnoRix.ZalriVio.Incidents
{
    public class NotificationsEncryptor
    {

        #region * Encryptor *

        public static string Encrypt(string val)
        {
            return CalnoRix.Crypto.SmartEncryptor.CalnorixEncrypt(val);    
        }

        public static string Decrypt(string val)
        {
            return CalnoRix.Crypto.SmartEncryptor.CalnorixDecrypt(val);
        }

        #endregion * Encryptor *
    }
}
