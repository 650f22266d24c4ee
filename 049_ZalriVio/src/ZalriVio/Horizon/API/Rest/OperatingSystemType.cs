/*
 * Guest operating system kinds, covering Linux variants, Windows desktop and server releases, and
 * UNKNOWN. Members are in alphabetical order, so inserting one shifts the implicit integer value
 * of every later member.
 */
namespace ZalriVio.Horizon.API.Rest
{
    public enum OperatingSystemType
    {
        LINUX_CENTOS,
        LINUX_OTHER,
        LINUX_RHEL,
        LINUX_SERVER_OTHER,
        LINUX_SUSE,
        LINUX_UBUNTU,
        UNKNOWN,
        WINDOWS_10,
        WINDOWS_11,
        WINDOWS_7,
        WINDOWS_8,
        WINDOWS_SERVER_2003,
        WINDOWS_SERVER_2008,
        WINDOWS_SERVER_2008_R2,
        WINDOWS_SERVER_2012,
        WINDOWS_SERVER_2012_R2,
        WINDOWS_SERVER_2016_OR_ABOVE,
        WINDOWS_VISTA,
        WINDOWS_XP,
    }
}
