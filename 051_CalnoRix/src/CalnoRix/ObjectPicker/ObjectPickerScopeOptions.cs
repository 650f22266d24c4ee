using System;

namespace CalnoRix.ObjectPicker
{
    /// <summary>
    /// How the object picker's scope behaves: the path provider it returns and the object types
    /// selected by default (the dialog's scope flags).
    /// </summary>
    [Flags]
    public enum ObjectPickerScopeOptions : uint
    {
        PROVIDER_LDAP = 0x4,
        SELECT_USERS = 0x40
    }
}
