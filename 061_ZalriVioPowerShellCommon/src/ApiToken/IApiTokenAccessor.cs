/*
 * Contract for a store of named token profiles with one current profile.
 */
namespace ZalriVio.PowerShell.Common.ApiToken
{
    public interface IApiTokenAccessor
    {
        bool AddOrReplace(Profile profile);
        Profile CurrentProfile { get; }
        void Load();
        bool SetCurrentProfile(string profile);
    }
}
