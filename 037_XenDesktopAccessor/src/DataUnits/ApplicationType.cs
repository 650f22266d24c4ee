/*
 * Defines a two-member enum whose values are Desktop (0, the default) and Client (1).
 */
namespace XenDesktopAccessor.DataUnits
{
    public enum ApplicationType {Desktop, Client}
}
