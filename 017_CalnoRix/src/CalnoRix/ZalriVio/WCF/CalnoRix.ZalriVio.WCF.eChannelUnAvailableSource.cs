/*
 * Why a channel became unavailable: faulted, closed, or unresponsive.
 */
namespace CalnoRix.ZalriVio.WCF
{
    public enum eChannelUnAvailableSource
    {
        Faulted,
        Closed,
        NonReponsive
    }
}
