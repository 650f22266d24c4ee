/*
 * Builds the Solve configuration answer for the cluster monitor from the license reported through
 * the session provider. GetCOPSolveConfigInfo calls GetLicense, which reads the current session
 * and asks the provider resolved in the constructor for the license. The result then goes to
 * BuildSolveLicenseInfo, which maps the license and trial fields into flags and expiry strings.
 * Any exception on that path is caught once at the top, reported to the performance logger and
 * returned as a failed response rather than thrown.
 */
using log4net.Core;
using CalnoRix.ZalriVio.AmbientContext;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Licensing;
using CalnoRix.ZalriVio.SessionProviders;
using CalnoRix.UMPrivateCloud.Lib.Data;
using System;
using System.Net.Http;
using Newtonsoft.Json;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts;
using CalnoRix.Services;
using FolderTreeSync;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
    public class ClusterJsonGetCOPSolveConfigProvider : ClusterJsonProvider, IConfigInfoProvider
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private readonly ICOPSolveSessionProvider clusterGatewayProvider;

        public ClusterJsonGetCOPSolveConfigProvider() : base(log)
        {
            // Resolved once per instance. The as-cast leaves the field null when the registered
            // session provider is not a PrivateCloudSessionProvider; the later license call then
            // fails and comes back as an error response.
            clusterGatewayProvider = ServiceDirector.GetService<IZalriVioSessionProvider>() as PrivateCloudSessionProvider;
        }

        /// <summary>
        /// The response is always returned: either Success true with the built config, or Success
        /// false with the exception message and the fixed error code.
        /// </summary>
        public GetCOPSolveConfigInfoResponse GetCOPSolveConfigInfo()
        {
            log.Debug("GetCOPSolveConfigInfo() ENTER");
            GetCOPSolveConfigInfoResponse response = new GetCOPSolveConfigInfoResponse();
            try
            {   // Get PrivateQueryLicenseResponse from cluster-gateway

                PrivateQueryLicenseResponse licResponse = GetLicense();
                response.COPSolveConfigInfo = BuildSolveLicenseInfo(licResponse);
                response.Success = true;

                log.Debug("GetCOPSolveConfigInfo() OK");
            }
            catch (Exception ex)
            {
                QueryAPIPerformanceLogger.ReportError("Error", null, null, Tuple.Create<string, object>("errorMsg", ex.Message), Tuple.Create<string, object>("stackTrace", ex.StackTrace));
                response.Success = false;
                response.Error = ex.Message;
                response.ErrorCode = 12101;
                log.Error("GetCOPSolveConfigInfo FAILED! Exception: " + ex.Message, ex);
            }

            return response;
        }

        private PrivateQueryLicenseResponse GetLicense()
        {
            log.Debug("GetLicense() ENTER");

            try
            {
                // The field is typed as ICOPSolveSessionProvider, so it is cast back to
                // IZalriVioSessionProvider to reach CurrentSession.
                ZalriVioSession session = (clusterGatewayProvider as IZalriVioSessionProvider).CurrentSession;

                // A missing session becomes an exception so it reaches the caller's catch and
                // turns into an error response.
                if (session == null)
                    throw new Exception("GetLicense() FAILED:  session == NULL");

                var req = new PrivateQueryLicenseRequest();

                return clusterGatewayProvider.GetLicense(session);

            }
            catch (Exception ex)
            {
                // Rethrown with the method name prefixed to the message, so the response's error
                // text shows which step failed.
                throw new Exception("PrivateQueryLicenseResponse GetLicense()  FAILED: " + ex.Message);
            }
            finally
            {

                log.Debug("GetLicense() OK");
            }
        }

        private GetCOPSolveConfigInfo BuildSolveLicenseInfo(PrivateQueryLicenseResponse license)
        {
            if (license == null || license.LicenseInfo == null)
            {
                throw new Exception("BuildSolveLicenseInfo() error:  license or licenseInfo == NULL");
            }

            bool hasSolveLicense = license.LicenseInfo.SolveEnabled;
            // The trial counts only while its expiration is still in the future in UTC, so a trial
            // that was used but has expired adds nothing here.
            bool hasSolveTrialPeriod = license.LicenseInfo.IsSolveTrialModeEverUsed && (license.LicenseInfo.SolveTrialExpiration > DateTime.UtcNow);
            DateTime expiresOn = license.LicenseInfo.SolveTrialExpiration;
            DateTime expireslicenseOn = license.LicenseInfo.LicenseExpireAt;

            // Example: SolveEnabled false, trial used and not yet expired gives HasLicense true,
            // IsSolveEnabled false and IsSolveTrialEnabled true. Once that trial expires,
            // HasLicense turns false while IsSolveTrialEnabled stays true, because that flag
            // ignores expiration. Both dates use the sortable "s" pattern, yyyy-MM-ddTHH:mm:ss
            // with no offset.
            GetCOPSolveConfigInfo sLicense = new GetCOPSolveConfigInfo()
            {
                Success = true,
                ErrCode = 0,
                HasLicense = hasSolveLicense || hasSolveTrialPeriod, // we want to active UI to enable Solve on cluster just as in license or in trial mode
                IsSolveEnabled = hasSolveLicense,
                SolveExpiredAt = expireslicenseOn.ToString("s"),
                TrialExpiredAt = expiresOn.ToString("s"),
                IsSolveTrialEnabled = license.LicenseInfo.IsSolveTrialModeEverUsed && !license.LicenseInfo.SolveEnabled,   // Trial started and its not already controlled by license
            };

            log.Debug($"BuildSolveLicenseInfo() : solveLicense ==> " +
                $"HasLicense = {sLicense.HasLicense} " +
                $"IsSolveEnabled = {sLicense.IsSolveEnabled} " +
                $"IsSolveTrialEnabled = {sLicense.IsSolveTrialEnabled} " +
                $"SolveExpiredAt = {sLicense.SolveExpiredAt} " +
                $"TrialExpiredAt = {sLicense.TrialExpiredAt}");

            return sLicense;
        }
    }
}
