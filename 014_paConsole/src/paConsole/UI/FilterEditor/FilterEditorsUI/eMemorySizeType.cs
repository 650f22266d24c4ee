/*
 * Memory size and network rate units, each numbered 0 to 2 in listed order.
 */
namespace paConsole.UI.FilterEditor.FilterEditorsUI
{
    public enum eMemorySizeType
    {
        KB,
        MB,
        GB
    }
    public enum eNetMemorySizeType
    {
        Kbps,
        Mbps,
        Gbps
    }
}
