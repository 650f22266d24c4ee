/*
 * Runs a monitor-side login in two steps. GetPublicKey creates a key set, caches it under a new id
 * with a five-minute lifetime, and returns the exported public key, that id and the local monitor
 * id. ValidateCredentials gets the private key for the monitor id and key id sent with the request
 * and uses it to decrypt the UPN and password. It then finds the user's domain and account in one
 * of two ways. If the caller supplied account info, that info is checked against a cluster-wide
 * UPN translation; otherwise a shadow-account lookup is done, with the UPN as fallback. The
 * password is checked against AD, either locally or on a node of the site that owns the domain,
 * and a JWT is requested when it passes. _readyKeys is shared by GetPublicKey, GetCachedKeysData
 * and a 30-minute sweep timer, and every access to it is under _lockObject.
 */
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.WCFConnector.Engines;
using Grpc.Core;
using LibUserManagement.DataContracts.Login;
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using CalnoRix.ClusterMonitor.Client.RemoteExecution;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Interfaces;
using CalnoRix.ZalriVio.Client.ClusterMonitor.UserMembership;
using CalnoRix.ZalriVio.Client.Enums;
using CalnoRix.ZalriVio.Client.Extensions;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.SessionProviders;
using CalnoRix.ZalriVio.Security;
using CalnoRix.ZalriVio.SessionProviders;
using CalnoRix.ZalriVio.Puzzle;
using CalnoRix.DS;
using CalnoRix.Services;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.DirectoryServices.ActiveDirectory;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Security.Authentication;
using System.Threading.Tasks;
using System.Timers;
using Microsoft.Win32;
using UserManagement.DataContracts;
using UserManagement.WSClients;
using System.Security.Principal;
using ZalriVio.Client.Base;
using paCommon.Core;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
    public class LoginViaMonitorManager : ILoginViaMonitorManager
    {
        private readonly MonitorCluster _cluster;
        private readonly IMonitorPrivateKeyProvider _monitorPrivateKeyProvider;
        /// <summary>
        /// Cached key sets by generated id. A Dictionary is not thread-safe, and the timer sweep
        /// runs on a different thread from request handling, so every read and write here takes
        /// _lockObject.
        /// </summary>
        private readonly Dictionary<string, KeysData> _readyKeys;
        private readonly object _lockObject = new object();
        private readonly ICryptoProvider _cryptoProvider;
        private readonly IIndependentSitesHelper _independentSitesHelper;
        /// <summary>
        /// Sweeps every 30 minutes. An entry that is never claimed can stay cached for up to about
        /// 35 minutes: its 5-minute lifetime plus one full interval.
        /// </summary>
        private readonly Timer _cleanExpiredKeysTimer;
        private static readonly ILog s_log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// This is static, so every instance shares it. Each constructor reads it again: a registry
        /// value of 1 sets it true, and a failed read resets it to false.
        /// </summary>
        private static bool useOldSolveAuth = false;
        //HKU\S-1-5-20\Software\CalnoRix\ZalriVio\MonitorSvc
        private const string _registrySubKey = @"S-1-5-20\Software\CalnoRix\ZalriVio\MonitorSvc";
        private const string _secureKeyValue = "UseOldSolveAuth";
        

        public LoginViaMonitorManager(MonitorCluster cluster, IMonitorPrivateKeyProvider monitorPrivateKeyProvider)
        {
            _cluster = cluster;
            _monitorPrivateKeyProvider = monitorPrivateKeyProvider;
            _readyKeys = new Dictionary<string, KeysData>();
            _cryptoProvider = ServiceDirector.GetService<ICryptoProvider>();
            _independentSitesHelper = ServiceDirector.GetService<IIndependentSitesHelper>();

            
            // The timer is enabled in the initializer before the handler is attached below. The
            // first Elapsed event is 30 minutes away, so the subscription on the next line is in
            // place long before it.
            _cleanExpiredKeysTimer = new Timer
            {
                AutoReset = true,
                Enabled = true,
                Interval = TimeSpan.FromMinutes(30).TotalMilliseconds
            };
            _cleanExpiredKeysTimer.Elapsed += OnCleanExpiredKeysTimerEllapsed;
            
            
            // The registry flag is read once for each construction. Its value decides how
            // ValidateCredentials derives the NetBIOS domain when no account info is supplied.
            initiateUseOldSolveAuthVariable();
        }

        private static void initiateUseOldSolveAuthVariable()
        {
            try
            {
                // If the subkey is missing, OpenSubKey returns null and the GetValue call below
                // throws. The catch block then logs the error and leaves the flag false.
                using (RegistryKey parent = Registry.Users.OpenSubKey(_registrySubKey, false))
                {
                    // A missing value defaults to 0. Convert.ToInt32 accepts an int or a numeric
                    // string, so both 1 and "1" enable the flag. A non-numeric string throws and
                    // ends in the catch.
                    object registryValue = parent.GetValue(_secureKeyValue, 0);
                    if(registryValue != null && Convert.ToInt32(registryValue) == 1)
                    {
                        useOldSolveAuth = true;
                    }
                }
            }
            catch (Exception ex)
            {
                s_log.Error("Unable reading useOldSolveAuth key. Using \"False\" as default.", ex);
                useOldSolveAuth = false;
            }
        }


        public GetPublicKeyInfo GetPublicKey()
        {
            // Only the first key of the returned set is exported to the client. The whole set is
            // cached so the matching private key can be found later.
            var publicKeys = _cryptoProvider.GetKeys();

            //adding the keys to memory with expiry timestamp that vary per request 
            var newKeysData = new KeysData { CreateDateTime = DateTime.UtcNow, ExpiresAfter = TimeSpan.FromMinutes(5), Keys = publicKeys, Id = Guid.NewGuid().ToString() };
            lock (_lockObject)
            {
                // Ids are new GUIDs, so Add's duplicate-key exception is not expected. Each call
                // adds a new entry, even for the same client.
                _readyKeys.Add(newKeysData.Id, newKeysData);
            }

            // The first cached key string is turned into a key object, and only its public part is
            // exported as text for the client to encrypt with.
            var publicKey = EncryptionDecryptionUtilities.ExportPublicKey(EncryptionDecryptionUtilities.ConvertStringKeyToKey(newKeysData.Keys.First())).ToString();
            var getPublicKeyInfo = new GetPublicKeyInfo
            {
                KeysId = newKeysData.Id,
                MonitorId = _cluster.LocalNode.ID,
                PublicKey = publicKey
            };
            return getPublicKeyInfo;
        }

        /// <summary>
        /// Claims a cached key set once: it is removed as it is returned, so a second call with the
        /// same id gets null. Expiry is not checked here; entries older than five minutes are
        /// removed only by the timer sweep.
        /// </summary>
        public KeysData GetCachedKeysData(string keysId)
        {
            try
            {
                lock (_lockObject)
                {
                    // An unknown id, one already claimed, or one already swept all give null
                    // instead of throwing.
                    if (!_readyKeys.TryGetValue(keysId, out KeysData originPublicKeys))
                    {
                        return null;
                    }
                    _readyKeys.Remove(keysId);
                    return originPublicKeys;
                }
            }
            catch (Exception ex)
            {
                s_log.Error($"Error while getting cached keys data", ex);
                throw;
            }


        }

        public ValidateCredentialsInfo ValidateCredentials(ValidateCredentialsRequest request)
        {
            s_log.Debug($"ValidateCredentials ENTER");

            // MonitorId and KeysId are the values GetPublicKey returned to the client, which the
            // client sends back with the encrypted payload.
            var privateKey = _monitorPrivateKeyProvider.GetPrivateKey(request.MonitorId, request.KeysId);
            // The decrypted text is JSON for LoginRequestBody. The payload holds the UPN and
            // password, and may also hold AD account info.
            LoginRequestBody jsonData = JsonConvert.DeserializeObject<LoginRequestBody>(_cryptoProvider.Decrypt(request.EncryptedData, privateKey));
            
            // Account info on the request itself wins over account info inside the encrypted
            // payload.
            var singleSignOnInformation = request.ADInfo ?? jsonData.ADInfo;
            
            if (singleSignOnInformation is null)
            {
                NtAccountInfo ntAccountInfo = PerformUserValidation(jsonData.Upn, request.headers.requestId);
                var userDomain = GetUserDnsDomain(ntAccountInfo, jsonData.Upn);
                var userDomainWithoutTld = userDomain;
                var userName = GetUserName(ntAccountInfo, jsonData.Upn);

                // With the legacy flag set, the NetBIOS name becomes the first DNS label, so
                // "corp.example.com" gives "corp". Without it, the NetBIOS field holds the full
                // DNS domain.
                if (useOldSolveAuth)
                {
                    userDomainWithoutTld = GetDomainWithoutTLD(userDomain);
                }

                singleSignOnInformation = new UserPrincipleInfo
                {
                    Upn = jsonData.Upn,
                    DomainDNS = userDomain,
                    DomainNetbios = userDomainWithoutTld,
                    SamAccountName = userName,
                };
            }
            else
            {
                // The supplied UPN is replaced by the one from the decrypted payload before the
                // supplied account is checked against it. The check may throw, or may update
                // DomainNetbios.
                singleSignOnInformation.Upn = jsonData.Upn;
                EnsurePrincipalMatchesUpn(singleSignOnInformation);
            }

            s_log.Info($"Validation params: userDnsDomain:{singleSignOnInformation.DomainDNS} userDomain:{singleSignOnInformation.DomainNetbios} userName:{singleSignOnInformation.SamAccountName}");
            var dnsDomain = singleSignOnInformation.DomainDNS;
            var domainNetbios = singleSignOnInformation.DomainNetbios;
            QueryAPIPerformanceLogger.ReportEvent("ValidationParams", null, null, Tuple.Create("userPrincipalName", (object)singleSignOnInformation.Upn), Tuple.Create("userDnsDomain", (object)dnsDomain), Tuple.Create("userDomain", (object)domainNetbios), Tuple.Create("userName", (object)singleSignOnInformation.SamAccountName));
            s_log.Debug($"ValidateCredentials before IsValidDomain");
            var credentialsInfo = new ValidateCredentialsInfo();
            credentialsInfo.ADInfo = singleSignOnInformation;
            // IsValidDomain returns false only for rejected credentials. An unmapped domain, a
            // domain that cannot be found, or a remote failure throws ValidateCredentialsException
            // out of this method instead.
            credentialsInfo.IsValid = IsValidDomain(request, jsonData, dnsDomain, domainNetbios, singleSignOnInformation.SamAccountName, credentialsInfo);
            s_log.Debug($"ValidateCredentials before GetJwtInfo   jsonData.Upn = '" + jsonData.Upn + "'");
            // A token is requested only after a successful check. GetJwtInfo returns an empty
            // string in private cloud and throws if token creation fails, so a valid login never
            // comes back silently without a token in public cloud.
            credentialsInfo.JwtLoginInfo = credentialsInfo.IsValid ? GetJwtInfo(jsonData.Upn, request.headers.requestId) : string.Empty; //API token generation
            return credentialsInfo;
        }

        /// <summary>
        /// Accepts supplied account info only if translating its UPN across sites returns a
        /// principal with the same DNS domain and sAMAccountName, compared case-insensitively.
        /// Otherwise it throws a General error. A non-empty NetBIOS name from the match replaces
        /// the supplied one.
        /// </summary>
        private void EnsurePrincipalMatchesUpn(UserPrincipleInfo principal)
        {
            var translation = TranslateUserName(principal.Upn);
            var match = translation?.Principles?.FirstOrDefault(p =>
                string.Equals(p.DomainDNS, principal.DomainDNS, StringComparison.OrdinalIgnoreCase) &&
                string.Equals(p.SamAccountName, principal.SamAccountName, StringComparison.OrdinalIgnoreCase));
            if (match == null)
            {
                throw new ValidateCredentialsException(ValidateCredentialsErrorCode.General, "The supplied account information does not match the user principal name");
            }
            if (!string.IsNullOrEmpty(match.DomainNetbios))
            {
                principal.DomainNetbios = match.DomainNetbios;
            }
        }

        /// <summary>
        /// In independent-site mode, only the local site is asked. Otherwise every site behind a
        /// configured AD connection is asked, except those of domains that have a connection with
        /// an empty site id, and the local site is always added.
        /// </summary>
        public TranslateNameResponse TranslateUserName(string upn)
        {
            bool isIndepenedntMode = _independentSitesHelper.IsIndependentSiteMode;
            if (isIndepenedntMode)
            {
                return TranslateUpn(upn, new[] { _cluster.LocalNode?.SiteId });
            }

            var sharedConfigSynchronizer = ServiceDirector.GetService<IMonitorSharedConfigSynchronizer>();
            var adConnections = sharedConfigSynchronizer.GetMonitorADConnection();
            // Example: connections a.com→S1, a.com→"" and b.com→S2. Domain a.com has an empty site
            // id, so it is dropped as a whole. The sites queried are S2 and the local site.
            var sitesByDomain = adConnections
                .GroupBy(c => c.DomainFQDN, c => c.SiteId, StringComparer.OrdinalIgnoreCase)
                .ToDictionary(g => g.Key, g => g.ToList(), StringComparer.OrdinalIgnoreCase);

            var succesfullyNonEmptyClusters = new HashSet<string>(
                sitesByDomain
                .Where(kvp => kvp.Value.Any(string.IsNullOrEmpty))
                .Select(kvp => kvp.Key), StringComparer.OrdinalIgnoreCase);

            // Passing a null comparer gives the default, case-sensitive string comparison, so "S2"
            // and "s2" would be queried as two sites. Adding the local site id is a no-op when it
            // is already present.
            var siteIds = new HashSet<string>(sitesByDomain
                .Where(kvp => !succesfullyNonEmptyClusters.Contains(kvp.Key))
                .SelectMany(kvp => kvp.Value), null);
            var localClusterNodeSiteId = _cluster.LocalNode?.SiteId;
            siteIds.Add(localClusterNodeSiteId);
            return TranslateUpn(upn, siteIds);
        }

        /// <summary>
        /// Queries each site in parallel. Within a site, nodes are tried in random order until one
        /// returns principals. The local site is queried only through the local node. Results and
        /// per-node error texts are collected in concurrent bags because the site lambdas run on
        /// several threads.
        /// </summary>
        private TranslateNameResponse TranslateUpn(string upn, IEnumerable<string> siteIds)
        {
            var localPrincipals = new ConcurrentBag<UserPrincipleInfo>();
            var errors = new ConcurrentBag<string>();
            var request = new TranslateNameRequest { RequestId = Guid.NewGuid().ToString(), Upn = upn };
            Parallel.ForEach(siteIds, siteId => 
            {
                // Shuffling spreads lookups across a site's nodes. The list is replaced just below
                // when the site is the local one.
                var nodes = _cluster.Nodes.GetNodesForSite(siteId).Randomize().ToList();
                if (string.Equals(siteId, _cluster.LocalNode?.SiteId, StringComparison.OrdinalIgnoreCase))
                {
                    nodes = new List<ClusterNode> { _cluster.LocalNode };
                }

                foreach (var node in nodes)
                {
                    try
                    {
                        using (var requestChannel = node.GetOrCreateClient<IUserMembershipService>("UserMembershipService", true))
                        {
                            var translationResult = requestChannel.Proxy.TranslateUPNToSamAccountName(request);

                            if (translationResult.Success)
                            {
                                if (translationResult.Principles != null)
                                {
                                    translationResult.Principles.ForEach(c => localPrincipals.Add(c));
                                    // This return ends only the current site's lambda, so the
                                    // other sites keep running. A successful reply with null
                                    // Principles falls through to the next node.
                                    return;
                                }
                            }
                            else
                            {
                                // A failed reply is raised so that the catch below records it
                                // under the node's id. The loop then tries the next node in the
                                // same site.
                                throw new Exception(translationResult.ErrorText);
                            }
                        }
                    }
                    catch (Exception ex)
                    {

                        errors.Add($"Error translating {upn} on node {node.ID}: {ex.Message}");
                    }
                }
            });
            TranslateNameResponse response = new TranslateNameResponse();

            // Principals are merged by DNS domain, case-insensitively. The bag's enumeration order
            // is unspecified, so "First" takes the account fields of whichever entry comes first.
            // The site id is picked at random from that domain's distinct non-null site ids, or is
            // null if there are none.
            response.Principles = localPrincipals.GroupBy(p => p.DomainDNS, StringComparer.OrdinalIgnoreCase)
                .Select(g => new
                {
                    UserPrincipleInfo = g.First(),
                    SiteIds = g.Select(c => c.SiteId).Where(c => c != null).Distinct().ToList()
                })
                .Select(c => new UserPrincipleInfo()
                {
                    Upn = c.UserPrincipleInfo.Upn,
                    DomainDNS = c.UserPrincipleInfo.DomainDNS,
                    DomainNetbios = c.UserPrincipleInfo.DomainNetbios,
                    SamAccountName = c.UserPrincipleInfo.SamAccountName,
                    SiteId = c.SiteIds.Randomize().FirstOrDefault()
                })
                .ToArray();
            // Errors do not stop the response. It can hold principals and error text together, or
            // an empty Principles array with only errors.
            response.ErrorText = string.Join("; ", errors);

            return response;
        }

        /// <summary>
        /// SiteMap chooses where the password is checked. If the domain's first mapped site is
        /// non-empty and differs from the local site (case-insensitive), a random node of that site
        /// performs an LDAP login. In every other case the static overload binds to AD locally.
        /// </summary>
        private bool IsValidDomain(ValidateCredentialsRequest request, LoginRequestBody jsonData, string userDnsDomain, string userDomain, string userName, ValidateCredentialsInfo validateCredentialsInfo)
        {
            var sites = SiteMap.GetSitesForDomain(userDnsDomain);
            // A domain with no AD connection mapped to it cannot be checked anywhere, so it is
            // reported as DomainNotFound instead of as a failed login.
            if (sites.Count() == 0)
            {
                throw new ValidateCredentialsException(ValidateCredentialsErrorCode.DomainNotFound, "There is no mapped AD connection for the given domain - " + userDnsDomain);
            }
            var siteId = sites.First();

            if (!string.IsNullOrEmpty(siteId))
            {
                // Example: the local site is "S1" and the domain maps to "s1". The
                // case-insensitive compare returns 0, so validation stays local.
                if (string.Compare(_cluster.LocalNode.SiteId, siteId, true) != 0)
                {
                    // Validation between diffrent sites
                    try
                    {

                        using (var channel = _cluster.Nodes.GetNodes().Where(c => string.Compare(c.SiteId, siteId, true) == 0).ToList().Random().GetOrCreateClient<IUserMembershipService>("UserMembershipService", true))
                        {
                            var req = new LDAPLoginRequest()
                            {
                                RequestId = request.headers.requestId,
                                DomainDnsName = userDnsDomain,
                                DomainNetbiosName = userDomain,
                                User = userName,
                                Password = PasswordString.Create(jsonData.Password)
                            };

                            var responce = channel.Proxy.PerformLDAPLogin(req);

                            // A ValidateCredentialsException from the call or from EnsureSuccess
                            // passes through unchanged. Any other exception is rewrapped with code
                            // General and its message.
                            responce.EnsureSuccess();
                            return responce.Valid;
                        }
                    }
                    catch (ValidateCredentialsException)
                    {
                        throw;
                    }
                    catch (Exception ex)
                    {
                        throw new ValidateCredentialsException(ValidateCredentialsErrorCode.General, ex.Message);
                    }
                }
            }
            // Reached when the domain's site is empty or is the local site. In both cases the
            // decrypted password is checked against AD from this node.
            return IsValidDomain(userDnsDomain, userDomain, userName, jsonData.Password, request.headers.requestId);
        }

        /// <summary>
        /// Prefers the shadow account's sAMAccountName and falls back to the part of the UPN before
        /// '@'. An exception from parsing is logged, and the method then returns an empty string.
        /// </summary>
        private static string GetUserName(NtAccountInfo ntAccountInfo, string upn)
        {
            try
            {
                if (ntAccountInfo == null || string.IsNullOrEmpty(ntAccountInfo.SamAccountName))
                {
                    return GetUserNameFromUpn(upn);
                }
                return ntAccountInfo.SamAccountName;
            }
            catch (Exception ex)
            {
                s_log.Error("Failed to get user dns domain from user due to: ", ex);
            }

            return string.Empty;
        }

        /// <summary>
        /// Uses the public-cloud login engine to request a token for monitor login with a
        /// 300-second lifetime. Any failure is logged and reported with the request id, then
        /// rethrown, so ValidateCredentials fails as a whole.
        /// </summary>
        private static string GetJwtInfo(string upn, string requestId)
        {
            var sessionProvider = ServiceDirector.GetService<IZalriVioSessionProvider>();

            if ((sessionProvider.CurrentSession?.IsPrivateCloud).Value)
            {
                s_log.Debug($"GetJwtInfo(..) isPrivateCloud  ==> return string.Empty");
                return string.Empty;
            }

            try
            {
                var publicCloudSessionProvider = ServiceDirector.GetService<IZalriVioSessionProvider>() as MonitorPublicCloudSessionProvider;
                if (publicCloudSessionProvider?.LoginEngine == null)
                {
                    throw new ValidateCredentialsException(ValidateCredentialsErrorCode.SessionProviderNotValid, "Failed to get session provider");
                }

                var request = GetJWTRequest(publicCloudSessionProvider, upn);
                GetJWTTokenResponse response = publicCloudSessionProvider.LoginEngine.PerformOperationSync<GetJWTTokenResponse>((Func<ProxyService, GetJWTTokenResponse>)((ProxyService p) => p.GetJWTToken(request)), OperationType.GeAuthorizationJWT);
                if (response == null || response.oException != null)
                {
                    throw new ValidateCredentialsException(ValidateCredentialsErrorCode.CreateJwtError, "Failed to create JWT due to " + response?.oException.Message);
                }

                return response.JWTToken;
            }
            catch (Exception ex)
            {
                s_log.Error("Failed to create JWT due to: ", ex);
                QueryAPIPerformanceLogger.ReportError("LoginViaMonitorError", null, null, 
                    Tuple.Create("requestId", (object)requestId), 
                    Tuple.Create("errorMsg", (object)("Failed to create JWT due to:  e.Message = " + ex.Message)), 
                    Tuple.Create("stackTrace", (object)ex.StackTrace));
                throw;
            }
        }

        private static GetJWTTokenRequest GetJWTRequest(PublicCloudSessionProvider publicCloudSessionProvider, string upn)
        {
            // Organization id, user id and user name come from the current public-cloud session,
            // so that session must already have its organization and account contexts loaded.
            // TtlInSeconds 300 means five minutes.
            GetJWTTokenRequest request = new GetJWTTokenRequest { GenerateTokenForMonitorLogin = true, UPN = upn, OrgID = publicCloudSessionProvider.CurrentSession.OrganizationContext.Organization.OrganizationId.ToString(), UserID = publicCloudSessionProvider.CurrentSession.AccountContext.Account.UserId.ToString(), UserName = publicCloudSessionProvider.CurrentSession.AccountContext.Account.UserName, TtlInSeconds = 300 };
            return request;
        }

        /// <summary>
        /// Authenticates by binding to the domain through dsDomain with the user's own credentials.
        /// A non-null result is disposed at once, because only success matters.
        /// AuthenticationException gives false. A domain that cannot be found, and any other
        /// exception, become a ValidateCredentialsException.
        /// </summary>
        public static bool IsValidDomain(string userDnsDomain, string userDomainNetBIOS, string userName, string password, string requestId)
        {
            try
            {
                var managedDomain = dsDomain.GetManagedDomain(userDnsDomain, userDomainNetBIOS, userName, password);
                if (managedDomain == null)
                {
                    // This exception is caught by the general catch below and rethrown with code
                    // General and the message "Domain Not Found", not with DomainNotFound.
                    throw new ValidateCredentialsException(ValidateCredentialsErrorCode.DomainNotFound, "Domain Not Found");
                }

                managedDomain.Dispose();
                return true;
            }
            catch (AuthenticationException authenticationException)
            {
                var logInfoText = $"Failed to authenticate user with the supplied credentials. params userDnsDomain: {userDnsDomain} userDomain: {userDomainNetBIOS} userName: {userName}";
                s_log.Error(logInfoText, authenticationException);
                QueryAPIPerformanceLogger.ReportError("LoginViaMonitorError", null, null,
                    Tuple.Create("requestId", (object)requestId),
                    Tuple.Create("errorMsg", (object)(logInfoText + $" e.Message = {authenticationException.Message}")),
                    Tuple.Create("stackTrace", (object)authenticationException.StackTrace));
                return false;
            }
            catch (ActiveDirectoryObjectNotFoundException ex)
            {
                var logInfoText = $"Could not found domain " + userDnsDomain;
                s_log.Error(logInfoText, ex);
                QueryAPIPerformanceLogger.ReportError("LoginViaMonitorError", null, null,
                    Tuple.Create("requestId", (object)requestId),
                    Tuple.Create("errorMsg", (object)(logInfoText + $" e.Message = {ex.Message}")),
                    Tuple.Create("stackTrace", (object)ex.StackTrace));
                throw new ValidateCredentialsException(ValidateCredentialsErrorCode.DomainNotFound, $"Domain: {userDnsDomain} Not Found");
            }
            catch (Exception ex)
            {
                var logInfoText = "Something went wrong. Supplied params userDnsDomain: " + userDnsDomain + " userName: " + userName;
                s_log.Error(logInfoText, ex);
                QueryAPIPerformanceLogger.ReportError("LoginViaMonitorError", null, null,
                    Tuple.Create("requestId", (object)requestId),
                    Tuple.Create("errorMsg", (object)(logInfoText + $" e.Message = {ex.Message}")),
                    Tuple.Create("stackTrace", (object)ex.StackTrace));
                throw new ValidateCredentialsException(ValidateCredentialsErrorCode.General, ex.Message);
            }
        }

        private static string GetUserNameFromUpn(string upn)
        {
            if (!string.IsNullOrEmpty(upn))
            {
                return upn.Substring(0, upn.IndexOf('@'));
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns the text before the first '.', not the name with only the last label removed:
        /// "corp.example.com" gives "corp". Without a '.', IndexOf returns -1 and Substring throws.
        /// </summary>
        private static string GetDomainWithoutTLD(string userDnsDomain)
        {
            if (!string.IsNullOrEmpty(userDnsDomain))
            {
                return userDnsDomain.Substring(0, userDnsDomain.IndexOf('.'));
            }
            return string.Empty;
        }

        /// <summary>
        /// Prefers the shadow account's DNS domain and falls back to the part of the UPN after '@'.
        /// An exception is logged, and the method then returns an empty string.
        /// </summary>
        private static string GetUserDnsDomain(NtAccountInfo ntAccountInfo, string upn)
        {
            try
            {
                if (ntAccountInfo == null || string.IsNullOrEmpty(ntAccountInfo.UserDnsDomain))
                {
                    return GetUserDnsDomainFromUpn(upn);
                }
                return ntAccountInfo.UserDnsDomain;
            }
            catch (Exception ex)
            {
                s_log.Error("Failed to get user dns domain from user due to: ", ex);
            }

            return string.Empty;
        }

        /// <summary>
        /// Asks the public-cloud login engine for the shadow account of the UPN within the engine's
        /// current organization. Every failure, including a missing provider or an empty reply, is
        /// logged and reported, and null is returned so callers use the UPN instead.
        /// </summary>
        private static NtAccountInfo PerformUserValidation(string upn, string requestId)
        {
            try
            {
                var publicCloudSessionProvider = ServiceDirector.GetService<IZalriVioSessionProvider>() as MonitorPublicCloudSessionProvider;
                if (publicCloudSessionProvider?.LoginEngine == null)
                {
                    throw new ValidateCredentialsException(ValidateCredentialsErrorCode.SessionProviderNotValid, "Failed to get session provider");
                }

                var request = GetNtAccountInfoRequest(upn, publicCloudSessionProvider.LoginEngine);
                var responce = publicCloudSessionProvider.LoginEngine.PerformOperationSync(_ => _.GetNtAccount(request), OperationType.GetNtAccount);
                if (responce?.AccountInfo == null || responce.oException != null)
                {
                    throw new ValidateCredentialsException(ValidateCredentialsErrorCode.ShadowAccountError, "Failed to get shadow account info due to: " + responce?.oException?.Message);
                }
                return responce.AccountInfo;
            }
            catch (Exception ex)
            {
                s_log.Error("Failed to get shadow account info due to: ", ex);
                QueryAPIPerformanceLogger.ReportError("LoginViaMonitorError", null, null, 
                    Tuple.Create("requestId", (object)requestId), 
                    Tuple.Create("errorMsg", (object)("Failed to get shadow account info due to:  e.Message = " + ex.Message)), 
                    Tuple.Create("stackTrace", (object)ex.StackTrace));
                return null;
            }
        }

        /// <summary>
        /// Returns the text after the first '@'. Without an '@', IndexOf returns -1, so
        /// Substring(0) returns the whole UPN.
        /// </summary>
        private static string GetUserDnsDomainFromUpn(string upn)
        {
            if (!string.IsNullOrEmpty(upn))
            {
                return upn.Substring(upn.IndexOf('@') + 1);
            }
            return string.Empty;
        }

        private static GetNtAccountRequest GetNtAccountInfoRequest(string upn, LogInEngine loginEngine)
        {
            var request = new GetNtAccountRequest()
            {
                Upn = upn,
                OrgId = loginEngine.CurrentOrganization.OrganizationId.ToString()
            };
            return request;
        }

        /// <summary>
        /// Runs on a timer thread, so it takes the same lock as the request paths.
        /// </summary>
        private void OnCleanExpiredKeysTimerEllapsed(object sender, ElapsedEventArgs e)
        {
            //remove expired keys data
            lock (_lockObject)
            {
                // ToList copies the expired pairs before any removal, because removing entries
                // while enumerating the dictionary would throw.
                var expiredKeys = _readyKeys.Where(pair => pair.Value.IsExpired()).ToList();
                foreach (var key in expiredKeys)
                {
                    var removed = _readyKeys.Remove(key.Key);
                }
            }
        }

        /// <summary>
        /// The encrypted login payload. The UPN and password use the explicit JSON names "UPN" and
        /// "password". ADInfo is optional, is skipped when null on serialization, and its JSON name
        /// follows the camel-case naming strategy.
        /// </summary>
        private class LoginRequestBody
        {
            [JsonProperty(PropertyName = "UPN")]
            public string Upn { get; set; }

            [JsonProperty(PropertyName = "password")]
            public string Password { get; set; }

            [JsonProperty(NullValueHandling = NullValueHandling.Ignore, NamingStrategyType = typeof(CamelCaseNamingStrategy))]
            public UserPrincipleInfo ADInfo { get; set; }
        }
    }
}
