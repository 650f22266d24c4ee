/*
 * Why a link changed; None is the zero default.
 */
namespace CalnoRix.ZalriVio.Client.Records.Hypervisors
{
    public enum LinkChangeReason
    {
        None,
        PropertyChange,
        Machine,
        VM
    }
}
