using System;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// Marks the members of the alerts factory that belong to the incidents manager's work.
    /// </summary>
    public class IncidentsManagerAttribute : Attribute
    {
    }
}
