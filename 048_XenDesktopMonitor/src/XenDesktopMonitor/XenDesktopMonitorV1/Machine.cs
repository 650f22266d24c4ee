namespace XenDesktopMonitor.XenDesktopMonitorV1
{
    using System.Data.Services.Common;

    /// <summary>
    /// A machine of the first version of the monitor data service, whose fields the later versions
    /// keep.
    /// </summary>
    [DataServiceKeyAttribute("Id")]
    public class Machine : XenDesktopMonitorV3.Machine
    {
    }
}
