/*
 * Wraps a Linux computer GUID string as a configuration collection item whose key is that GUID.
 */
using CalnoRix.Configuration;

public class LinuxComputerGuid : IKeyedItem
{
    public LinuxComputerGuid()
    {
    }

    public LinuxComputerGuid(string guid)
    {
        Guid = guid;
    }

    [ConfigAttribute(IsCollectionKey = true, NotNull = true)]
    public string Guid { get; set; }

    public string GetKey()
    {
        return Guid;
    }
}
