/*
 * Checks an API token string and returns the matching User.
 */
using paClient.Core.Identities;

namespace ZalriVio.PowerShell.Server
{
    public interface IApiTokenValidator
    {
        paClient.Core.Identities.User IsTokenValid(string token);
    }
}
