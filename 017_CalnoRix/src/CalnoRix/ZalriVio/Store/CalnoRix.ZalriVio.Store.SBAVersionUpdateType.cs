/*
 * Each value is a distinct power of two, so Script plus Status gives 12.
 */
namespace CalnoRix.ZalriVio.Store
{
    public enum SBAVersionUpdateType
    {
        None = 0,
        Add = 1,
        MetaData = 2,
        Script = 4,
        Status = 8,
        Unload = 16
    }
}
