using System;

namespace CalnoRix.DS
{
    /// <summary>
    /// Kinds of directory objects, as flags so that a search or a picker can take several.
    /// Computer and Machine name the same kind, as do Others and Other; All is every kind.
    /// </summary>
    [Flags]
    public enum e_ADType
    {
        None = 0,
        User = 1,
        Group = 2,
        Machine = 4,
        Computer = Machine,
        OU = 8,
        Container = 16,
        Domain = 32,
        Other = 64,
        Others = Other,
        Unknown = 128,
        All = User | Group | Machine | OU | Container | Domain | Other | Unknown
    }
}
