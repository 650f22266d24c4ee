using System;

namespace CalnoRix.ObjectPicker
{
    /// <summary>
    /// Where the object picker looks for objects (the dialog's scope type flags).
    /// </summary>
    [Flags]
    public enum ObjectPickerScopeType : uint
    {
        ENTERPRISE_DOMAIN = 0x8
    }
}
