using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Instructions.Core.Actions
{
    /// <summary>
    /// The named values that an action's audit entry records, such as the action's name and the
    /// path or service it acted on.
    /// </summary>
    public class AuditingInformationBag : Dictionary<string, string>
    {
        /// <summary>
        /// Records a named value as its text (ToString), the form the bag keeps every value in.
        /// </summary>
        public void Add<T>(string name, T value)
        {
            base.Add(name, value == null ? null : value.ToString());
        }
    }
}
