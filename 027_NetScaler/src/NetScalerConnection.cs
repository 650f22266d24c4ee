using System;
using com.citrix.netscaler.nitro.exception;
using com.citrix.netscaler.nitro.service;

namespace NetScaler
{
    /// <summary>
    /// One NITRO session with an appliance at serviceIp over protocol ("http" or "https").
    /// </summary>
    public class NetScalerConnection
    {
        /// <summary>
        /// NITRO's error code for a refused user name or password.
        /// </summary>
        private const int errorInvalidCredentials = 354;

        public nitro_service _nsSession;

        public NetScalerConnection(string serviceIp, string protocol)
        {
            _nsSession = new nitro_service(serviceIp, protocol);
        }

        /// <summary>
        /// Logs in and tells how it went: Connected, Crendentials for a refused login, Url when the
        /// appliance can't be reached, Unknown for any other error.
        /// </summary>
        public NetScalerLoginStatus Login(string user, string password)
        {
            try
            {
                _nsSession.login(user, password);
                return new NetScalerLoginStatus { ErrorType = NetScalerErrorType.Connected };
            }
            catch (nitro_exception e)
            {
                return new NetScalerLoginStatus
                {
                    ErrorType = e.getErrorCode() == errorInvalidCredentials ? NetScalerErrorType.Crendentials : NetScalerErrorType.Unknown,
                    ErrorMessage = e.Message
                };
            }
            catch (Exception e)
            {
                return new NetScalerLoginStatus { ErrorType = NetScalerErrorType.Url, ErrorMessage = e.Message };
            }
        }

        public void Logout()
        {
            _nsSession.logout();
        }
    }
}
