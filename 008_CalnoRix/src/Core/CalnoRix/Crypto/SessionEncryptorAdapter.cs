/*
 * Implements ISessionEncryptor by returning each input array as given, without transforming it,
 * and reports an empty identifier.
 */
namespace CalnoRix.Core.CalnoRix.Crypto
{
    public class SessionEncryptorAdapter : ISessionEncryptor
    {
        public SessionEncryptorAdapter()
        {
        }

        public byte[] Encrypt(byte[] plain)
        {
            return plain;
        }

        public byte[] Decrypt(byte[] cypher)
        {
            return cypher;
        }

        public string GetIdentifier()
        {
            return string.Empty;
        }
    }
}
