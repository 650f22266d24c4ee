/*
 * Answers the "list-action-creds" web query with the shared credentials that the caller may use.
 * The JSON query becomes a request, and the request's headers give the caller's principal context.
 * Each distinct shared credential that the permission provider allows for that context is
 * converted to a key-chain item and projected into a CredentialsData, with its site name looked up
 * in the cluster's site map. The result is wrapped in a RecordHandlingResult and serialized back
 * to a JObject.
 */
using Newtonsoft.Json.Linq;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.Extensions;
using System;
using System.Linq;
using ConfigEntities = ZalriVio.ConfigurationModels.Models.SharedCredentials;
using CoreComponents = CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Configuration;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.ActionsApiHandlers
{
    public class ListActionCredentialsWebHandler : WebHandlerBase
    {
        private readonly CoreComponents.ISharedCredentialsComponent SharedCredentialsComponent;
        private readonly CoreComponents.IClusterSitesComponent ClusterSitesComponent;

        /// <summary>
        /// Both components are required, and a null one throws ArgumentNullException, so a handler
        /// never exists without them.
        /// </summary>
        public ListActionCredentialsWebHandler(MonitorCluster cluster, CoreComponents.ISharedCredentialsComponent sharedCredentialsComponent,
            CoreComponents.IClusterSitesComponent clusterSitesComponent) : base(cluster)
        {
            SharedCredentialsComponent = sharedCredentialsComponent ?? throw new ArgumentNullException(nameof(sharedCredentialsComponent));
            ClusterSitesComponent = clusterSitesComponent ?? throw new ArgumentNullException(nameof(clusterSitesComponent));
        }

        public override string WebApiName => "list-action-creds";

        protected override JObject HandleJsonQuery(JObject queryjson)
        {
            return GetCredentials(queryjson);
        }

        public JObject GetCredentials(JObject queryjson)
        {
            var request = queryjson.ToObject<UserAuthJsonRequest>();
            // The permission filter below uses this context, so the credentials returned depend on
            // the headers sent with the query.
            PrincipleContext requestContext = PrincipleContext.FromRequestHeaders(request.headers);
            // This map is read once here, and the SiteName projection uses the same captured map
            // for every credential.
            var clusterSites = ClusterSitesComponent.ClusterSites;

            // The LINQ chain is deferred, so filtering and conversion run when the result is
            // enumerated. SiteName is an empty string when the map is null, the SiteId is empty,
            // the id is not in the map or its model is null. For example, SiteId "s1" mapped to a
            // site named "East" gives "East".
            var res = new RecordHandlingResult<IEnumerable<CredentialsData>>(
                SharedCredentialsComponent.Objects.Distinct()
                    .Where(c => CredentialsPermissionProvider.Instance.IsSharedCredentialsAllowed(c.Key, requestContext))
                    .Select(c => SharedCredentialConfigElement.ConvertToKeyChainItem(c))                    
                    .Select(c => new CredentialsData()
                    {
                        Key = c.Key,
                        IsSSH = c.IsSSH,
                        IsCloud = c.IsCloud,
                        DisplayName = c.DisplayName,
                        FriendlyName = c.FriendlyName,
                        Account = c.GetAccount(),
                        SiteId = c.SiteId,
                        IsAssociatedWithDeletedSite = c.IsAssociatedWithDeletedSite,
                        UserName = c.UserName,
                        UserDomain = c.UserDomain,
                        SiteName = clusterSites != null &&
                            !String.IsNullOrEmpty(c.SiteId) &&
                            clusterSites.TryGetValue(c.SiteId, out var siteModel) &&
                            siteModel != null ? siteModel.SiteName : String.Empty,
                        CopiedFrom = c.CopiedFrom,
                        IsRedundante = c.IsRedundante,
                        CloudCredentialType = c.CloudCredentialType.ToConfigType()
                    })
            );

            return JObject.FromObject(res);
        }
    }
}
