/*
 * Holds one AccountBrowser per provider name and tells listeners when that set changes. Init first
 * adds a local AD browser if the directory cache knows any domains. It then asks the identities
 * client for its providers, adds a browser for each, and posts ProviderListChanged through the
 * application's synchronization context after each batch. The event is static, so every subscriber
 * hears about changes from every instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using log4net;
using CalnoRix.DS.Cache;
using CalnoRix.General;
using CalnoRix.Providers;

namespace paClient.Core.Identities
{
    public class AccountsBrowseManager
    {
        
        private static EventHandler ProviderListChangedAction;

        public static event EventHandler ProviderListChanged
        {
            // Add and remove update the shared delegate without a lock. Each builds the combined
            // or reduced delegate from the value just read and swaps it in only if the field still
            // holds that value, retrying otherwise so a concurrent change is not lost.
            add
            {
                EventHandler handler = ProviderListChangedAction;
                EventHandler comparand;

                do
                {
                    comparand = handler;
                    handler = Interlocked.CompareExchange(ref ProviderListChangedAction, (EventHandler)Delegate.Combine(comparand, value), comparand);
                }
                while ((object)handler != comparand);
            }

            remove
            {
                EventHandler handler = ProviderListChangedAction;
                EventHandler comparand;

                do
                {
                    comparand = handler;
                    handler = Interlocked.CompareExchange(ref ProviderListChangedAction, (EventHandler)Delegate.Remove(comparand, value), comparand);
                }
                while ((object)handler != comparand);
            }
        }
        private readonly Dictionary<string, AccountBrowser> _accountBrowsers;
        private readonly SynchronizationContext _synchronizationContext;
        private readonly IAccountIdentitiesClient _accountIdentityClient;
        private readonly ILog _log;

        
        public AccountsBrowseManager(IAccountIdentitiesClient identitiesClient)
        {
            _accountBrowsers = new Dictionary<string, AccountBrowser>();
            _accountIdentityClient = identitiesClient;
            // Captured at construction so that notifications from Init are posted back to this
            // context, since code after its await may run on a pool thread because of
            // ConfigureAwait(false).
            _synchronizationContext = ApplicationRunner.Current.SynchronizationContext;
            _log = LogManager.GetLogger(GetType());
        }

        public IEnumerable<string> Providers => _accountBrowsers.Keys;

        /// <summary>
        /// Because the method is async void, callers cannot await it. Any exception is caught and
        /// logged, and browsers already added stay in the dictionary.
        /// </summary>
        public async void Init()
        {
            try
            {
                var domainNames = dsCache.Domains.GetADConnections().Select(connection => connection.FQDN).ToList();
                domainNames.AddRange(dsCache.Domains.lDomainNames);
                // The local AD browser is registered when at least one name comes from either the
                // AD connections' FQDNs or the cached domain-name list.
                if (domainNames.Any())
                {
                    AccountBrowserAD accountBrowser = new AccountBrowserAD();
                    accountBrowser.Init();
                    _accountBrowsers.Add(AccountBrowser.LocalADProvider, accountBrowser);
                    _synchronizationContext.Post(BroadcastProviderListChanged, null);
                }

                var providers = await _accountIdentityClient.GetProviders().ConfigureAwait(false);
                if (providers != null && providers.Any())
                {
                    foreach (var provider in providers)
                    {
                        // A provider name equal to an existing key, such as the local AD key,
                        // makes Add throw, which skips the rest of the loop and its notification.
                        _accountBrowsers.Add(provider.Name, new AccountBrowser(provider));
                    }

                    _synchronizationContext.Post(BroadcastProviderListChanged, null);
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        public AccountBrowser GetAccountBrowser(string provider)
        {
            // Null, empty and unknown names all give null.
            if (string.IsNullOrEmpty(provider) == false)
            {
                if (_accountBrowsers.TryGetValue(provider, out var accountBrowser))
                {
                    return accountBrowser;
                }
            }

            return null;
        }

        private void BroadcastProviderListChanged(object o)
        {
            // Raised with this manager as sender and empty event data, on the captured
            // synchronization context.
            ProviderListChangedAction?.Invoke(this, EventArgs.Empty);
        }
    }
}
