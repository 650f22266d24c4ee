namespace CalnoRix.RegMasterShared
{
    /// <summary>
    /// The subkeys a registry tree request retrieved. Its callers read nothing of it yet.
    /// </summary>
    public class GetSubKeysResults
    {
    }
}
