using ZalriVio.ConfigurationModels.Models.SharedCredentials;

namespace ZalriVio.PowerShell.Server
{
    /// <summary>
    /// Picks the shared credentials entry stored under one key (compared exactly).
    /// </summary>
    internal sealed class SharedCredentialsComponentsFilter
    {
        private readonly string _key;

        public SharedCredentialsComponentsFilter(string key)
        {
            _key = key;
        }

        public bool Filter(SharedCredentialsItemModel item)
        {
            return item.Key == _key;
        }
    }
}
