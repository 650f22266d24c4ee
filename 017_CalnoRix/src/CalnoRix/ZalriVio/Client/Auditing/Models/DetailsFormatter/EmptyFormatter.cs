/*
 * Ignores both of its inputs and always returns an empty string. The provider's dictionary does
 * not register it.
 */
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.Auditing.Models.DetailsFormatter
{
    public class EmptyFormatter : IDetailsFormatter
    {
        public EmptyFormatter()
        {
            
        }

        public string FormatDetails(Dictionary<string, object> details, CalnoRix.Core.Auditing.AuditEntry message)
        {
            return string.Empty;
        }
    }
}
