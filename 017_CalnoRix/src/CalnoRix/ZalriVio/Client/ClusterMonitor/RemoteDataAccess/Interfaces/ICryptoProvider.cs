/*
 * Lists the available keys and decrypts data with a given private key.
 */
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Interfaces
{
    public interface ICryptoProvider
    {
        IEnumerable<string> GetKeys();

        string Decrypt(string encryptedData, string privateKey);
    }
}
