/*
 * Contract for an organization key pair. It exposes the public key and its hash, signs a hash and
 * checks a signature given the hash algorithm OID, and loads key material by id. It also tells
 * whether an id should be invalidated and whether the pair is initialized.
 */
namespace CalnoRix.ZalriVio.Client.AgentsManagement.Connections
{
    public interface IAuthKeyPairProvider
    {
        string GetPublicKey();
        string GetPublicKeyHash();
        byte[] SignHash(byte[] hash, string hashOid);
        bool ValidateHashSign(byte[] hash, string hashOid, byte[] sign);
        bool ShouldInvalidate(string id);
        void LoadKeySpec(string id, byte[] key);
        bool KeyPairInitialized { get; }
    }
}
