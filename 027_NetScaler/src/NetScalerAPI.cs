/*
 * Wraps one NetScaler appliance behind the NITRO client library. The constructor builds a
 * NetScalerConnection and copies its session object, and Login fills that session with the
 * configured tool credentials. Nearly every getter and enable/disable method passes the shared
 * _nsSession field to a static NITRO resource call, so whichever session that field holds at call
 * time decides the credentials used. Callers usually run these methods through TryGetFromAPI,
 * which either retries once after a fresh login on resource or session errors, or temporarily
 * swaps _nsSession to a session opened with other credentials. GetLicenseFile skips NITRO and
 * issues a plain HTTP GET with the tool credentials.
 */
using com.citrix.netscaler.nitro.resource.config.basic;
using ErrorHandling;
using libSecureProcessRunner;
using log4net;
using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;


using com.citrix.netscaler.nitro.exception;
using com.citrix.netscaler.nitro.resource.Base;
using com.citrix.netscaler.nitro.resource.config.authentication;
using com.citrix.netscaler.nitro.resource.config.cr;
using com.citrix.netscaler.nitro.resource.config.ha;
using com.citrix.netscaler.nitro.resource.config.lb;
using com.citrix.netscaler.nitro.resource.config.network;
using com.citrix.netscaler.nitro.resource.config.ns;
using com.citrix.netscaler.nitro.resource.config.ssl;
using com.citrix.netscaler.nitro.resource.config.system;
using com.citrix.netscaler.nitro.resource.config.vpn;
using com.citrix.netscaler.nitro.resource.stat.basic;
using com.citrix.netscaler.nitro.resource.stat.cr;
using com.citrix.netscaler.nitro.resource.stat.ha;
using com.citrix.netscaler.nitro.resource.stat.lb;
using com.citrix.netscaler.nitro.resource.stat.network;
using com.citrix.netscaler.nitro.resource.stat.system;
using com.citrix.netscaler.nitro.resource.stat.vpn;
using com.citrix.netscaler.nitro.service;


namespace NetScaler {

    public class NetScalerAPI {

        /// <summary>
        /// NITRO error codes that make TryGetFromAPI log in again and retry instead of logging a
        /// failure; any other code skips that retry path.
        /// </summary>
        private const int errorResourceMissing = 444;
        private const int errorSessionNotExists = 1027;
        /// <summary>
        /// The REST path and query are joined around a file name in GetLicenseFile; the query
        /// URL-encodes the file location /nsconfig/license, the same folder GetSystemFile reads
        /// through NITRO.
        /// </summary>
        private const string CONFIG_ENDPOINT = "/nitro/v1/config/systemfile/";
        private const string CONFIG_QUERRY = "?args=filelocation:%2Fnsconfig%2Flicense";

        private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Not readonly: Login and the credential-swapping TryGetFromAPI overload reassign it, and
        /// every resource method reads it at call time.
        /// </summary>
        nitro_service _nsSession;

        private readonly string _user;
        private readonly string _password;
        private readonly string _url;
        private readonly string _ip;
        private readonly string _protocol;
        private readonly NetScalerConnection _nsConnection;


        /// <summary>
        /// Only builds the connection and sets the session timeout; nothing is sent to the
        /// appliance until Login is called.
        /// </summary>
        public NetScalerAPI(string serviceIp, string protocol, string user, string password) {
            _ip = serviceIp;
            _protocol = protocol;
            _nsConnection = new NetScalerConnection(serviceIp, protocol);
            _nsSession = _nsConnection._nsSession;
            _url = protocol + "://" + serviceIp;
            _user = user;
            _password = password;
            _nsSession.timeout = 24 * 60 * 60; // 24 h session timeout
        }

        /// <summary>
        /// Returns true only when the connection reports Connected; any other status comes back
        /// through errorType with a false result.
        /// </summary>
        public bool Login(out NetScalerErrorType errorType) {
            errorType = _nsConnection.Login(_user, _password).ErrorType;
            // The field is read again after logging in so the resource methods use whatever
            // session object the connection holds after the login.
            _nsSession = _nsConnection._nsSession;
            return errorType == NetScalerErrorType.Connected;
        }

        public void Logout() {
            _nsConnection.Logout();
        }

        /// <summary>
        /// Runs func under another user's credentials when both are given and differ from the
        /// tool's own; otherwise it falls through to the retrying overload. Unlike that overload,
        /// failures here are logged and rethrown rather than returned as null.
        /// </summary>
        public object TryGetFromAPI(Func<object> func, string userName, string password) {
            // in case specific user was not provided use default tool user
            if (string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(password) || ((userName == _user) && (password == _password)))
                return TryGetFromAPI(func);

            object output = null;
            // save current session
            nitro_service nsSession = _nsSession;
            try {
                // create new session with credentials provided and try to execute query
                NetScalerConnection nsConnection = new NetScalerConnection(_ip, _protocol);
                NetScalerLoginStatus loginStat = nsConnection.Login(userName, password);
                // A failed login becomes an exception, so the catch below logs it with func's
                // method name and rethrows it.
                if (loginStat.ErrorType != NetScalerErrorType.Connected)
                    throw new Exception("login error: " + loginStat.ErrorMessage);

                // This swap is what makes func run as the other user; it lasts only until finally.
                _nsSession = nsConnection._nsSession;
                output = func();
                nsConnection.Logout();
            }
            catch (Exception e) {
                _Debug("Failed to " + func.Method.Name, e);
                throw e;
            }
            finally {
                // restore session
                _nsSession = nsSession;
            }
            return output;
        }

        /// <summary>
        /// Calls func and returns its result, or null when it fails in a way that is handled here.
        /// For example, a nitro_exception with code 1027 leads to one login with the tool
        /// credentials and one more call of func.
        /// </summary>
        public object TryGetFromAPI(Func<object> func) {
            bool isResourceException = false;

            Exception ex = null;
            try {
                return func();
            } catch (nitro_exception nex) {
                // Decides whether the failure counts as a lost resource or session, as opposed to
                // a command or authorization error.
                isResourceException = IsNitroResourceException(nex.getErrorCode());

                // re-login on exception and retry
                if (isResourceException) {
                    try {
                        NetScalerLoginStatus loginStat = _nsConnection.Login(_user, _password);
                        // If this login is not Connected, control falls through with ex still
                        // null, so null is returned and nothing is logged.
                        if (loginStat.ErrorType == NetScalerErrorType.Connected)
                            return func();
                    }
                    catch (nitro_exception nex2) {
                        ex = nex2;
                        // Cleared so the second failure is logged below, while the first one was
                        // not.
                        isResourceException = false;
                    }
                }
                // special case: don't log resource error when accessing license file and license error occured
                else if (nex.Message.ToLower().Contains("not authorized to execute")) {
                    if (nex.Message.ToLower().Contains("/nsconfig/license"))
                        return null;
                    else
                        throw new Exception("Error processing command: " + nex.Message);
                }
            } catch (Exception e) {
                // Non-NITRO exceptions from func are kept and logged as debug output, and the
                // method returns null.
                ex = e;
            }
            // A nitro_exception that matched neither branch above leaves ex null, so it also
            // returns null without a log entry.
            if (ex != null) {
                if (!isResourceException)
                    _Debug("Failed to " + func.Method.Name, ex);
            }
            return null;
        }

        public object GetHANodeStats() {
            return hanode_stats.get(_nsSession);
        }

        public object GetHaNode() {
            return hanode.get(_nsSession);
        }

        public object GetHostID() {
            return nshardware.get(_nsSession);
        }

        public object GetSystemStats() {
            return system_stats.get(_nsSession);
        }

        public object GetNsConfig() {
            return nsconfig.get(_nsSession);
        }

        public object GetNsVersion() {
            return nsversion.get(_nsSession);
        }

        public object GetLbvserverStats() {
            return lbvserver_stats.get(_nsSession);
        }

        public object GetLbvserver(string name) {
            return lbvserver.get(_nsSession, name);
        }

        public object GetLbvserver() {
            return lbvserver.get(_nsSession);
        }

        public object GetLbvserverServicegroupBinding(string name) {
            return lbvserver_servicegroup_binding.get(_nsSession, name);
        }

        public object GetLBServiceGroup(string name) {
            return servicegroup.get(_nsSession, name);
        }

        public object GetServicegroupStats(string servicegroupname) {
            return servicegroup_stats.get(_nsSession, servicegroupname);
        }

        public object GetServicegroupStats() {
            return servicegroup_stats.get(_nsSession);
        }

        public object GetLbvserverServicegroupmemberBinding(string name) {
            return lbvserver_servicegroupmember_binding.get(_nsSession, name);
        }

        /// <summary>
        /// The argument is a servicegroupmember_stats object passed on as the lookup key, not a
        /// name string.
        /// </summary>
        public object GetServicegroupmemberStats(servicegroupmember_stats servicegroupmember) {
            return servicegroupmember_stats.get(_nsSession, servicegroupmember);
        }

        public object GetLbvserverServiceBinding(string name) {
            return lbvserver_service_binding.get(_nsSession, name);
        }

        public object GetServiceStats(string name) {
            return service_stats.get(_nsSession, name);
        }

        public object GetServiceStats() {
            return service_stats.get(_nsSession);
        }

        public object GetVpnicaconnection() {
            return vpnicaconnection.get(_nsSession);
        }

        public object GetVpnvserverStats() {
            return vpnvserver_stats.get(_nsSession);
        }

        public object GetVpnvserver(string name) {
            return vpnvserver.get(_nsSession, name);
        }

        public object GetVpnvserver() {
            return vpnvserver.get(_nsSession);
        }

        public object GetVpnvserverAuthenticationLdapPolicyBinding(string name) {
            return vpnvserver_authenticationldappolicy_binding.get(_nsSession, name);
        }

        public object GetAuthenticationLdapPolicy(string name) {
            return authenticationldappolicy.get(_nsSession, name);
        }

        public object GetAuthenticationLdapPolicy() {
            return authenticationldappolicy.get(_nsSession);
        }

        public object GetAuthenticationLdapAction(string name) {
            return authenticationldapaction.get(_nsSession, name);
        }

        public object GetAuthenticationLdapAction() {
            return authenticationldapaction.get(_nsSession);
        }

        public object GetSslvserverSslcertkeyBinding(string name) {
            return sslvserver_sslcertkey_binding.get(_nsSession, name);
        }

        public object GetSslcertkey(string name) {
            return sslcertkey.get(_nsSession, name);
        }

        public object GetSslcertkey() {
            return sslcertkey.get(_nsSession);
        }

        public object GetVpnvserverVpnsessionpolicyBinding(string name) {
            return vpnvserver_vpnsessionpolicy_binding.get(_nsSession, name);
        }

        public object GetVpnSessionPolicy(string name) {
            return vpnsessionpolicy.get(_nsSession, name);
        }

        public object GetVpnSessionPolicy() {
            return vpnsessionpolicy.get(_nsSession);
        }

        public object GetVpnSessionAction(string name) {
            return vpnsessionaction.get(_nsSession, name);
        }

        public object GetVpnSessionAction() {
            return vpnsessionaction.get(_nsSession);
        }

        public object GetVpnvserverStaserverBinding(string name) {
            return vpnvserver_staserver_binding.get(_nsSession, name);
        }

        public object GetInterfaceStats() {
            return Interface_stats.get(_nsSession);
        }

        /// <summary>
        /// Returns the response body as one ASCII-decoded string. It uses the tool credentials
        /// directly, not _nsSession, so the alternate-credential overload of TryGetFromAPI does not
        /// change which user this request runs as.
        /// </summary>
        public object GetLicenseFile(string fileName) {
            // fileName is appended directly between the endpoint and the query; for "x.lic" the
            // URL ends in
            // "/nitro/v1/config/systemfile/x.lic?args=filelocation:%2Fnsconfig%2Flicense".
            string url = _url + CONFIG_ENDPOINT + fileName + CONFIG_QUERRY;
            NetworkCredential credential = new NetworkCredential(_user, _password);
            using (var response = SecureWebRunner.WebReqCreateAndGetRes(url, credential, "application/json", "GET"))
            using (var stream = new StreamReader(response.GetResponseStream(), Encoding.ASCII))
                return stream.ReadToEnd();
        }

        /// <summary>
        /// Reads the license folder through the NITRO systemfile resource on the current session; a
        /// denied access here is the case TryGetFromAPI maps to null.
        /// </summary>
        public object GetSystemFile() {
            systemfile_args arguments = new systemfile_args();
            arguments.filelocation = "/nsconfig/license";

            return systemfile.get(_nsSession, arguments);
        }

        /// <summary>
        /// Acts on the generic vserver resource by name; the Gateway methods below use the
        /// vpnvserver resource instead.
        /// </summary>
        public base_response EnableLoadBalancer(string name) {
            return vserver.enable(_nsSession, name);
        }

        public base_response DisableLoadBalancer(string name) {
            return vserver.disable(_nsSession, name);
        }

        public base_response EnableGateway (string name) {
            return vpnvserver.enable(_nsSession, name);
        }

        public base_response DisableGateway(string name) {
            return vpnvserver.disable(_nsSession, name);
        }

        /// <summary>
        /// Only username is set on the request object, so that field alone tells the kill call
        /// which ICA connections to end.
        /// </summary>
        public base_response KillICASession(string userName) {
            vpnicaconnection Kill_ICA_Session = new vpnicaconnection {
                username = userName
            };
            return vpnicaconnection.kill(_nsSession, Kill_ICA_Session);
        }

        public base_response EnableLBService(string name) {
            return service.enable(_nsSession, name);
        }

        public base_response DisableLBService(string name) {
            return service.disable(_nsSession, name);
        }

        public base_response EnableLBServiceGroup(string name) {
            return servicegroup.enable(_nsSession, name);
        }

        public base_response DisableLBServiceGroup(string name) {
            return servicegroup.disable(_nsSession, name);
        }

        private void _Error(string message, Exception ex) {
            _log.Error("NetScaler: " + message, ex);
        }

        private void _Debug(string message, Exception ex = null) {
            _log.Debug("NetScaler: " + message, ex);
        }

        /// <summary>
        /// True only for the two codes declared at the top of the class: 444 or 1027 gives true,
        /// and any other code gives false.
        /// </summary>
        private bool IsNitroResourceException(int errorCode) {
            return errorCode == errorResourceMissing || errorCode == errorSessionNotExists;
        }
    }
}
