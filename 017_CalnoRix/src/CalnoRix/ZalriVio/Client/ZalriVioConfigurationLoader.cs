/*
 * Loads proxy and login settings through their own static Load methods. It also keeps a per-kind
 * record of configuration load errors, which callers can set, query, fetch and clear.
 */
using System;
using System.Collections.Generic;
using CalnoRix.Configuration;
using CalnoRix.Communication;
using ZalriVio.WCFConnector.Engines;
using CalnoRix.ZalriVio.Client.Interfaces;

namespace CalnoRix.ZalriVio.Client
{
    public class ZalriVioConfigurationLoader : IZalriVioConfigurationLoader, IConfigurationLoader
    {
        static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Holds at most one exception per error kind, and SetError overwrites any earlier
        /// exception for the same kind.
        /// </summary>
        private Dictionary<eConfigurationLoadError, Exception> _errors = new Dictionary<eConfigurationLoadError, Exception>();

        public bool HasCredsIssues()
        {
           // Credential trouble means only that an entry exists under the Creds kind.
           return HasError(CalnoRix.Configuration.eConfigurationLoadError.Creds);
        }

        public static void Debug(string str)
        {
            log.Debug(str);
        }

        public ProxySettings LoadProxySettings(string path)
        {
             return ProxySettings.Load(path);
        }

        public bool HasError(eConfigurationLoadError errType)
        {
            Exception exp = null;
            // Only the presence of the key counts, so an entry stored with a null exception still
            // reports true.
            return _errors.TryGetValue(errType, out exp);
        }

        public void RemoveError(eConfigurationLoadError errType)
        {
            _errors.Remove(errType);
        }

        public Exception GetErrors(eConfigurationLoadError errType)
        {
            Exception exp = null;
            // Returns null when no error of that kind is recorded.
            _errors.TryGetValue(errType, out exp);
            return exp;
        }

        public LogInConfiguration LoadLoginConfiguration()
        {
            return LogInConfiguration.Load();
        }

        public void SetError(eConfigurationLoadError errType, Exception exp)
        {
            _errors[errType] = exp;
        }

    } //end of ZalriVioConfigurationLoader class
}
