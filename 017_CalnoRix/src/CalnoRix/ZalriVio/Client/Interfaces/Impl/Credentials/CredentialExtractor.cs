/*
 * Turns a credential descriptor into a PasswordString by asking the fetcher for a key by the
 * descriptor's monitor and public key, then having the crypto provider decrypt the descriptor's
 * cypher with it.
 */
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Interfaces;
using CalnoRix.ZalriVio.Client.Clusters.Publication;
using CalnoRix.ZalriVio.Security;

namespace CalnoRix.ZalriVio.Client.Interfaces.Impl.Credentials
{
    public class CredentialExtractor : ICredentialExtractor
    {
        private readonly ICredentialFetcher credentialFetcher;
      
        private readonly ICryptoProvider cryptoProvider;

        public CredentialExtractor(ICredentialFetcher fetcher, ICryptoProvider cryptoProvider)
        {
            this.cryptoProvider = cryptoProvider;
            this.credentialFetcher = fetcher;
        }

        public PasswordString GetPasswordString(CredentialDescriptor credentials)
        {
            // The key lookup has to run first because decryption needs its result; nothing here
            // catches errors from either call.
            var privateKey = this.credentialFetcher.GetPrivateKey(credentials.monitor, credentials.publicKey);
            return PasswordString.Create(DecryptPassword(privateKey, credentials.cypher));
        }

        private string DecryptPassword(string privateKey, string cypher_text)
        {
            // Decrypt takes the cipher text first and the key second.
            return this.cryptoProvider.Decrypt(cypher_text, privateKey);
        }
    }

}
