// Stands in for the Active Directory Service Interfaces type library (ActiveDs COM interop):
// the interfaces that DirectoryEntry.NativeObject and DirectoryEntry.Invoke hand back, with the
// members the project reads. Only a directory provider that returns objects implementing them
// (ADSI on Windows) fills them; elsewhere the casts give null, which the callers check.
using System.Collections;

namespace ActiveDs
{
    /// <summary>
    /// The groupType bits of a directory group.
    /// </summary>
    public enum ADS_GROUP_TYPE_ENUM
    {
        ADS_GROUP_TYPE_GLOBAL_GROUP = 0x2,
        ADS_GROUP_TYPE_DOMAIN_LOCAL_GROUP = 0x4,
        ADS_GROUP_TYPE_UNIVERSAL_GROUP = 0x8,
        ADS_GROUP_TYPE_SECURITY_ENABLED = unchecked((int)0x80000000),
    }

    /// <summary>
    /// A directory object.
    /// </summary>
    public interface IADs
    {
        string ADsPath { get; }
    }

    /// <summary>
    /// The members of a group, as directory objects.
    /// </summary>
    public interface IADsMembers : IEnumerable
    {
    }

    /// <summary>
    /// A user account.
    /// </summary>
    public interface IADsUser : IADs
    {
        string FullName { get; set; }
    }

    /// <summary>
    /// A 64-bit directory value (a FILETIME or an interval) in two halves.
    /// </summary>
    public interface IADsLargeInteger
    {
        int HighPart { get; set; }

        int LowPart { get; set; }
    }
}
