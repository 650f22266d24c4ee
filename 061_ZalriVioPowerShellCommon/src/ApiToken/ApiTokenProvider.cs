/*
 * Reads the current profile's token and name through an IApiTokenAccessor, and writes new tokens
 * or profile switches through it, reloading the stored data before each write.
 */
namespace ZalriVio.PowerShell.Common.ApiToken
{
    public class ApiTokenProvider : IApiTokenManager, IApiTokenProvider
    {
        private IApiTokenAccessor _tokensDataAccessor;
        public ApiTokenProvider(IApiTokenAccessor tokensDataAccessor)
        {
            _tokensDataAccessor = tokensDataAccessor;
        }

        public string GetCurrentToken()
        {
            // Returns an empty string rather than null when no profile is current, so a caller
            // always gets a string.
            return _tokensDataAccessor.CurrentProfile?.Token ?? string.Empty;
        }

        public string GetCurrentProfileName()
        {
            return _tokensDataAccessor.CurrentProfile?.Name ?? string.Empty;
        }

        public void Init()
        {
            _tokensDataAccessor.Load();
        }

        public bool SaveToken(string token, string profile = null)
        {
            if (token == null)
            {
                return false;
            }

            // Reload first, because the shown accessor saves all of its profiles at once. This
            // keeps profiles written since Init from being dropped by the save that follows.
            _tokensDataAccessor.Load();

            return _tokensDataAccessor.AddOrReplace(new Profile
            {
                Name = profile, 
                Token = token
            });
        }

        public bool SetCurrentProfile(string profile)
        {
            _tokensDataAccessor.Load();

            return _tokensDataAccessor.SetCurrentProfile(profile);
        }
    }
}
