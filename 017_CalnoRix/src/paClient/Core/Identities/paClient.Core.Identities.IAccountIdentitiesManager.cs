/*
 * Identities client that can also create per-organization clients and list organization users.
 */
using System.Collections.Generic;
using System.DirectoryServices;

namespace paClient.Core.Identities
{
    public interface IAccountIdentitiesManager : IAccountIdentitiesClient
    {
        IAccountIdentitiesClient InitIdentitiesClient(string orgInfraId);
        Dictionary<string, string> GetOrganizationUsers();
    }
}
