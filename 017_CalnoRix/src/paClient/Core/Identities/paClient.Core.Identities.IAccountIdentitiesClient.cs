/*
 * Contract for an identities client: it lists providers, pages users and groups, fetches and
 * verifies tokens, and raises TokensChanged when background updates started for an email produce
 * new tokens.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Threading.Tasks;

namespace paClient.Core.Identities
{
    public interface IAccountIdentitiesClient : IDisposable
    {
        Task<Provider[]> GetProviders();

        /// <summary>
        /// Paging starts with an empty nextPage; at most limit entries come back per call, 1000 by
        /// default.
        /// </summary>
        Task<EntityResults<Dictionary<string, string>>> GetUsers(string providerId, string filterKeyword = null, string nextPage = "", int limit = 1000);

        Task<EntityResults<Dictionary<string, string>>> GetGroups(string providerId, string filterKeyword = null, string nextPage = "", int limit = 1000);

        Task<Tokens> GetTokens(string email); 

        Task<User> VerifyApiToken(string token);

        void StartBackgroundUpdates(string email);

        Task<EntityResults<Dictionary<string, string>>> GetAllUsers(string filterKeyword, string nextPage = "",
            int limit = 1000);

        event EventHandler<Tokens> TokensChanged;
    }
}
