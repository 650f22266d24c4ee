/*
 * Validates credentials from a request and returns the validation response object.
 */
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Interfaces
{
    public interface IJsonValidateCredentialsProvider
    {
        ValidateCredentialsResponse ValidateCredentials(ValidateCredentialsRequest request);
    }
}
