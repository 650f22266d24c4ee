using System;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// Marks the engine members that serve the agents manager (its connected-computer counts and the auto-connect disabler).
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method)]
    public sealed class AgentsManagerAttribute : Attribute
    {
    }
}
