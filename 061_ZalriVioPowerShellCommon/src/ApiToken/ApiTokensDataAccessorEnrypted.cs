/*
 * Wraps another IApiTokenAccessor so that tokens pass through PowerShellUtils.ProtectString on the
 * way in and UnProtectString on the way out. Loading and profile selection go straight to the
 * inner accessor.
 */
using ZalriVio.PowerShell.Common;

namespace ZalriVio.PowerShell.Common.ApiToken
{
    public class ApiTokensDataAccessorEnrypted : IApiTokenAccessor
    {
        private readonly IApiTokenAccessor _accessor;

        public ApiTokensDataAccessorEnrypted(IApiTokenAccessor accessor)
        {
            _accessor = accessor;
        }

        /// <summary>
        /// Unprotects on every read and returns a new Profile each time.
        /// </summary>
        public Profile CurrentProfile => Decrypt(_accessor.CurrentProfile);
        
        public void Load() => _accessor.Load();
        
        public bool AddOrReplace(Profile profile) => _accessor.AddOrReplace(Encrypt(profile));

        public bool SetCurrentProfile(string defaultProfileName) => _accessor.SetCurrentProfile(defaultProfileName);

        private Profile Encrypt(Profile profile)
        {
            // A null profile or token yields null, which the inner AddOrReplace answers with
            // false.
            if (profile?.Token == null)
            {
                return null;
            }

            return new Profile
            {
                Name = profile.Name, 
                Token = PowerShellUtils.ProtectString(profile.Token)
            };
        }

        private Profile Decrypt(Profile profile)
        {
            if (profile?.Token == null)
            {
                return null;
            }

            return new Profile
            {
                Name = profile.Name, 
                Token = PowerShellUtils.UnProtectString(profile.Token)
            };
        }
    }
}
