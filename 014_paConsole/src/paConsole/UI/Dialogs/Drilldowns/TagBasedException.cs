using System;

namespace paConsole.UI.Dialogs.Drilldowns
{
    /// <summary>
    /// Thrown when a drill-down rule names a table, a field or a filter tag that the schema does
    /// not have; the message says which one.
    /// </summary>
    public class TagBasedException : Exception
    {
        public TagBasedException(string message) : base(message)
        {
        }
    }
}
