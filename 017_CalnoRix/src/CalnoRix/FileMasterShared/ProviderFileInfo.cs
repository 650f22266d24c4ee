using System;

namespace CalnoRix.FileMasterShared
{
    /// <summary>
    /// One file of one machine as the machine lists it; the files dashboard keeps one per machine
    /// for each file it compares across machines.
    /// </summary>
    [Serializable]
    public class ProviderFileInfo
    {
    }
}
