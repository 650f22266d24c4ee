/*
 * Builds documentation, purchase and event-search links by putting the server name that the cloud
 * services director returns in place of a %ServerName% token, then opens them in the system's
 * default handler. Documentation links are made from a key, the product code and a hash id read
 * from Utils.FileComment, and the key constants below supply the key. Opening a link falls back
 * through three steps: a direct process start, then explorer.exe, then a modal form showing the
 * link. Each step logs its error and hands the URL to the next, so failures are logged rather than
 * passed to the caller.
 */
using libCalnoRixCommonGUI;
using paConsole.UI.LinksMng;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Common;
using CalnoRix.Services;
using System;
using System.Reflection;
using System.Windows.Forms;

namespace CalnoRix.ZalriVio.Client {
    public class LinksManager
    {
        #region const

        /// <summary>
        /// Logger object
        /// </summary>
        static readonly log4net.ILog log =
            log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Carries three format slots: {0} is the document key, {1} the hash id and {2} the product
        /// code. LinkFormat replaces the server token before GetLinkByKey calls string.Format, so
        /// the token must not use braces.
        /// </summary>
        static readonly string m_sFormat = "https://%ServerName%/LinkRedirector/Redirector.aspx?docid={0}&DRID={1}&ProductCode={2}";

        public static readonly string ZalriVioInsightsURL = "https://insights.vendor.example";
        #endregion const

        #region Const

        /// <summary>
        /// Each key is used as the {0} argument, so it appears unchanged in the docid query value
        /// of the link built by OpenURLByKey.
        /// </summary>
        public static readonly string WMI_ERROR_NOTFOUNT_DOCID = "120001908";
        public static readonly string DownloadMSIAgent = "120001910";
        public static readonly string DownloadRemoteDxFeature = "120001970";
        public static readonly string HelpAboutProductDocumentationKey = "14001941";
        public static readonly string HelpAboutPrivacyStatementKey = "120001902";
        public static readonly string CreateOrganizationInfoKey = "140001942";
        public static readonly string ReleaseNotesKey = "120001914";
        public static readonly string IncidentsDocumentationKey =   "140001947";
        public static readonly string SecurityDocumentationKey = "140001948";
        public static readonly string ADMDocumentationKey = "140001442";
        public static readonly string CUReporterDocumentationKey = "120001935";
        public static readonly string WelcomeReadMoreKey = "140001447";
        public static readonly string EULAKey = "120001903";
        public static readonly string SecureOrgInfo = "140001943";

        public static readonly string FAQ = "120001550";
        
        public static readonly string ComputerConnectError = "120001551";

        public static readonly string XenDesktopSnapins = "150001112";
        public static readonly string CitrixLicensingSnapins = "150001118";
        public static readonly string IncidentsHelp = "150001113";
        public static readonly string SecurityResetOwnership = "160001111";
        public static readonly string OnPremIncidentPaneOffline = "160001122";
        public static readonly string MissingDataInInInsights = "160001114";
        public static readonly string AWSCostsNote = "160001116";
        public static readonly string AzureCostsNote = "115005634080";
        public static readonly string SharedCredentialsLearnMore = "160001117";
        public static readonly string ContextualDrilldown = "115005634009";
        public static readonly string PrivacyPolicy = "115005634010";
        public static readonly string PowerCLIModules = "115005634020";
        public static readonly string EmailTemplate = "115005634030";

        public static readonly string SwitchToEUC = "115005634040";
        public static readonly string SwitchToVirtualServers = "115005634050";

        public static readonly string HorizonRequirements = "115005634060";

        public static readonly string OnlineGuideForV8UpgradeProcedure = "115005634070";

        public static readonly string ObviNexRequirements = "115005634100";

        public static readonly string DeployMonitorWarningLink = "150001114";

        public static readonly string NotPermittedToOrganization = "150001115";

        public static readonly string SubmitATicketViaKb = "15000111622";

        public static readonly string SecuredLoginGuide = "15000111442";

        public static readonly string ProcessReductionInclusionList = "150002000";
        public static readonly string ProcessReductionExclusionList = "150002001";
        public static readonly string NonDomainMachines = "150003000";

        public static readonly string WebLoginError = "150005357";

        #endregion Const

        #region ctor

        public LinksManager() { }

        #endregion ctor

        #region Property

        /// <summary>
        /// Asks the service director for the documentation server on every read, with no caching,
        /// so each new link uses whatever server is returned at that moment.
        /// </summary>
        private static string LinkFormat {
            get {
                var serverName =
                    ServiceDirector.GetService<IZalriVioCloudServicesDirector>().GetDocumentationServer();
                return m_sFormat.Replace("%ServerName%", serverName);
            }
        }

        /// <summary>
        /// Combines the resolved format with the key, hash id and product code. For example, key
        /// "120001908" with product code 0 in the special console mode gives docid=120001908 and
        /// ProductCode=20000000.
        /// </summary>
        private static string GetLinkByKey(string key) {
            
            var productId = Utils.FileComment.ProductCode;

            // configure proper product ID for CU for Horizon build
            if (productId == 0 && ConsoleEdition.IsConsoleInCuForVMwareHorizonMode)
            {
                productId = 20000000;
            }
            // An exception from the service lookup or from string.Format is passed to the caller
            // here, and OpenURLByKey catches it.
            return string.Format(LinkFormat, key, Utils.FileComment.HashId, productId);
        }

        /// <summary>
        /// Has five slots, and only the server token is replaced by PurchaseRedirectorUrl, so
        /// callers must still call string.Format with all five values in order.
        /// </summary>
        private static readonly string PurchaseRedirectorHref = "https://%ServerName%/LinkRedirector/PurchaseRedirector.aspx?Docid={0}&I={1}&EnvId={2}&Token={3}&DRID={4}";

        public static readonly string PurchaseRedirectorKey = "130001888";

        /// <summary>
        /// Uses the purchase server instead of the documentation server that the other links use.
        /// </summary>
        public static string PurchaseRedirectorUrl {
            get {
                string serverName = ServiceDirector.GetService<IZalriVioCloudServicesDirector>().GetPurchaseServer();
                return PurchaseRedirectorHref.Replace("%ServerName%", serverName);
            }
        }

        /// <summary>
        /// Ends with '?', so callers are expected to append the query parameters themselves.
        /// </summary>
        private static readonly string EventSearcherHref = "https://%ServerName%/EventSearcher/EventSearcher.aspx?";

        public static string EventSearcherUrl {
            get {
                string serverName = ServiceDirector.GetService<IZalriVioCloudServicesDirector>().GetDocumentationServer();
                return EventSearcherHref.Replace("%ServerName%", serverName);
            }
        }

        #endregion Property

        #region Public Static Methods

        /// <summary>
        /// Tries a direct start first, and on any exception passes the same URL to the explorer
        /// fallback.
        /// </summary>
        public static void OpenLink(string url)
        {
            try {
                log.DebugFormat("Opening link - link is {0}", url);
                libSecureProcessRunner.SecureProcessRunner.InvokeStaticStartProcess(url);
            } catch (Exception ex) {
                log.Error("Failed to open link with Process.Start(). Trying using explorer.", ex);

                OpenLinkWithExplorer(url);
            }
        }
        
        /// <summary>
        /// Covers both building the link and starting it, so an error while building the URL also
        /// goes to the explorer fallback with whatever value url holds at that point.
        /// </summary>
        public static void OpenURLByKey(string linkKey) {
            string url = null;
            try {
                log.DebugFormat("Opening link for id {0}", linkKey);
                url = GetLinkByKey(linkKey);
                log.DebugFormat("Opening link - link is {0}", url);
                libSecureProcessRunner.SecureProcessRunner.InvokeStaticStartProcess(url);
            } catch (Exception ex) {
                log.Error("Failed to open link by key with Process.Start(). Trying using explorer.", ex);

                OpenLinkWithExplorer(url);
            }
        }

        private static void OpenLinkWithExplorer(string url) {
            try {
                // Wraps the URL in double quotes so it reaches explorer.exe as a single argument
                // even if it contains spaces.
                libSecureProcessRunner.SecureProcessRunner.InvokeStaticStartProcess("explorer.exe", string.Format("\"{0}\"", url));
            } catch (Exception ex) {
                log.Error("Failed to open link using explorer. Showing link form.", ex);

                Show_OpenLinkFailed_Form(url);
            }
        }

        /// <summary>
        /// Last step of the fallback chain, which lets the user see the link when it could not be
        /// opened. Any error here is only logged, so nothing further is tried.
        /// </summary>
        private static void Show_OpenLinkFailed_Form(string url) {
            try {
                // The using block disposes the form once the modal dialog returns.
                using (OpenLinkFailed frmFailed = new OpenLinkFailed()) {
                    frmFailed.Init(url);
                    frmFailed.ShowDialog();
                }
            } catch (Exception ex) {
                log.Error("Error opening Failed Link Form.", ex);
            }
        }

        #endregion Public Static Methods
    }
}
