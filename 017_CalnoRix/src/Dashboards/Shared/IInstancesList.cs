/*
 * Enums for an instance list's level and for which root property it displays.
 */
using System.Windows.Forms;

namespace Dashboards.Shared
{
    public enum InstanceListLevel { Computers, Users, Shares}

    public enum RootInstanceProperty { Image, Status}
}
