/*
 * Holds two enums: resolve entry statuses, with Start as 0, and computer selection tab kinds.
 */
namespace CalnoRix.ZalriVio.Client.Query
{
    public enum ResolveEntryStatus
    {
        Start,
        Succuess,
        Failed,
        NotFullySupported
    }

    public enum eSelectedComputerTabType
    {
        SearchAD,
        IP,
        File,
        VMHost
    }
}
