/*
 * Contract that produces a PasswordString from a CredentialDescriptor.
 */
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Security;

namespace CalnoRix.ZalriVio.Client.Interfaces
{
    public interface ICredentialExtractor
    {
        PasswordString GetPasswordString(CredentialDescriptor credentials);
    }
}
