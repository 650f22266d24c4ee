using static CalnoRix.ZalriVio.Client.Interfaces.Impl.Director.CloudDirector;
using UserManagement.DataContracts;





namespace CalnoRix.ZalriVio.Client.Interfaces.Impl
{
    /// <summary>
    /// Informs on the mode of the ZalriVio
    /// </summary>
    public class ZalriVioModeDetectorDetector : IZalriVioModeDetectorDetector
    {
        public ZalriVioModeDetectorDetector()
        {
        }

        /// <summary>
        /// Is in offline mode
        /// </summary>
        public bool IsOffline
        {
            get
            {
                // Reads the current session's login mode each time, so the result follows later
                // mode changes.
                return ZalriVioSession.Current.LoginMode == OnlineStatus.Offline;
            }
        }

        /// <summary>
        /// Is in on premises mode
        /// </summary>
        public bool IsOnPremises
        {
            get
            {
                // On-premises means not using cloud services, so this can be true while online.
                return !Director.CloudDirector.Director.IsUsingCloudServices();
            }
        }
        /// <summary>
        /// Only Offline / OnPremises
        /// </summary>
        public bool ZalriVioOfflineOrOnPremises
        {
            get
            {
                // True when either condition holds; code gated on this runs when offline or when
                // no cloud services are in use.
                return IsOffline || IsOnPremises;
            }
        }
    }
}
