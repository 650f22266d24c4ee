/*
 * Holds user, domain and key fields as plain settable properties. Unlike the request classes, it
 * has no per-property null-handling attributes.
 */
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
    public class CredentialDescriptor
    {
        public bool saved { get; set; }
        public string user { get; set; }
        public string domain { get; set; }
        public string cypher { get; set; }
        public string monitor { get; set; }
        public string keyId { get; set; }
        public string publicKey { get; set; }
    }
}
