using System;

namespace CalnoRix.ObjectPicker
{
    /// <summary>
    /// The kinds of object the picker offers in an Active Directory domain.
    /// </summary>
    [Flags]
    public enum ObjectPickerUplevelFilter : uint
    {
        INCLUDE_ADVANCED_VIEW = 0x1,
        USERS = 0x2,
        BUILTIN_GROUPS = 0x4,
        WELL_KNOWN_PRINCIPALS = 0x8,
        UNIVERSAL_GROUPS_DL = 0x10,
        UNIVERSAL_GROUPS_SE = 0x20,
        GLOBAL_GROUPS_DL = 0x40,
        GLOBAL_GROUPS_SE = 0x80,
        DOMAIN_LOCAL_GROUPS_DL = 0x100,
        DOMAIN_LOCAL_GROUPS_SE = 0x200
    }
}
