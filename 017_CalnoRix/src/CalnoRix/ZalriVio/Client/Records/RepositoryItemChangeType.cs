/*
 * Kinds of repository item change; Add is zero.
 */
namespace CalnoRix.ZalriVio.Client.Records
{
    public enum RepositoryItemChangeType
    {
        Add = 0,
        Remove,
        Rename,
        Move
    }
}
