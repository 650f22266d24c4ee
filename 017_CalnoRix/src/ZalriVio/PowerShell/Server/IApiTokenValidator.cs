using paClient.Core.Identities;

namespace ZalriVio.PowerShell.Server
{
    /// <summary>
    /// Returns the user linked to the token.
    /// </summary>
    public interface IApiTokenValidator
    {
        User IsTokenValid(string token);
    }
}
