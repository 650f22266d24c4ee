/*
 * Returns a private key string for a monitor and public key.
 */
namespace CalnoRix.ZalriVio.Client.Interfaces
{
    public interface ICredentialFetcher
    {
        string GetPrivateKey(string monitor, string publicKey);
    }
}
