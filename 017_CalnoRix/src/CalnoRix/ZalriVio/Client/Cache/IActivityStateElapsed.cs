/*
 * Contract exposing a read-only elapsed long and a settable unsigned cycle count.
 */
namespace CalnoRix.ZalriVio.Client.Cache
{
    public interface IActivityStateElapsed
    {
        long Elapsed { get; }
        uint CycleCount { get; set; }
    }
}
