/*
 * Read side of token handling: current token, profile name and initialization.
 */
namespace ZalriVio.PowerShell.Common.ApiToken
{
    public interface IApiTokenProvider
    {
        string GetCurrentToken();
        string GetCurrentProfileName();
        void Init();
    }
}
