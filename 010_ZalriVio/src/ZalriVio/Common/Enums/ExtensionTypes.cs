/*
 * Extension kinds valued 0 to 13 by order; NA is 2, not a sentinel.
 */
namespace ZalriVio.Common.Enums
{
    public enum ExtensionTypes
    {
        vSphere,
        XenServer,
        NA,
        HyperV,
        XD,
        AWS,
        NetScaler,
        Nutanix,
        LinuxDC,
        LinuxComputer,
        Horizon,
        ObviNex,
        Azure,
        GPU
    }
}
