/*
 * Contract with one synchronous call returning a LatestVersionResponse.
 */
using CalnoRix.ZalriVio.Client.Login.LatestVersion;

namespace CalnoRix.ZalriVio.Client.Interfaces
{
    public interface ILatestVersionService
    {
        LatestVersionResponse GetLatestVersionData();
    }
}
