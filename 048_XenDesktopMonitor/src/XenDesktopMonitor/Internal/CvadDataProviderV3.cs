/*
 * Matches the version 2 provider except that VersionNumber reports 3; the constructor forwards its
 * arguments straight to the shared base.
 */
using System.Net;

namespace XenDesktopMonitor.Internal
{
    class CvadDataProviderV3 : CvadDataProviderV2OrV3
    {
        protected override int VersionNumber => 3;

        public CvadDataProviderV3(string serverAddress, NetworkCredential credentials, string unassignedDeliveryGroupId)
            : base(serverAddress, credentials, unassignedDeliveryGroupId)
        { }
    }
}
