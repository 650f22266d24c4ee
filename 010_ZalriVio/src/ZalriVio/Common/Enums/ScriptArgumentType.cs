using System;

namespace ZalriVio.Common.Enums
{
    // **Note**: Update zalriVio_ScriptParam type if this type is changed

    public enum ScriptArgumentType : UInt16 // DO NOT CHANGE!!!
    {
        None = 0, // Unparameterized - usual
        UserInput = 1,
        RecordProperty = 2,
        SharedCredentials = 3
    }
}
