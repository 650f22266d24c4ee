/*
 * Serves the "list-action-creds" web query by returning, under a "credentials" key, the shared
 * credentials that the caller's principal context may use. The context comes from the request
 * headers. Each shared credential is filtered by its key through CredentialsPermissionProvider,
 * converted to a keychain item and flattened into a CredentialsData record. The record's site name
 * is looked up in the cluster sites component.
 */
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.ConfigurationModels.Models.SharedCredentials;
using Newtonsoft.Json.Linq;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.Extensions;
using System;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.ActionsApiHandlers
{
    public class ListActionCredentialsWebHandler: WebHandlerBase
    {
        private readonly ISharedCredentialsComponent _sharedCredentialsComponent;
        private readonly IClusterSitesComponent _clusterSitesComponent;

        public ListActionCredentialsWebHandler(MonitorCluster cluster, ISharedCredentialsComponent sharedCredentialsComponent, IClusterSitesComponent clusterSitesComponent) : base(cluster)
        {
            // Both components are required at construction, so GetCredentials dereferences them
            // without null checks.
            _sharedCredentialsComponent = sharedCredentialsComponent
                ?? throw new ArgumentNullException(nameof(sharedCredentialsComponent));
            _clusterSitesComponent = clusterSitesComponent
                ?? throw new ArgumentNullException(nameof(clusterSitesComponent));
        }

        public override string WebApiName => "list-action-creds";

        protected override JObject HandleJsonQuery(JObject queryjson)
        {
            return GetCredentials(queryjson);
        }

        public JObject GetCredentials(JObject queryjson)
        {
            var req = queryjson.ToObject<UserAuthJsonRequest>();
            var context = PrincipleContext.FromRequestHeaders(req.headers);

            // The sites dictionary may be null, and the SiteName expression below then falls back
            // to an empty string.
            var clusterSites = _clusterSitesComponent.ClusterSites;

            // The query is lazy and only runs when JObject.FromObject serializes it at the return.
            // SiteName is empty unless SiteId is non-empty and maps to a non-null site, so a
            // SiteId of "s1" that is absent from the sites gives an empty SiteName.
            var credentials = _sharedCredentialsComponent.Objects
                .Distinct()
                .Where(cred => CredentialsPermissionProvider.Instance.IsSharedCredentialsAllowed(cred.Key, context))
                .Select(cred => SharedCredentialConfigElement.ConvertToKeyChainItem(cred))
                .Select(c => new CredentialsData
                {
                    Key = c.Key,
                    IsSSH = c.IsSSH,
                    IsCloud = c.IsCloud,
                    DisplayName = c.DisplayName,
                    FriendlyName = c.FriendlyName,
                    Account = c.GetAccount(),
                    SiteId = c.SiteId,
                    IsAssociatedWithDeletedSite = c.IsAssociatedWithDeletedSite,
                    SiteName = clusterSites != null
                        && !string.IsNullOrEmpty(c.SiteId)
                        && clusterSites.TryGetValue(c.SiteId, out var clusterSiteModel)
                        && clusterSiteModel != null
                            ? clusterSiteModel.SiteName
                            : string.Empty,
                    UserName = c.UserName,
                    UserDomain = c.UserDomain,
                    CopiedFrom = c.CopiedFrom,
                    IsRedundante = c.IsRedundante,
                    CloudCredentialType = c.CloudCredentialType.ToConfigType(),
                });

            return JObject.FromObject(new { credentials });
        }
    }
}
