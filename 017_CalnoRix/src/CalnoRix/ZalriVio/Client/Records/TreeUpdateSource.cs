/*
 * Source of a tree update; None is 0, and the two views are 1 and 2.
 */
namespace CalnoRix.ZalriVio.Client.Records
{
    public enum TreeUpdateSource
    {
        None = 0x0,
        ComputersView = 0x1,
        RDPView = 0x2
    }
}
