using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Instructions.Core.Actions
{
    /// <summary>
    /// The named values that an action's audit entry records, such as the action's name and the
    /// path or service it acted on.
    /// </summary>
    public class AuditingInformationBag : Dictionary<string, string>
    {
    }
}
