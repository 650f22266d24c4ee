using System;

namespace CalnoRix.ObjectPicker
{
    /// <summary>
    /// The kinds of object the picker offers in a down-level (NT4 or workgroup) scope.
    /// </summary>
    [Flags]
    public enum ObjectPickerDownlevelFilter : uint
    {
        ALL_WELLKNOWN_SIDS = 0x80020000
    }
}
