/*
 * Answers user membership questions, such as whether a UPN exists and which roles it has, by
 * routing each call to the site that serves the UPN's domain. It also validates LDAP credentials
 * and translates UPNs to SAM account names. The SuitableNode methods take the site from the UPN's
 * domain. If that is the local node's site they answer locally; otherwise they pick a node of that
 * site and call the matching LocalNode method on it through a remote IUserMembershipService
 * client. Failures on the routing paths are logged, reported to QueryAPIPerformanceLogger and
 * rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using log4net;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Client.SecurityPolicy.Exceptions;
using CalnoRix.DS.Cache;
using static CalnoRix.Extentions;
using CalnoRix.DS;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.Extensions;
using CalnoRix.ZalriVio.Client.Enums;
using CalnoRix.ZalriVio.Client.ClusterMonitor.UserMembership;
using CalnoRix.Services;
using System.Security;
using ZalriVio.ClusterMonitor;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{
    internal class UserMembershipService : IUserMembershipService
    {
        private static readonly ILog _logger = LogManager.GetLogger("UserMembershipService");

        private readonly IUserMembershipProvider _userMembershipProvider;
        private readonly MonitorCluster _cluster;
        private readonly ISiteMap _siteMap;

        public UserMembershipService(MonitorCluster cluster, ISiteMap siteMap)
        {
            // Taken from ServiceDirector at construction rather than passed in; in this class only
            // IsUpnExistOnLocalNode uses it.
            _userMembershipProvider = ServiceDirector.GetService<IUserMembershipProvider>();
            _cluster = cluster ?? throw new ArgumentNullException(nameof(cluster));
            _siteMap = siteMap ?? throw new ArgumentNullException(nameof(siteMap));
        }

        /// <summary>
        /// Both local role paths, GetUserRolesFromSuitableNode and GetUserRolesViaLocalNode,
        /// resolve roles here through the shared SecurityPolicyFactory instance.
        /// </summary>
        private static string[] _GetUserRolesViaLocalNode(string upn)
        {
            return SecurityPolicyFactory.Instance.GetUserRolesViaLocalNode(upn);
        }

        /// <summary>
        /// Reads the sites from the static SiteMap, not the injected _siteMap. It throws
        /// SiteForDomainNotFoundException when the domain maps to no site. With several sites it
        /// logs MultipleSitesForDomain and takes the first, so {"A","B"} logs count=2 and returns
        /// "A". PickedSiteForDomain is logged on every call, even when there is only one site.
        /// </summary>
        private static string _GetOrPickSiteId(string domain, string correlationId)
        {
            var sites = SiteMap.GetSitesForDomain(domain);
            if (!sites.Any())
            {
                throw new SiteForDomainNotFoundException($"The site for domain '{domain}' is unknown");
            }

            if (sites.Count > 1)
            {
                _logger.Warn($"event_name=MultipleSitesForDomain domain_name={domain} count={sites.Count} correlation_id={correlationId}");
            }
            var siteId = sites.First();
            _logger.Warn($"event_name=PickedSiteForDomain site_id={siteId} domain_name={domain} correlation_id={correlationId}");
            return siteId;
        }

        /// <summary>
        /// Because _GetOrPickSiteId throws on an unknown domain, false comes back only when the
        /// picked site id itself is null or empty. Any exception is reported and rethrown rather
        /// than turned into false.
        /// </summary>
        public bool IsUpnExistOnSuitableNode(string upn, string correlationId)
        {
            try
            {
                _logger.Debug($"event_name=ValidateUpnExist upn={upn} correlation_id={correlationId}");
                var domain = Utilities.GetDomainNameFromUpn(upn);
                string siteId = _GetOrPickSiteId(domain, correlationId);
                if (String.IsNullOrEmpty(siteId)) return false;
                if (_cluster.LocalNode.SiteId == siteId)
                {
                    return this.IsUpnExistOnLocalNode(upn, correlationId);
                }
                else
                {
                    var node = _PickClusterNode(siteId);
                    _logger.Debug($"event_name=ValidateUpnExistViaNode upn={upn} node={node.Name} correlation_id={correlationId}");
                    // The client is disposed when the block ends. The remote node answers through
                    // its own IsUpnExistOnLocalNode.
                    using (var userMembershipService = node.GetOrCreateClient<IUserMembershipService>("UserMembershipService", true))
                    {
                        bool exist = userMembershipService.Proxy.IsUpnExistOnLocalNode(upn, correlationId);
                        _logger.Debug($"event_name=GotValidateUpnExist upn={upn} exist={exist} correlation_id={correlationId}");
                        return exist;
                    }
                }
            }
            catch (Exception exception)
            {
                _logger.Error($"event_name=FailedToValidateUpnExist upn={upn} correlation_id={correlationId}", exception);
                Tuple<string, object>[] properties = new[]
                {
                    new Tuple<string, object>("upn", upn),
                     new Tuple<string, object>("correlationId", correlationId),
                     new Tuple<string, object>("exception", exception.ToString())
                 };
                QueryAPIPerformanceLogger.ReportError("IsUpnExistOnSuitableNodeFailed", "UpnResolver", $"Failed to validate upn {upn}.", properties);
                throw;
            }
        }

        /// <summary>
        /// Serves both the local branch above and calls from other nodes. Unlike the SuitableNode
        /// methods, it does not report failures to QueryAPIPerformanceLogger.
        /// </summary>
        public bool IsUpnExistOnLocalNode(string upn, string correlationId)
        {
            try
            {
                _logger.Debug($"event_name=ValidateUpnExistViaLocalNode upn={upn} correlation_id={correlationId}");
                bool exist = _userMembershipProvider.ValidateUpn(upn);
                _logger.Debug($"event_name=GotUpnExistViaLocalNode upn={upn} exist={exist} correlation_id={correlationId}");
                return exist;
            }
            catch (Exception exception)
            {
                _logger.Error($"event_name=FailedToValidateUpnExistViaLocalNode upn={upn} correlation_id={correlationId}", exception);
                throw;
            }
        }

        public string[] GetUserRolesFromSuitableNode(string upn, string correlationId)
        {
            try
            {
                _logger.Debug($"event_name=GettingUserRoles upn={upn} correlation_id={correlationId}");
                string domain = Utilities.GetDomainNameFromUpn(upn);
                string siteId = _GetOrPickSiteId(domain, correlationId);
                // Unlike IsUpnExistOnSuitableNode, a null or empty site id falls back to the local
                // node's roles instead of ending the call.
                if (String.IsNullOrEmpty(siteId) || _cluster.LocalNode.SiteId == siteId)
                {
                    var roles = UserMembershipService._GetUserRolesViaLocalNode(upn);
                    return roles;
                }
                else
                {
                    var node = _PickClusterNode(siteId);
                    _logger.Debug($"event_name=GettingUserRolesViaNode upn={upn} node={node.Name} correlation_id={correlationId}");
                    using (var userMembershipService = node.GetOrCreateClient<IUserMembershipService>("UserMembershipService", true))
                    {
                        string[] roles = userMembershipService.Proxy.GetUserRolesViaLocalNode(upn, correlationId);
                        _logger.Debug($"event_name=GotUserRoles upn={upn} count={roles.Length} correlation_id={correlationId}");
                        return roles;
                    }
                }
            }
            catch (Exception exception)
            {
                _logger.Error($"event_name=FailedToGetUserRoles upn={upn} correlation_id={correlationId}", exception);
                Tuple<string, object>[] properties = new[]
                {
                    new Tuple<string, object>("upn", upn),
                     new Tuple<string, object>("correlationId", correlationId),
                     new Tuple<string, object>("exception", exception.ToString())
                 };
                QueryAPIPerformanceLogger.ReportError("GetUserRolesFromSuitableNodeFailed", "UpnResolver", $"Failed to get user upn {upn}.", properties);
                throw;
            }
        }

        /// <summary>
        /// Lists the site's nodes and picks one through the Random extension. It throws
        /// InvalidOperationException when the site has none, which the callers' catch blocks log,
        /// report and rethrow.
        /// </summary>
        private ClusterNode _PickClusterNode(string siteId)
        {
            var _alive_Nodes = _cluster.Nodes.GetNodesForSite(siteId).ToList();
            if (!_alive_Nodes.Any())
            {
                throw new InvalidOperationException($"There are no nodes available for site {siteId}");
            }
            var node = _alive_Nodes.Random();
            return node;
        }

        public string[] GetUserRolesViaLocalNode(string upn, string correlationId)
        {
            try
            {
                _logger.Debug($"event_name=GettingUserRolesViaLocalNode upn={upn} correlation_id={correlationId}");
                var roles = UserMembershipService._GetUserRolesViaLocalNode(upn);
                _logger.Debug($"event_name=GotUserRolesViaLocalNode upn={upn} count={roles.Length} correlation_id={correlationId}");
                return roles;
            }
            catch (Exception exception)
            {
                _logger.Error($"event_name=FailedToGetUserRolesViaLocalNode upn={upn} correlation_id={correlationId}", exception);
                throw;
            }
        }

        /// <summary>
        /// The response carries two flags: Success means the credential check ran to completion,
        /// and Valid holds its answer. An exception while checking monitor scope becomes
        /// DomainNotFound, a domain outside the scope becomes DomainNotInSite, and in both cases
        /// the credentials are never checked.
        /// </summary>
        public LDAPLoginResponse PerformLDAPLogin(LDAPLoginRequest request)
        {
            var response = new LDAPLoginResponse();
            try
            {
                // we first of all want to check if the domain is found and thus connected
                if (!_siteMap.IsDomainInMonitorScope(request.DomainDnsName))
                {
                    return response.FailWith(ValidateCredentialsErrorCode.DomainNotInSite, $"Domain {request.DomainDnsName} is out of reach.");
                }
            }
            catch (Exception)
            {
                return response.FailWith(ValidateCredentialsErrorCode.DomainNotFound, $"Could not find AD connection for {request.DomainDnsName}");
            }
            try
            {
                response.Valid = LoginViaMonitorManager.IsValidDomain(request.DomainDnsName, request.DomainNetbiosName, request.User, request.Password.GetPassword(), request.RequestId);
                response.Success = true;
            }
            catch (ValidateCredentialsException validateCredentialsException)
            {
                // A ValidateCredentialsException keeps its own error code. Any other exception
                // maps to General with its message, and the response is still returned rather than
                // thrown.
                response.FailWith(validateCredentialsException.ValidateCredentialsErrorCode, validateCredentialsException.Message);
            }
            catch (Exception ex)
            {
                response.FailWith(ValidateCredentialsErrorCode.General, ex.Message);
            }
            return response;
        }

        /// <summary>
        /// Splits on '@' and needs exactly two parts, so "user" and "a@b@c" both get
        /// user_principle_invalid. Each AD connection whose domain lists the suffix, compared
        /// case-insensitively, is asked for the SAM account name, so one UPN can yield several
        /// principals. Each one carries the local node's site id, and no match gives an empty array
        /// rather than an error.
        /// </summary>
        public TranslateNameResponse TranslateUPNToSamAccountName(TranslateNameRequest request)
        {

            string upn = request.Upn;
            string[] parts = upn.Split(new[] { '@' });
            if (parts.Length != 2)
            {
                return TranslateNameResponse.FromError(TranslateNameErrorCode.user_principle_invalid);
            }
            string upnSuffix = parts[1];
            var principles = new List<UserPrincipleInfo>();

            var connections = dsCache.Domains.GetADConnections();
            foreach (var adConnection in connections)
            {
                dsDomain domain;
                try
                {
                    domain = dsCache.Domains.GetDomain(adConnection.FQDN);
                }
                catch(Exception e)
                {
                    // A domain that cannot be loaded is skipped, so the remaining connections are
                    // still searched.
                    _logger.Error($"Failed to get domain {adConnection.FQDN}", e);
                    continue;
                }
                if (domain.GetUPNSuffixes().ToHashSet(StringComparer.OrdinalIgnoreCase).Contains(upnSuffix))
                {
                    try
                    {
                        string accountName = domain.FindSamAccountNameByUPN(upn);
                        // Null or empty account names are dropped. A failed lookup only logs a
                        // warning, and the loop moves on to the next connection.
                        if (!accountName.IsNullOrEmpty())
                        {
                            principles.Add(new UserPrincipleInfo
                            {
                                Upn = upn,
                                DomainDNS = domain.sDNSName,
                                DomainNetbios = domain.sNETBIOSName,
                                SamAccountName = accountName,
                                SiteId = _cluster.LocalNode.SiteId,
                            });
                        }
                    }
                    catch (Exception e)
                    {
                        _logger.Warn($"Failed to lookup {upn} on {adConnection.FQDN}", e);
                    }
                }
            }
            var response = new TranslateNameResponse
            {
                Principles = principles.ToArray(),
            };
            return response;
        }
    }
}
