/*
 * Wraps the account identities client with in-memory caches: per-email tokens and the provider
 * list share one MemoryCache, and verified API tokens use a second one, all with absolute expiry.
 * GetTokens lets one caller at a time work on a given email. It returns the cached value when
 * there is one and otherwise calls InternalGetTokens, which fetches from the base client, caches
 * the result and raises a change notification. StartBackgroundUpdates warms the provider cache.
 * When no email is stored yet, it also stores the one given and starts a loop that refetches that
 * email's tokens every ten seconds while the cached entry is missing or empty. Dispose cancels
 * that loop.
 */
using log4net;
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
        const string CACHE_KEY_PROVIDERS = "_Providers_";

        /// <summary>
        /// Lifetime for token entries and verified API token entries, and for an empty provider
        /// list.
        /// </summary>
        private readonly TimeSpan _identitiesCacheExpiry = TimeSpan.FromMinutes(5);

        private readonly MemoryCache _cache = new("AccountIdentities");

        private readonly MemoryCache _apiTokensCache = new("ApiTokens");

        private readonly CancellationTokenSource _cts = new();


        private static readonly TimeSpan _debounceDelay = TimeSpan.FromSeconds(10);

        private string _email = String.Empty;

        /// <summary>
        /// One semaphore per email, created on first request and never removed, so different emails
        /// fetch concurrently while each email is fetched by one caller at a time.
        /// </summary>
        private ConcurrentDictionary<string, SemaphoreSlim> _tokensSemaphores = new();

        /// <summary>
        /// A single gate for all VerifyApiToken calls, whatever the token.
        /// </summary>
        private SemaphoreSlim _usersSemaphore = new(1, 1);

        public AccountIdentitiesClientCached(IZalriVioSessionProvider sessionProvider, IWebServicesController webServicesController, string orgInfraId) : base(sessionProvider, webServicesController, orgInfraId)
        {
        }

        private SemaphoreSlim CreateSemaphore(string key)
        {
            return new SemaphoreSlim(1, 1);
        }

        public override void StartBackgroundUpdates(string email)
        {
            _ = Task.Run(GetProviders);
            if (string.IsNullOrEmpty(_email))
            {
                _email = email;
                //start a thread to refresh identities
                _ = Task.Run(async () =>
                {
                    while (_cts.IsCancellationRequested == false && !string.IsNullOrEmpty(_email))
                    {
                        // Refetches when the entry has expired and so is absent, or when it holds
                        // no users and no groups; an entry with data is left alone until it
                        // expires.
                        if (!(_cache.TryGetItem<Tokens>(_email, out var identities) && (identities.Users.Any() || identities.Groups.Any())))
                        {
                            await InternalGetTokens(_email);
                        }

                        // When Dispose cancels the token, this wait throws, which ends the loop.
                        await Task.Delay(_debounceDelay, _cts.Token);
                    }
                });
            }
        }

        private static readonly ILog _log = LogManager.GetLogger("AccountIdentitiesClientCached");

        public override async Task<User> VerifyApiToken(string token)
        {
            await _usersSemaphore.WaitAsync();

            try
            {
                if (_apiTokensCache.TryGetItem<User>(token, out var user))
                {
                    return user;
                }

                // If not in the cache, fetch the user and add to the cache
                user = await base.VerifyApiToken(token);
                // MemoryCache.Add keeps an existing entry, so the old one is removed first.
                _apiTokensCache.Remove(token);
                // A null result is cached as a User with empty fields, so later calls with the
                // same token get that placeholder from the cache for five minutes instead of null.
                _apiTokensCache.Add(token, user ?? new User("", "", "", "", "", ""), DateTime.Now + _identitiesCacheExpiry);

                return user;

            }
            finally
            {
                _usersSemaphore.Release();
            }
        }

        public override async Task<Tokens> GetTokens(string email)
        {
            var sw = new Stopwatch();
            sw.Start();
            _log.Debug("GetTokens was called to email " + email);
            // Under contention GetOrAdd may call CreateSemaphore more than once, but only one
            // semaphore is stored per email.
            var semaphore = _tokensSemaphores.GetOrAdd(email, CreateSemaphore);

            try
            {
                await semaphore.WaitAsync();
                if (_cache.TryGetItem(email, out Tokens tokens))
                {
                    return tokens;
                }
                _log.Debug(email + " has no Tokens in cache, calling InternalGetTokens");
                tokens = await InternalGetTokens(email);
                return tokens;
            }
            finally
            {
                var semaphoreCount = semaphore.Release();
                sw.Stop();

                _log.Info($"GetTokens for {email} took {sw.ElapsedMilliseconds} ms");
            }


        }
        private async Task<Tokens> InternalGetTokens(string email)
        {
            // Cleared first because Add would not overwrite a live entry.
            _cache.Remove(email);
            // A null result becomes empty Tokens, which the background loop treats as still
            // needing a fetch.
            var newVals = await base.GetTokens(email) ?? new Tokens();
            //After we got tokens we cache them
            _cache.Add(email, newVals, DateTime.Now + _identitiesCacheExpiry);
            // The notification is not awaited, so the caller gets its tokens without waiting for
            // it.
            _ = RaiseTokensChanged(newVals);
            return newVals;
        }

        private async Task RaiseTokensChanged(Tokens newVals)
        {
            await base.RaiseTokensChanged(newVals, TimeSpan.FromMilliseconds(10));
        }

        public override async Task<Provider[]> GetProviders()
        {
            if (_cache.TryGetItem(CACHE_KEY_PROVIDERS, out Provider[] providers))
                return providers;

            // A successful provider list is kept for a day; a null result is cached as an empty
            // array for five minutes so it is retried sooner.
            TimeSpan expiry = TimeSpan.FromDays(1);
            providers = await base.GetProviders();
            if (providers == null)
            {
                providers = new Provider[0];
                expiry = TimeSpan.FromMinutes(5);
            }

            _cache.Add(CACHE_KEY_PROVIDERS, providers, DateTime.Now + expiry);
            return providers;
        }

        public override void Dispose()
        {
            // Cancelled before disposing, so the background loop stops instead of touching
            // disposed caches.
            _cts?.Cancel();
            base.Dispose();
            _cache?.Dispose();
            _cts?.Dispose();
        }
    }
}
