/*
 * Exposes one process-wide IApiTokenProvider over the protecting accessor; Lazy builds it and runs
 * Init, which loads the stored profiles, on the first read of Instance.
 */
namespace ZalriVio.PowerShell.Common.ApiToken
{
    public sealed class ApiTokenProviderFactory
    {
        private static readonly System.Lazy<IApiTokenProvider> lazy =
            new System.Lazy<IApiTokenProvider>(() =>
            {
                var provider = new ApiTokenProvider(new ApiTokensDataAccessorEnrypted(new ApiTokensDataAccessor()));
                provider.Init();
                return provider;
            });

        public static IApiTokenProvider Instance { get { return lazy.Value; } }

        private ApiTokenProviderFactory()
        {
        }
    }
}
