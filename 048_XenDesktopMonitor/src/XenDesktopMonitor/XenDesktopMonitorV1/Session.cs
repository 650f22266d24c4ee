namespace XenDesktopMonitor.XenDesktopMonitorV1
{
    using System.Data.Services.Common;

    /// <summary>
    /// A session of the first version of the monitor data service, whose fields the later versions
    /// keep.
    /// </summary>
    [DataServiceKeyAttribute("SessionKey")]
    public class Session : XenDesktopMonitorV3.Session
    {
    }
}
