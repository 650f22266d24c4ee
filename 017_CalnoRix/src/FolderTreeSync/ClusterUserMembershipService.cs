/*
 * Answers membership questions about a user principal name (UPN): whether it exists, what roles it
 * holds, whether LDAP credentials are valid, and which SAM account names it maps to. The existence
 * and role queries take the domain after the '@' and map it to a site. If the local node belongs
 * to that site, they answer here. Otherwise they pick a random node of that site and call its
 * local-node counterpart through a service proxy, so the remote side answers without forwarding
 * again. Failures are logged with the correlation id and rethrown. Login validation and name
 * translation never forward and use only this process's site map and directory cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.ClusterMonitor.Shared.Extentions;
using log4net;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.ClusterMonitor;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ServiceModel;
using CalnoRix.ZalriVio.Client.ClusterMonitor.UserMembership;
using CalnoRix.ZalriVio.Client.Enums;
using CalnoRix.ZalriVio.Client.Extensions;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Client.SecurityPolicy.Exceptions;
using CalnoRix.DS;
using CalnoRix.DS.Cache;
using CalnoRix.Services;

namespace FolderTreeSync
{
    /// <summary>
    /// One instance serves every call concurrently, so all fields are assigned once during
    /// construction and only read afterwards.
    /// </summary>
    [ServiceBehavior(UseSynchronizationContext = false, InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    internal class ClusterUserMembershipService : IUserMembershipService
    {
        #region Fields
        private static readonly ILog Log = LogManager.GetLogger("UserMembershipService");
        private readonly MonitorCluster _cluster;
        private readonly ISiteMap _siteMap;
        /// <summary>
        /// Resolved from the service directory when the instance is created, and used only by the
        /// local existence check.
        /// </summary>
        private readonly IUserMembershipProvider _userMembershipProvider = ServiceDirector.GetService<IUserMembershipProvider>();

        #endregion Fields

        #region ctors
        public ClusterUserMembershipService(
            MonitorCluster cluster, ISiteMap siteMap)
        {
            _cluster = cluster ?? throw new ArgumentNullException("cluster");
            _siteMap = siteMap ?? throw new ArgumentNullException("siteMap");
        }
        #endregion ctors
        #region Functions
        /// <summary>
        /// Roles come from the security policy of the local node, with no forwarding.
        /// </summary>
        private static string[] GetUserRolesLocally(string upn)
        {
            return SecurityPolicyFactory.Instance.GetUserRolesViaLocalNode(upn);
        }

        /// <summary>
        /// Throws SiteForDomainNotFoundException when the domain maps to no site. When it maps to
        /// several, it logs a warning and takes the first in the order returned by the static
        /// SiteMap, not the injected _siteMap.
        /// </summary>
        private static string GetSiteIdForDomain(string domainName, string correlationId)
        {
            var sites = SiteMap.GetSitesForDomain(domainName);
            if (!sites.Any())
                throw new SiteForDomainNotFoundException("The site for domain '" + domainName + "' is unknown");

            if (sites.Count > 1)
                Log.Warn($"event_name=MultipleSitesForDomain domain_name={domainName} count={sites.Count} correlation_id={correlationId}");

            var res = sites.First();
            Log.Warn("event_name=PickedSiteForDomain site_id=" + res + " domain_name=" + domainName + " correlation_id=" + correlationId);
            return res;
        }

        /// <summary>
        /// Checks whether <paramref name="upn"/> exist under a suitable NODE
        /// </summary>
        public bool IsUpnExistOnSuitableNode(string upn, string correlationId)
        {
            try
            {
                Log.Debug("event_name=ValidateUpnExist upn=" + upn + " correlation_id=" + correlationId);
                var siteId = GetSiteIdForDomain(Utilities.GetDomainNameFromUpn(upn), correlationId);
                // GetSiteIdForDomain throws rather than returning nothing, so this branch runs
                // only if the site map yields an empty entry.
                if (string.IsNullOrEmpty(siteId))
                    return false;

                if (_cluster.LocalNode.SiteId == siteId)
                    return IsUpnExistOnLocalNode(upn, correlationId);

                var node = GetRandomNodeForSite(siteId);
                Log.Debug("event_name=ValidateUpnExistViaNode upn=" + upn + " node=" + node.Name + " correlation_id=" + correlationId);
                // The proxy is disposed after the single call. Calling IsUpnExistOnLocalNode on
                // the remote node stops it from routing the request again.
                using (var client = node.GetOrCreateClient<IUserMembershipService>("UserMembershipService", true))
                {
                    var exist = client.Proxy.IsUpnExistOnLocalNode(upn, correlationId);
                    Log.Debug($"event_name=GotValidateUpnExist upn={upn} exist={exist} correlation_id={correlationId}");
                    return exist;
                }
            }
            catch (Exception ex)
            {
                Log.Error("event_name=FailedToValidateUpnExist upn=" + upn + " correlation_id=" + correlationId, ex);
                QueryAPIPerformanceLogger.ReportError("IsUpnExistOnSuitableNodeFailed", "UpnResolver", "Failed to validate upn " + upn + ".", Tuple.Create("upn", (object)upn), Tuple.Create("correlationId", (object)correlationId), Tuple.Create("exception", (object)ex.ToString()));
                throw;
            }
        }

        /// <summary>
        /// Checks whether <paramref name="upn"/> exist on LOCAL node
        /// </summary>
        public bool IsUpnExistOnLocalNode(string upn, string correlationId)
        {
            try
            {
                Log.Debug("event_name=ValidateUpnExistViaLocalNode upn=" + upn + " correlation_id=" + correlationId);
                // The answer comes solely from the membership provider on this machine.
                var exist = _userMembershipProvider.ValidateUpn(upn);
                Log.Debug($"event_name=GotUpnExistViaLocalNode upn={upn} exist={exist} correlation_id={correlationId}");
                return exist;
            }
            catch (Exception ex)
            {
                Log.Error("event_name=FailedToValidateUpnExistViaLocalNode upn=" + upn + " correlation_id=" + correlationId, ex);
                throw;
            }
        }

        /// <summary>
        /// Gets user's roles under a suitable node
        /// </summary>
        public string[] GetUserRolesFromSuitableNode(string upn, string correlationId)
        {
            try
            {
                Log.Debug("event_name=GettingUserRoles upn=" + upn + " correlation_id=" + correlationId);
                var siteId = GetSiteIdForDomain(Utilities.GetDomainNameFromUpn(upn), correlationId);
                // Unlike the existence check, an empty site id falls back to local roles here
                // rather than returning a negative answer.
                if (string.IsNullOrEmpty(siteId) || _cluster.LocalNode.SiteId == siteId)
                    return GetUserRolesLocally(upn);

                var node = GetRandomNodeForSite(siteId);
                Log.Debug("event_name=GettingUserRolesViaNode upn=" + upn + " node=" + node.Name + " correlation_id=" + correlationId);
                using (var client = node.GetOrCreateClient<IUserMembershipService>("UserMembershipService", true))
                {
                    // The remote counterpart reads its own local security policy, so the roles
                    // returned reflect that node's view.
                    var roles = client.Proxy.GetUserRolesViaLocalNode(upn, correlationId);
                    Log.Debug($"event_name=GotUserRoles upn={upn} count={roles.Length} correlation_id={correlationId}");
                    return roles;
                }
            }
            catch (Exception ex)
            {
                Log.Error("event_name=FailedToGetUserRoles upn=" + upn + " correlation_id=" + correlationId, ex);
                QueryAPIPerformanceLogger.ReportError("GetUserRolesFromSuitableNodeFailed", "UpnResolver", "Failed to get user upn " + upn + ".", Tuple.Create("upn", (object)upn), Tuple.Create("correlationId", (object)correlationId), Tuple.Create("exception", (object)ex.ToString()));
                throw;
            }
        }
        /// <summary>
        /// Picks one node of the site at random, which spreads forwarded requests across the site.
        /// It throws InvalidOperationException when the cluster lists no node for the site.
        /// </summary>
        private ClusterNode GetRandomNodeForSite(string siteId)
        {
            var nodes = _cluster.Nodes.GetNodesForSite(siteId).ToList();
            if (!nodes.Any())
                throw new InvalidOperationException("There are no nodes available for site " + siteId);

            return nodes.Random();
        }


        /// <summary>
        /// Gets user's roles on LOCAL node
        /// </summary>
        public string[] GetUserRolesViaLocalNode(string upn, string correlationId)
        {
            try
            {
                Log.Debug("event_name=GettingUserRolesViaLocalNode upn=" + upn + " correlation_id=" + correlationId);
                var roles = GetUserRolesLocally(upn);
                Log.Debug($"event_name=GotUserRolesViaLocalNode upn={upn} count={roles.Length} correlation_id={correlationId}");
                return roles;
            }
            catch (Exception ex)
            {
                Log.Error("event_name=FailedToGetUserRolesViaLocalNode upn=" + upn + " correlation_id=" + correlationId, ex);
                throw;
            }
        }
        /// <summary>
        /// Never throws for domain or credential problems; every outcome is carried in the
        /// response. Success means validation ran to completion, and Valid holds the verdict.
        /// </summary>
        public LDAPLoginResponse PerformLDAPLogin(LDAPLoginRequest request)
        {
            var response = new LDAPLoginResponse();

            try
            {
                // The scope check runs first so that no credential check is attempted for an
                // out-of-scope domain.
                if (!_siteMap.IsDomainInMonitorScope(request.DomainDnsName))
                    return response.FailWith(ValidateCredentialsErrorCode.DomainNotInSite, "Domain " + request.DomainDnsName + " is out of reach.");
            }
            catch(Exception)
            {
                // Any failure of the scope check itself is reported as DomainNotFound, not as out
                // of scope.
                return response.FailWith(ValidateCredentialsErrorCode.DomainNotFound, "Could not find AD connection for " + request.DomainDnsName);
            }

            try
            {
                // The password is unwrapped from the request only at the point of validation.
                response.Valid = LoginViaMonitorManager.IsValidDomain(request.DomainDnsName, request.DomainNetbiosName, request.User, request.Password.GetPassword(), request.RequestId);
                response.Success = true;
            }
            catch (ValidateCredentialsException ex)
            {
                // The value returned by FailWith is not used here, because the same response
                // object is returned at the end.
                response.FailWith(ex.ValidateCredentialsErrorCode, ex.Message);
            }
            catch (Exception ex)
            {
                response.FailWith(ValidateCredentialsErrorCode.General, ex.Message);
            }

            return response;
        }
        /// <summary>
        /// Searches every cached AD connection whose domain accepts the UPN's suffix and collects
        /// one entry per domain that resolves a SAM account name.
        /// </summary>
        public TranslateNameResponse TranslateUPNToSamAccountName(TranslateNameRequest request)
        {
            var upn = request.Upn;
            var parts = upn.Split('@');
            // The UPN must contain exactly one '@'. "user" yields 1 part and "a@b@c" yields 3, and
            // both return error code 1. "user@" yields 2 parts and continues with an empty suffix.
            if (parts.Length != 2)
            {
                return TranslateNameResponse.FromError(1);
            }
            var domain = parts[1];

            var userPrincipleInfoList = new List<UserPrincipleInfo>();
            foreach (var adConnection in dsCache.Domains.GetADConnections())
            {
                dsDomain dsDomain;
                try
                {
                    // A domain that cannot be loaded is logged and skipped, so one bad connection
                    // does not stop the search.
                    dsDomain = dsCache.Domains.GetDomain(adConnection.FQDN);
                }
                catch (Exception e)
                {
                    Log.Error("Failed to get domain " + adConnection.FQDN, e);
                    continue;
                }
                // The suffix comparison ignores case. The suffix set is rebuilt for each domain on
                // every call.
                if (CalnoRix.Extentions.ToHashSet(dsDomain.GetUPNSuffixes(), StringComparer.OrdinalIgnoreCase).Contains(domain))
                {
                    try
                    {
                        var samAccountName = dsDomain.FindSamAccountNameByUPN(upn);
                        // Only non-empty names are kept. A lookup failure is only a warning, so
                        // the result can list several domains, or none.
                        if (!samAccountName.IsNullOrEmpty())
                        {
                            // Each entry records the local node's site, since the lookup ran in
                            // this process.
                            userPrincipleInfoList.Add(new UserPrincipleInfo
                            {
                                Upn = upn,
                                DomainDNS = dsDomain.sDNSName,
                                DomainNetbios = dsDomain.sNETBIOSName,
                                SamAccountName = samAccountName,
                                SiteId =    _cluster.LocalNode.SiteId
                            });
                        }
                    }
                    catch (Exception e)
                    {
                        Log.Warn("Failed to lookup " + upn + " on " + adConnection.FQDN, e);
                    }
                }

            }
            // When no domain matches, the result is an empty array with no error code, which
            // differs from the malformed-UPN case.
            return new TranslateNameResponse
            {
                Principles = userPrincipleInfoList.ToArray()
            };
        }
        #endregion
    }
}
