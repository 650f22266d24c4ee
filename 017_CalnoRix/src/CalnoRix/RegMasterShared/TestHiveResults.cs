namespace CalnoRix.RegMasterShared
{
    /// <summary>
    /// The outcome of testing that a registry hive can be worked on. Its callers read nothing of
    /// it yet.
    /// </summary>
    public class TestHiveResults
    {
    }
}
