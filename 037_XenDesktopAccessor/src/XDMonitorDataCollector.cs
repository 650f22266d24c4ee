/*
 * Wraps a XenDesktopMonitorProvider so callers can configure a connection and then pull monitoring
 * data from it. ApplyConnectionParameters must run first: it checks the URL, builds a
 * NetworkCredential from the user, domain and secure password, and creates the provider. GetData,
 * DoesSupportOData and TestConnection then forward to that provider. The collecting settings given
 * to the constructor are passed along with every GetData call.
 */
using CommonLibrary.CommonClass;
using CommonLibrary.ConvertedCommonClasses;
using log4net;
using CalnoRix.Common;
using System;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security;
using XenDesktopMonitor;

namespace XenDesktopAccessor
{
    public class XdMonitorDataCollector
    {
        private static readonly ILog log
            = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Stays null until ApplyConnectionParameters or the public setter assigns it, so the
        /// forwarding methods fail before then.
        /// </summary>
        private XenDesktopMonitorProvider _provider;
        private XDCollectingSettings _collectionSettingsCollector;
        private string _serverNameOrIp;
        private NetworkCredential _credentials;
        private MonitorVersion _monitorVersion;

        /// <summary>
        /// Only the settings are stored here; no provider exists yet.
        /// </summary>
        public XdMonitorDataCollector(XDCollectingSettings _collectionSettingsCollector)
        {
            CollectionSettingsCollector = _collectionSettingsCollector;
        }

        public string ServerNameOrIp
        {
            get { return _serverNameOrIp; }
            // The private setter means only ApplyConnectionParameters sets this value, and it
            // always holds the last URL that passed validation.
            private set { _serverNameOrIp = value; }
        }

        public NetworkCredential Credentials
        {
            get { return _credentials; }
            set { _credentials = value; }
        }

        public MonitorVersion MonitorVersion
        {
            get { return _monitorVersion; }
            set { _monitorVersion = value; }
        }

        public XenDesktopMonitorProvider provider
        {
            get { return _provider; }
            set { _provider = value; }
        }

        public XDCollectingSettings CollectionSettingsCollector
        {
            get { return _collectionSettingsCollector; }
            set { _collectionSettingsCollector = value; }
        }

        /// <summary>
        /// Each call builds a new provider, replacing any earlier one, so its server and
        /// credentials match the latest parameters.
        /// </summary>
        private void CreateProvider(Guid unassignedMachinesDesktopGroupGuid)
        {
            log.Debug("CreateProvider - start: serverName=" + ServerNameOrIp);
            // The GUID is converted to its default hyphenated string form before it is passed in.
            provider = new XenDesktopMonitorProvider
                (ServerNameOrIp, Credentials, unassignedMachinesDesktopGroupGuid.ToString());
            log.Debug("CreateProvider - finish");
        }

        /// <summary>
        /// Uses the settings held by this collector, so changing CollectionSettingsCollector
        /// affects the next call.
        /// </summary>
        public MonitorDataUnit GetData(PSClasses classes, bool getPublishedApps = false)
        {
            return provider.GetData(CollectionSettingsCollector, classes, getPublishedApps);
        }

        public bool DoesSupportOData()
        {
            return provider.DoesSupportODataInstances();
        }

        public bool TestConnection()
        {
            return provider.TestConnection();
        }

        /// <summary>
        /// Validation comes first, so a blank URL throws before any state changes and the previous
        /// provider stays in place.
        /// </summary>
        public void ApplyConnectionParameters(string url, string user, string domain, SecureString secureString, Guid unassignedMachinesDesktopGroupGuid)
        {
            log.Debug("ApplyConnectionParameters - start: url=" + url);
            if (string.IsNullOrWhiteSpace(url)) throw new ArgumentException("URL cannot be null or empty.", nameof(url));

            ServerNameOrIp = url;
            // User and domain are passed by ref, so any adjustment made here is what the
            // credential receives.
            UserUtils.NormalizeCredentialParts(ref user, ref domain);
            // The password is turned into a plain string because the credential is built with the
            // string overload.
            Credentials = new NetworkCredential(user, SecureStringToString(secureString), domain);
            CreateProvider(unassignedMachinesDesktopGroupGuid);
            log.Debug("ApplyConnectionParameters - finish: serverName=" + ServerNameOrIp);
        }

        /// <summary>
        /// Copies the secure string into an unmanaged BSTR and reads it back as a managed string.
        /// </summary>
        private string SecureStringToString(SecureString value)
        {
            IntPtr valuePtr = IntPtr.Zero;
            string res = string.Empty;
            try
            {
                valuePtr = Marshal.SecureStringToBSTR(value);
                res = Marshal.PtrToStringBSTR(valuePtr);
                return res;
            }
            catch
            {
                return res;
            }
            finally
            {
                // Runs whether or not the read succeeded, so the unmanaged copy of the password is
                // always freed once it has been allocated.
                if (valuePtr != IntPtr.Zero)
                    Marshal.FreeBSTR(valuePtr);
            }
        }
    }
}
