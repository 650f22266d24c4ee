/*
 * Contract with one synchronous call returning a CheckForNewVersionResponse.
 */
using UserManagement.DataContracts;

namespace CalnoRix.ZalriVio.Client.Interfaces
{
    public interface ILatestVersionInfoProvider
    {
        CheckForNewVersionResponse FetchLatestVersion();
    }
}
