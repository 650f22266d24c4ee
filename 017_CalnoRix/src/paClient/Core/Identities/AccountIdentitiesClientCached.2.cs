/*
 * Adds in-memory caching to AccountIdentitiesClient. Tokens per email and the login provider list
 * share one MemoryCache, and verified API tokens use a second one, each entry with its own expiry.
 * A semaphore per email serializes GetTokens, so concurrent callers for the same email make one
 * base call, while a single semaphore serializes every API token check. StartBackgroundUpdates
 * preloads the providers and, while no email is stored, starts a loop that reloads that email's
 * tokens every 10 seconds. Dispose cancels the loop.
 */
using ZalriVio.Configuration.Client;
using log4net;
using paClient.Core.Artifactory;
using paClient.Core.Identities;
using CalnoRix;
using CalnoRix.ZalriVio.SessionProviders;
using CalnoRix.Core.Services;
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Caching;
using System.Threading;
using System.Threading.Tasks;

namespace paClient.Core.Identities
{
    public class AccountIdentitiesClientCached : AccountIdentitiesClient
    {
        #region Privates
        internal const string ACCOUNT_IDENTITIES = "AccountIdentities";
        internal const string API_TOKENS = "ApiTokens";

        private static readonly ILog Log = LogManager.GetLogger("AccountIdentitiesClientCached");

        private readonly TimeSpan _cacheDuration;
        private readonly MemoryCache _cache;
        private readonly MemoryCache _tokensCache;
        private readonly SemaphoreSlim _semaphoreSlim;
        private readonly CancellationTokenSource _cts;
        private readonly ConcurrentDictionary<string, SemaphoreSlim> _semaphoreDictionary;
        private static readonly TimeSpan _invokeIntervalForBackgroundChanges = TimeSpan.FromSeconds(10);
        private string _email;
        #endregion


        public AccountIdentitiesClientCached(IZalriVioSessionProvider sessionProvider, IWebServicesController webServicesController, string orgInfraId) : base(sessionProvider, webServicesController, orgInfraId)
        {
            // Five minutes applies to token and API-token entries; providers set their own expiry.
            _cacheDuration = TimeSpan.FromMinutes(5);
            _cache = new MemoryCache(ACCOUNT_IDENTITIES);
            _tokensCache = new MemoryCache(API_TOKENS);
            _cts = new CancellationTokenSource();
            _semaphoreDictionary = new ConcurrentDictionary<string, SemaphoreSlim>();
            // One semaphore for all tokens, so verifications run strictly one at a time, even for
            // different tokens.
            _semaphoreSlim = new SemaphoreSlim(1);
            _email = string.Empty;
        }

        public override void StartBackgroundUpdates(string email)
        {
            Task.Run(GetProviders);
            if (string.IsNullOrEmpty(_email))
            {
                _email = email;
                Task.Run(BackgroundCacheRefresh);
            }
        }

        public override async Task<User> VerifyApiToken(string token)
        {
            try
            {
                await _semaphoreSlim.WaitAsync();
                if (_tokensCache.TryGetItem(token, out User user))
                    return user;

                user = await base.VerifyApiToken(token);
                // MemoryCache.Add does not replace an existing key, so any stale entry is removed
                // first.
                _tokensCache.Remove(token);
                // bad result caching prevention
                _tokensCache.Add(token, user ?? new User("", "", "", "", "", ""), DateTime.Now + _cacheDuration);

                return user;
            }
            finally
            {
                _semaphoreSlim.Release();
            }
        }

        public override async Task<Tokens> GetTokens(string email)
        {
            var InTime = new Stopwatch();
            InTime.Start();
            Log.Debug($"GetTokens was called to email {email}");

            // GetOrAdd gives each email its own semaphore, which stays in the dictionary for the
            // client's lifetime.
            var semaphoreSlim = _semaphoreDictionary.GetOrAdd(email, UserSemaphore);
            try
            {
                await semaphoreSlim.WaitAsync();
                if (_cache.TryGetItem(email, out Tokens result))
                    return result;

                Log.Debug($"{email} has no Tokens in cache, calling InternalGetTokens");
                return await InternalGetTokens(email);
            }
            finally
            {
                semaphoreSlim.Release();
                InTime.Stop();
                Log.Info($"GetTokens for {email} took {InTime.ElapsedMilliseconds} ms");

            }
        }

        private SemaphoreSlim UserSemaphore(string userEmail)
        {
            return new SemaphoreSlim(1);
        }

        private async Task<Tokens> InternalGetTokens(string userEmail)
        {
            // Removed first for the same reason as in VerifyApiToken: Add would not overwrite an
            // existing entry.
            _cache.Remove(userEmail);
            var getTokens = await base.GetTokens(userEmail);
            // bad result caching prevention
            if (getTokens == null)
                getTokens = new Tokens();

            _cache.Add(userEmail, getTokens, DateTime.Now + _cacheDuration);
            // The change notification is started without being awaited, so callers get the tokens
            // without waiting for it.
            _ = RaiseTokensChanged(getTokens);

            return getTokens;
        }

        public override async Task<Provider[]> GetProviders()
        {
            if (_cache.TryGetItem("AD_Login_Providers", out Provider[] result))
                return result;

            // A successful provider list is cached for one day; a null result is cached as an
            // empty array for only five minutes, so it is fetched again sooner.
            TimeSpan offSet = TimeSpan.FromDays(1); // 1 day
            result = await base.GetProviders();
            if (result == null)
            {
                result = new Provider[0];
                offSet = TimeSpan.FromMinutes(5); // 5 minute
            }

            _cache.Add("AD_Login_Providers", result, DateTime.Now + offSet);
            return result;
        }

        private async Task RaiseTokensChanged(Tokens tokens)
        {
            await base.RaiseTokensChanged(tokens, TimeSpan.FromMilliseconds(10));
        }

        public override void Dispose()
        {
            // Cancelling before disposing makes the background loop's delay end with a
            // cancellation exception, which stops the loop.
            _cts?.Cancel();

            base.Dispose();
            _cache?.Dispose();
            _cts?.Dispose();
        }


        private async Task BackgroundCacheRefresh()
        {
            while (!_cts.IsCancellationRequested && !string.IsNullOrEmpty(_email))
            {
                Tokens tryGetTokensResult;
                // A reload happens when the entry has expired or is missing, or when it has no
                // users and no groups, as with the empty placeholder stored after a null service
                // result.
                if (!_cache.TryGetItem<Tokens>(_email, out tryGetTokensResult) ||
                    (!tryGetTokensResult.Users.Any() && !tryGetTokensResult.Groups.Any()))
                    await InternalGetTokens(_email);

                // Waits ten seconds between checks; cancelling through _cts interrupts the wait.
                await Task.Delay(_invokeIntervalForBackgroundChanges, _cts.Token);
            }
        }
    }
}
