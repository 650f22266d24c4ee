/*
 * Write side of token handling: saving a token and switching profiles.
 */
namespace ZalriVio.PowerShell.Common.ApiToken
{
    public interface IApiTokenManager
    {
        bool SaveToken(string token, string profile);
        bool SetCurrentProfile(string profile);
    }
}
