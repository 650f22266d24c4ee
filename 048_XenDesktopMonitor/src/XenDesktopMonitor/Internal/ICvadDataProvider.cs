/*
 * Declares what a data source must offer: a connection test, an OData-instance support flag, and
 * collection into a MonitorDataUnit.
 */
using CommonLibrary.CommonClass;
using CommonLibrary.ConvertedCommonClasses;

namespace XenDesktopMonitor.Internal
{
    interface ICvadDataProvider
    {
        bool TestConnection();
        bool SupportsODataInstances();
        MonitorDataUnit GetData(XDCollectingSettings dataSettings, PSClasses psClasses, bool getPublishedApps);
    }
}
