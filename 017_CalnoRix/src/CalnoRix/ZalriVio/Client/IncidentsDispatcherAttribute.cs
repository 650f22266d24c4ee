using System;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// Marks the alerts factory members that feed the incidents dispatcher.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method)]
    public sealed class IncidentsDispatcherAttribute : Attribute
    {
    }
}
