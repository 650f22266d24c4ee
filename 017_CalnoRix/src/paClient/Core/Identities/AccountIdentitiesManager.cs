/*
 * Keeps one current identities client and forwards every provider, user, group, token and
 * API-token call to it. Until InitIdentitiesClient is given an organization id that differs from
 * the current one, the current client is a nested stub that returns empty results. On a change,
 * the old client is disposed and a cached client bound to that organization replaces it. The
 * manager's TokensChanged event re-raises the current client's token events, and
 * GetOrganizationUsers builds an id-to-display-name map from GetAllUsers, blocking until it has
 * the result.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.SessionProviders;
using CalnoRix.Core.Services;
using CalnoRix.Services;

namespace paClient.Core.Identities
{
    public class AccountIdentitiesManager : IAccountIdentitiesManager
    {

        /// <summary>
        /// The session provider is looked up in ServiceDirector only when first needed, which is
        /// the first organization switch; while the stub is in use no lookup is made.
        /// </summary>
        private readonly Lazy<IZalriVioSessionProvider> _zalriVioSessionProvider =
            new Lazy<IZalriVioSessionProvider>(() => ServiceDirector.GetService<IZalriVioSessionProvider>());

        private IAccountIdentitiesClient _accountIdentitiesClient;
        /// <summary>
        /// Starts empty, so InitIdentitiesClient with an empty id keeps the stub, while any other
        /// value builds a real client. That includes null, because string.Equals treats null and
        /// empty as different.
        /// </summary>
        private string _currentOrgId;

        public AccountIdentitiesManager()
        {
            _currentOrgId = string.Empty;
            _accountIdentitiesClient = new StubAccountIdentitiesClient();
        }

        public void Dispose()
        {
            _accountIdentitiesClient.Dispose();
        }

        /// <summary>
        /// Like the query methods below, the result comes from whichever client is current at call
        /// time, so before InitIdentitiesClient it is the stub's empty array.
        /// </summary>
        public Task<Provider[]> GetProviders()
        {
            return _accountIdentitiesClient.GetProviders();
        }

        public Task<EntityResults<Dictionary<string, string>>> GetUsers(string providerId, string filterKeyword = null, string nextPage = "",
            int limit = 1000)
        {
            return _accountIdentitiesClient.GetUsers(providerId, filterKeyword, nextPage, limit);
        }

        public Task<EntityResults<Dictionary<string, string>>> GetGroups(string providerId, string filterKeyword = null, string nextPage = "",
            int limit = 1000)
        {
            return _accountIdentitiesClient.GetGroups(providerId, filterKeyword, nextPage, limit);
        }

        public Task<Tokens> GetTokens(string email)
        {
            return _accountIdentitiesClient.GetTokens(email);
        }

        public Task<User> VerifyApiToken(string token)
        {
            return _accountIdentitiesClient.VerifyApiToken(token);
        }

        public void StartBackgroundUpdates(string email)
        {
            _accountIdentitiesClient.StartBackgroundUpdates(email);
        }

        public Task<EntityResults<Dictionary<string, string>>> GetAllUsers(string filterKeyword, string nextPage = "", int limit = 1000)
        {
            return _accountIdentitiesClient.GetAllUsers(filterKeyword, nextPage, limit);
        }

        public IAccountIdentitiesClient InitIdentitiesClient(string orgInfraId)
        {
            // The comparison ignores case, so "OrgA" followed by "orga" keeps the existing client
            // and its cache, while "OrgB" replaces it.
            if (string.Equals(_currentOrgId, orgInfraId, StringComparison.OrdinalIgnoreCase) == false)
            {
                // Orginfra changed.
               _accountIdentitiesClient.Dispose();
               _currentOrgId = orgInfraId;
                // The new client gets the lazily resolved session provider, the shared
                // WebServicesController.Controller and the organization id, and from here on it
                // receives every forwarded call in this class.
                _accountIdentitiesClient = new AccountIdentitiesClientCached(_zalriVioSessionProvider.Value, WebServicesController.Controller, orgInfraId);
                // Subscribing here lets OnTokensChanged pass this client's token updates on to the
                // manager's TokensChanged listeners.
                _accountIdentitiesClient.TokensChanged += OnTokensChanged;
            }

            return _accountIdentitiesClient;
        }

        public Dictionary<string, string> GetOrganizationUsers()
        {
            Dictionary<string, string> operables = new Dictionary<string, string>();

            // Requests all users with no filter and the default nextPage and limit, then reads
            // Result, so the caller is blocked until the task completes and a faulted task
            // surfaces here as an AggregateException. Only this one response is read; its
            // next-page value is not followed.
            Task<EntityResults<Dictionary<string,string>>> task = CalnoRix.Core.CalnoRix.Async.AsyncHelper.RunThreadPoolHack(() => GetAllUsers(string.Empty));
            EntityResults<Dictionary<string,string>> res = task.Result;
            // Each row must carry "id" and "displayName" keys, and ids must be unique because
            // Dictionary.Add throws on a repeated key. With the stub client there are no rows and
            // the map is empty.
            foreach (var resultRow in res)
                operables.Add(resultRow["id"], resultRow["displayName"]);

            return operables;
        }

        /// <summary>
        /// Event handler on tokens received
        /// </summary>
        public event EventHandler<Tokens> TokensChanged;

        /// <summary>
        /// Placeholder client used until an organization is set
        /// </summary>
        class StubAccountIdentitiesClient : IAccountIdentitiesClient
        {
            /// <summary>
            /// Event handler on tokens received
            /// </summary>
            public event EventHandler<Tokens> TokensChanged;

          

            /// <summary>
            /// Dispose client
            /// </summary>
            public void Dispose()
            {
                
            }

            /// <summary>
            /// Return a list of identities, e.x. Domains
            /// </summary>
            /// <returns>Array of providers</returns>
            public Task<Provider[]> GetProviders()
            {
                return Task.FromResult(new Provider[0]);
            }

            /// <summary>
            /// Get users from specific Provider
            /// </summary>
            /// <param name="providerId"></param>
            /// <param name="filterKeyword">filter by this key word</param>
            /// <param name="nextPage"></param>
            /// <param name="limit"></param>
            /// <returns></returns>
            public Task<EntityResults<Dictionary<string, string>>> GetUsers(string providerId, string filterKeyword = null, string nextPage = "",
                int limit = 1000)
            {
                // Hands the caller's nextPage back unchanged with zero rows, so every call gives
                // an empty page whatever the arguments.
                return Task.FromResult(new EntityResults<Dictionary<string, string>>(nextPage, new Dictionary<string, string>[0]));
            }

            /// <summary>
            /// Get groups from specific provider
            /// </summary>
            /// <param name="providerId"></param>
            /// <param name="filterKeyword">filter by this keyword</param>
            /// <param name="nextPage"></param>
            /// <param name="limit"></param>
            /// <returns></returns>
            public Task<EntityResults<Dictionary<string, string>>> GetGroups(string providerId, string filterKeyword = null, string nextPage = "",
                int limit = 1000)
            {
              
                return Task.FromResult(new EntityResults<Dictionary<string, string>>(nextPage, new Dictionary<string, string>[0]));
            }

            /// <summary>
            /// load tokens updates to this class
            /// </summary>
            /// <param name="email">user email</param>
            /// <returns></returns>
            public Task<Tokens> GetTokens(string email)
            {
               // Returns a Tokens built with its default constructor, not tokens looked up for the
               // given email.
               return Task.FromResult(new Tokens());
            }

           
            public Task<User> VerifyApiToken(string token)
            {
                return null;
            }

            /// <summary>
            /// Start sending updates about tokens
            /// </summary>
            /// <param name="email"></param>
            public void StartBackgroundUpdates(string email)
            {
                // Nothing on dummy
            }
            
            /// <summary>
            /// get all users 
            /// </summary>
            /// <param name="filterKeyword"></param>
            /// <param name="limit"></param>
            /// <returns></returns>
            public Task<EntityResults<Dictionary<string, string>>> GetAllUsers(string filterKeyword, string nextPage = "", int limit = 1000)
            {
                var  task =  Task.FromResult(new EntityResults<Dictionary<string, string>>(nextPage,  new Dictionary<string, string>[0]));
                return task;
            }
        }

        /// <summary>
        /// The inner client is passed on as sender, so handlers of the manager's event see the
        /// client rather than the manager.
        /// </summary>
        private void OnTokensChanged(object sender, Tokens e)
        {
           TokensChanged?.Invoke(sender, e);
           
        }


    }
}
