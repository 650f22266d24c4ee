/*
 * Decides whether an update should be offered by asking the injected ILatestVersionService for the
 * newest release and comparing it with the running build's version from Utils. A NewVersionInfo is
 * filled into the returned CheckForNewVersionResponse only when the remote version is strictly
 * greater.
 */
using log4net;
using CalnoRix.ZalriVio.Client.Interfaces;
using UserManagement.DataContracts;

namespace CalnoRix.ZalriVio.Client.Login.LatestVersion
{
    public class LatestVersionInfoProvider : ILatestVersionInfoProvider
    {
        private ILatestVersionService _latestVersionService;

        public LatestVersionInfoProvider(ILatestVersionService fetcher)
        {
            _latestVersionService = fetcher;
        }

        #region Logging

        private static readonly ILog LOG = LogManager.GetLogger("LatestVersionInfoProvider");


        #endregion

        public CheckForNewVersionResponse FetchLatestVersion()
        {
            var versionInfoWrapper = new CheckForNewVersionResponse();
            var currentVersion = CalnoRix.ZalriVio.Utils.Version;
            var response = _latestVersionService.GetLatestVersionData();

            // Version compares component by component as numbers, so 1.10 counts as newer than
            // 1.9; an equal version leaves oNewVersionInfo unset.
            if (response.Version > currentVersion)
            {
                var res = MapToDomainModel(response);
                versionInfoWrapper.oNewVersionInfo = res;
            }

            return versionInfoWrapper;
        }

        private NewVersionInfo MapToDomainModel(LatestVersionResponse response)
        {
            var newversionInfo = new NewVersionInfo();
            newversionInfo.NewVersion = response.Version.ToString();

            // ZippedBinPath is set only for links ending in .zip in any letter case, while BinPath
            // always gets the link.
            if (response.ConsoleDownloadLink.ToLower().EndsWith(".zip"))
            {
                newversionInfo.ZippedBinPath = response.ConsoleDownloadLink;
            }

            newversionInfo.BinPath = response.ConsoleDownloadLink;
            newversionInfo.ReleaseNotes = "";
            // The release date is the local time of this check, not a value from the server.
            newversionInfo.ReleaseDate = System.DateTime.Now;
            return newversionInfo;

        }
    }
}
